using EvmeFen.Migration.Resources;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace EvmeFen.Migration.Views
{
    /// <summary>
    /// Plays the migration icon GIF by copying each GDI+ frame into a WPF BitmapSource.
    /// </summary>
    public class AnimatedGifControl : System.Windows.Controls.Image
    {
        #region Private Data

        private Bitmap bitmap = null;
        private BitmapSource bitmapSource = null;
        #endregion

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool DeleteObject(IntPtr hObject);

        #region Public Methods

        /// <summary>
        /// Attach the loaded and unloaded events here
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Loaded += AnimatedGIFControl_Loaded;
            Unloaded += AnimatedGIFControl_Unloaded;
        }

        /// <summary>
        /// Called when the control is loaded. Start the image animation
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event data</param>
        private void AnimatedGIFControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // With no icon resource nothing is loaded and no animation starts. Unloaded still
            // calls StopAnimate with a null bitmap.
            if (DocMigrationResource.MigrationIcon != null)
            {
                bitmap = DocMigrationResource.MigrationIcon;
                // The control is sized to the icon in pixels.
                Width = bitmap.Width;
                Height = bitmap.Height;

                // Event Handler will be added once image is loaded in Bitmap source.
                bitmapSource = GetBitmapSource();
                Source = bitmapSource;

                StartAnimate();
            }
        }

        /// <summary>
        /// Called when the control is unloaded.Stop the image animation
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event data</param>
        private void AnimatedGIFControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            StopAnimate();
        }

        /// <summary>
        /// Animate the Image Icon
        /// </summary>
        public void StartAnimate()
        {
            ImageAnimator.Animate(bitmap, OnFrameChanged);
        }

        /// <summary>
        /// Stop Images Animate
        /// </summary>
        public void StopAnimate()
        {
            ImageAnimator.StopAnimate(bitmap, OnFrameChanged);
        }

        /// <summary>
        /// HandlerEvent when a new frame is captured.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            // ImageAnimator raises this event off the UI thread, so the frame copy has to be
            // marshalled to the dispatcher.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                    new FrameUpdatedEventHandler(FrameUpdatedCallback));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Frame Updated Event Handler
        /// </summary>
        private void FrameUpdatedCallback()
        {
            // update the animation
            ImageAnimator.UpdateFrames();

            if (bitmapSource != null)
            {
                // The previous source is frozen before it is replaced. The new frame is always a
                // newly created BitmapSource.
                bitmapSource.Freeze();
            }

            bitmapSource = GetBitmapSource();

            Source = bitmapSource;
            // force the control to update
            InvalidateVisual();
        }

        /// <summary>
        /// Create BitmapSource from Gdiplus Bitmap
        /// </summary>
        private BitmapSource GetBitmapSource()
        {
            IntPtr handle = IntPtr.Zero;

            try
            {
                // GetHbitmap creates a GDI object that the GC never frees. The finally block
                // deletes it after WPF has copied the pixels.
                handle = bitmap.GetHbitmap();
                bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    handle, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (handle != IntPtr.Zero)
                {
                    // must call this to avoid memory leak
                    DeleteObject(handle);
                }
            }

            return bitmapSource;
        }

        #endregion

        #region Public Delegates
        #region FrameUpdatedEventHandler
        /// <summary>
        ///   Represents the method that handles the <see cref="E:FrameChanged" /> events.
        /// </summary>
        public delegate void FrameUpdatedEventHandler();
        #endregion
        #endregion
    }
}

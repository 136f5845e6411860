using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace EvmeFen.Migration.Views
{
    /// <summary>
    /// animated gif control 
    /// </summary>
    public class AnimatedGifControl : Image
    {
        /// <summary>
        /// Callback invoked when a frame is updated
        /// </summary>
        public delegate void FrameUpdatedEventHandler();

        /// <summary>
        /// Used to delete existing objects here
        /// </summary>
        /// <param name="hObject">hobject</param>
        /// <returns>bool</returns>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Make the current bitmap
        /// </summary>
        private System.Drawing.Bitmap bitmap;

        /// <summary>
        /// Holds the bitmap source for rendering in this control.
        /// </summary>
        private BitmapSource bitmapSource;

        /// <summary>
        /// Overridden method
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Handlers are attached on initialization so that each later load and unload starts
            // and stops the animation.
            Loaded += AnimatedGIFControl_Loaded;
            Unloaded += AnimatedGIFControl_Unloaded;
        }

        /// <summary>
        /// onloaded event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void AnimatedGIFControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Without the migration icon the control shows no image and no animation starts.
            if (EvmeFen.Migration.Resources.DocMigrationResource.MigrationIcon != null)
            {
                this.bitmap = EvmeFen.Migration.Resources.DocMigrationResource.MigrationIcon;
                // The control takes the bitmap's own pixel size so frames are not scaled.
                this.Width = this.bitmap.Width;
                this.Height = this.bitmap.Height;
                this.bitmapSource = this.GetBitmapSource();
                this.Source = this.bitmapSource;
                this.StartAnimate();
            }
        }

        /// <summary>
        /// On unloaded event hanlder
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void AnimatedGIFControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping on unload releases the animator's hold on this control's frame callback.
            this.StopAnimate();
        }

        /// <summary>
        /// To start the animation
        /// </summary>
        public void StartAnimate()
        {
            System.Drawing.ImageAnimator.Animate(this.bitmap, this.OnFrameChanged);
        }

        /// <summary>
        /// To stop the animation
        /// </summary>
        public void StopAnimate()
        {
            System.Drawing.ImageAnimator.StopAnimate(this.bitmap, this.OnFrameChanged);
        }

        /// <summary>
        /// Called when the frame is changed. THis will update the current animation contents
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            // ImageAnimator raises frame changes on its own thread, so the update is marshalled to
            // the UI dispatcher.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new FrameUpdatedEventHandler(this.FrameUpdatedCallback));
        }

        /// <summary>
        /// CAlled when the frame is updated. This function will update the current animation contents
        /// </summary>
        private void FrameUpdatedCallback()
        {
            // UpdateFrames advances the bitmap to the current frame before it is copied.
            System.Drawing.ImageAnimator.UpdateFrames();

            if (this.bitmapSource != null)
            {
                // The previous source is frozen before it is replaced, since the control no longer
                // changes it.
                this.bitmapSource.Freeze();
            }
            this.bitmapSource = this.GetBitmapSource();
            this.Source = this.bitmapSource;
            this.InvalidateVisual();
        }

        /// <summary>
        /// to get the bitmap source
        /// </summary>
        /// <returns>bitmap source</returns>
        private BitmapSource GetBitmapSource()
        {
            IntPtr handle = IntPtr.Zero;

            try
            {
                // GetHbitmap creates a GDI bitmap copy of the current frame that the managed side
                // has to release itself.
                handle = this.bitmap.GetHbitmap();
                this.bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                    handle,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (handle != IntPtr.Zero)
                {
                    // The GDI handle is deleted even if conversion throws, since the WPF source
                    // keeps its own copy of the pixels.
                    DeleteObject(handle);
                }
            }

            return this.bitmapSource;
        }
    }
}

/*
 * Plays an animated GIF resource once in a WPF Image, as a GDI+ Bitmap animated by ImageAnimator.
 * Loading the control sizes it, shows the current frame and starts the animation, and unloading
 * stops it. ImageAnimator calls OnFrameChanged for each frame change, and that call queues
 * FrameUpdatedCallback on the dispatcher. The callback advances the bitmap, copies it into a new
 * BitmapSource through a GDI handle, and counts the update. The bitmap, the current source, the
 * animation flag and both frame counters are shared by these steps.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Image = System.Windows.Controls.Image;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// Like AnimatedGifControl, but it plays the success GIF once and stops just before the last
    /// frame.
    /// </summary>
    public class AnimatedGifOneIterationControl : Image
    {
        /// <summary>
        /// Wraps FrameUpdatedCallback so it can be passed to Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void FrameUpdatedEventHandler();

        #region Fields

        /// <summary>
        /// This is the same Bitmap instance that is passed to ImageAnimator, so UpdateFrames
        /// changes which frame it holds.
        /// </summary>
        private Bitmap bitmap;
        private BitmapSource bitmapSource;
        /// <summary>
        /// Keeps the Animate and StopAnimate calls paired, one of each per run.
        /// </summary>
        private bool isAnimating;
        /// <summary>
        /// Counts frame callbacks since StartAnimate, not real frame indices.
        /// </summary>
        private int currentFrame;
        private int totalFrames;

        #endregion

        #region Exposed control events

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // These handlers tie the animation's run to the control's time on screen.
            Loaded += AnimatedGIFControl_Loaded;
            Unloaded += AnimatedGIFControl_Unloaded;
        }

        private void AnimatedGIFControl_Loaded(object sender, RoutedEventArgs e)
        {

            // If the resource is null, no size or source is set and no animation starts.
            if (UseCases.Registration.Resources.RegistrationResources.SuccessScreenIcon != null)
            {
                bitmap = UseCases.Registration.Resources.RegistrationResources.SuccessScreenIcon;
                // The size is fixed at 1170 by 595 and does not follow the GIF's own size.
                Width = 1170;
                Height = 595;
                // The frame the bitmap holds now is shown before animation starts.
                bitmapSource = GetBitmapSource();
                Source = bitmapSource;
                StartAnimate();
            }
        }

        private void AnimatedGIFControl_Unloaded(object sender, RoutedEventArgs e)
        {
            StopAnimate();
        }
        #endregion

        #region Exposed control methods

        private int GetTotalFrameCount()
        {
            // Frames are counted along the first frame dimension only.
            var frameDimension = new FrameDimension(bitmap.FrameDimensionsList[0]);
            return bitmap.GetFrameCount(frameDimension);
        }
        
        /// <summary>
        /// Frees the HBITMAP created by GetHbitmap, which the GDI+ Bitmap does not release on its
        /// own.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        public void StartAnimate()
        {
            // This guard keeps a repeated load from registering the callback twice with
            // ImageAnimator.
            if (isAnimating)
                return;

            // For a 30-frame GIF, totalFrames is 30, so the callback stops the animation when
            // currentFrame reaches 29, after 29 updates.
            totalFrames = GetTotalFrameCount();
            currentFrame = 0;
            ImageAnimator.Animate(bitmap, OnFrameChanged);

            isAnimating = true;
        }

        public void StopAnimate()
        {
            if (!isAnimating)
                return;
            
            // This removes the same handler that StartAnimate registered.
            ImageAnimator.StopAnimate(bitmap, OnFrameChanged);

            isAnimating = false;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// ImageAnimator raises this off the UI thread, so the update is queued to the control's
        /// dispatcher, where Source may be set.
        /// </summary>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new FrameUpdatedEventHandler(FrameUpdatedCallback));

        }

        private void FrameUpdatedCallback()
        {
            // Moves the bitmap to the frame that is due before it is copied.
            ImageAnimator.UpdateFrames();
            if (bitmapSource != null)
            {
                bitmapSource.Freeze();
            }

            bitmapSource = GetBitmapSource();
            Source = bitmapSource;
            InvalidateVisual();

            currentFrame += 1;

            // Ignore frames after so near the end
            if (currentFrame >= totalFrames - 1)
                StopAnimate();
        }

        private BitmapSource GetBitmapSource()
        {
            IntPtr handle = IntPtr.Zero;
            try
            {
                // The GDI handle is always released in the finally block. On failure, the last
                // good frame is kept.
                handle = bitmap.GetHbitmap();
                // This also stores the result in the field, so callers and later frames see the
                // same source.
                bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                    handle,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception ex)
            {
                // On the first call a failure leaves bitmapSource null, so Source is set to null.
                Garmevo.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData(
                     string.Format("AnimatedGifOneIterationControl.GetBitmapSource : {0}", ex.Message), Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.logTypeERROR);
            }
            finally
            {
                if (handle != IntPtr.Zero)
                    DeleteObject(handle);
            }
            GC.Collect();
            return bitmapSource;
        }
        #endregion
    }
}

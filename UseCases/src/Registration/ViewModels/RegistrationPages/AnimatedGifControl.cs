/*
 * Shows an animated image inside a WPF Image by driving a GDI+ Bitmap with ImageAnimator and
 * copying each new frame into a WPF BitmapSource. When the control loads, it takes the bitmap from
 * the registration resources, sizes itself to it, shows the first frame and starts animating.
 * Unloading stops the animation. ImageAnimator reports frame changes off the UI thread, so
 * OnFrameChanged posts FrameUpdatedCallback to the dispatcher, which advances the frame and
 * rebuilds Source. Start and Stop rely on the same bitmap field.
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
    public class AnimatedGifControl : Image
    {
        public delegate void FrameUpdatedEventHandler();

        #region Fields

        private Bitmap bitmap;
        private BitmapSource bitmapSource;
        #endregion

        #region Exposed control events

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Loaded += AnimatedGIFControl_Loaded;
            Unloaded += AnimatedGIFControl_Unloaded;
        }

        private void AnimatedGIFControl_Loaded(object sender, RoutedEventArgs e)
        {

            // When the resource is null, nothing is shown or animated and both fields stay unset.
            if (UseCases.Registration.Resources.RegistrationResources.SpinProgressBar != null)
            {
                bitmap = UseCases.Registration.Resources.RegistrationResources.SpinProgressBar;
                // Width and Height take the bitmap's pixel size, so a 32 by 32 image gives a 32 by
                // 32 control.
                Width = bitmap.Width;
                Height = bitmap.Height;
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

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        public void StartAnimate()
        {            
            // ImageAnimator only removes a subscription when StopAnimate later receives this same
            // bitmap and handler pair.
            ImageAnimator.Animate(bitmap, OnFrameChanged);
        }

        public void StopAnimate()
        {
            ImageAnimator.StopAnimate(bitmap, OnFrameChanged);
        }
        #endregion

        #region Private methods
        private void OnFrameChanged(object sender, EventArgs e)
        {
            // Marshals to the UI thread because Source and InvalidateVisual must run on the thread
            // that owns the element.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new FrameUpdatedEventHandler(FrameUpdatedCallback));

        }

        private void FrameUpdatedCallback()
        {

            // UpdateFrames moves the bitmap to its current frame before that frame is copied
            // below.
            ImageAnimator.UpdateFrames();
            if (bitmapSource != null)
            {
                bitmapSource.Freeze();
            }
            bitmapSource = GetBitmapSource();
            Source = bitmapSource;
            InvalidateVisual();
        }

        /// <summary>
        /// Copies the bitmap's current frame through a GDI HBITMAP that this method owns and
        /// deletes in finally, whether or not the conversion succeeds. If the conversion throws,
        /// the error is logged and the previous value of the bitmapSource field is returned
        /// unchanged.
        /// </summary>
        private BitmapSource GetBitmapSource()
        {
            IntPtr handle = IntPtr.Zero;
            try
            {
                handle = bitmap.GetHbitmap();
                bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                    handle,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception ex)
            {
                Garmevo.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData(
                     string.Format("AnimatedGifControl.GetBitmapSource : {0}", ex.Message), Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.logTypeERROR);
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

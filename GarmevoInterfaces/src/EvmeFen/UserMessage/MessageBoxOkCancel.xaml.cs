using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Garmevo.Capabilities.Helper;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for MessageBoxOkCancel.xaml
    /// It provides MessageBox that have OK and Cancel button
    /// Use MessageBoxHelper class to use this MessageBox
    /// </summary>
    public partial class MessageBoxOkCancel
    {
        /// <summary>
        /// it contain logo of MessageBox that will be show in Upper left part of window
        /// </summary>
        public ImageSource IconSource { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxOkCancel" /> class.
        /// It will show MessageBox that have OK and Cancel button
        /// </summary>
        /// <param name="message">it accepts string type that will be show as message in MessageBox</param>
        /// <param name="type">It the base type of MessafeBox like normal ,Information, alert ans error
        /// 0: MessageBoxType.None
        /// 1: MessageBoxType.Information
        /// 2: MessageBoxType.Warning
        /// 3: MessageBoxType.Error
        /// default : MessageBoxType.None
        /// </param>
        public MessageBoxOkCancel(string message, int type)
        {
            InitializeComponent();
            // IconSource is a plain property with no change notification, so it is assigned
            // before the DataContext makes the Image's binding read it.
            IconSource = GetImage(type);
            // The window is its own DataContext so the XAML can bind the Image to IconSource.
            DataContext = this;
            Message.Text = message;
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="type"> Type of MessageBox</param>
        /// <returns>Image needed for interrogation</returns>
        private ImageSource GetImage(int type)
        {
            Bitmap image = null;
            // Only 1, 2 and 3 map to an icon; 0 and any other value leave the image null, so no
            // icon is shown.
            switch (type)
            {
                case 1:
                    image = SystemIcons.Information.ToBitmap();
                    break;
                case 2:
                    image = SystemIcons.Warning.ToBitmap();
                    break;
                case 3:
                    image = SystemIcons.Error.ToBitmap();
                    break;
            }

            ImageSource imageSource = null;


            if (image != null)
            {
                imageSource = ConvertBitmapToImageSource(image);
            }

            return imageSource;
        }

        /// <summary>
        /// Convert Bitmap Image to required SystemIcons images
        /// </summary>
        /// <param name="bitmap">Bitmap Image</param>
        /// <returns> ImageSource</returns>
        private static ImageSource ConvertBitmapToImageSource(Bitmap bitmap)
        {
            // The PNG is encoded into a memory stream so WPF can decode it as a BitmapImage
            // without a file on disk.
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0;

                var bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                // OnLoad makes the image read all pixels during EndInit, so it stays usable after
                // the using block disposes the stream.
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();
                return bitmapimage;
            }
        }

        /// <summary>
        /// Handles the Click event of the OkButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult also closes a window shown with ShowDialog.
            DialogResult = true;
        }

        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// This MessageBoxHelper class will provide
        /// 'ShowMessage' method that accepts string type and int type for message and MessageBoxType respectively
        /// </summary>
        public static class MessageBoxHelperOkCancel
        {
            /// <summary>
            /// This 'ShowMessage' method accepts string and int parameter and show MessageBox(Ok and Cancel button)
            /// </summary>
            /// <param name="message">string type: it will return message string back to MessageBox</param>
            /// <param name="type">int type: it is for type of MessageBox to be show(Normal, Information, Warning and Error)</param>
            /// <returns></returns>
            public static bool ShowMessage(string message, int type)
            {
                var messageBox = new MessageBoxOkCancel(message, type);
                // The arrow cursor replaces any busy cursor while the dialog is open, and the
                // override is cleared afterwards.
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;
                messageBox.ShowDialog(true);
                System.Windows.Input.Mouse.OverrideCursor = null;
                // DialogResult is null only if the window closed without either button setting it;
                // that case counts as OK (true).
                return messageBox.DialogResult ?? true;
            }
        }
    }
}

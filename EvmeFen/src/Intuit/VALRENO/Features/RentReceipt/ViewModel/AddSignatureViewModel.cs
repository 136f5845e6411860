using EvmeFen.Common.Print;
using EvmeFen.Common.Utility;
using EvmeFen.DocumentUploadHandler;
using EvmeFen.DocumentUploadHandler.RequestObjects;
using EvmeFen.RentReceipt.Model;
using EvmeFen.RentReceipt.Resources;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Windows.Controls.Image;
using Path = System.IO.Path;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace EvmeFen.RentReceipt.ViewModel
{
    /// <summary>
    /// AddSignatureViewModel
    /// </summary>
    public class AddSignatureViewModel : ViewModelBase
    {
        /// <summary>
        /// Private member to maintain add signature window
        /// </summary>
        private Window _parentWindow;

        /// <summary>
        /// static constant for defining image size 1 MB = 1024 * 1024 bytes
        /// </summary>
        public const int IMAGE_SIZE_ONE_MB = 1048576;
        #region <<Constructor>>

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentWindow"></param>
        public AddSignatureViewModel(Window parentWindow)
        {
            _parentWindow = parentWindow;
            BrowseCommand = new DelegateCommand(OnBrowse);
            DoneCommand = new DelegateCommand<Object>(OnDone);
            CancelCommand = new DelegateCommand(OnCancel);
            UseTextCommand = new DelegateCommand(OnUseText);
            UseImageCommand = new DelegateCommand(OnUseImage);
            FitToBlockCommand = new DelegateCommand<Object>(OnFitToBlock);

            DoneButton = false;
            // Work on a deep copy so that Cancel leaves the shared signature untouched. Only
            // OnDone writes the copy back to RentReceiptHelper.
            _signature = ReflectionUtils.DeepCopy<Model.Signature>(RentReceiptHelper.Instance.SignatureData);
            if (_signature == null)
            {
                _signature = new Model.Signature();
            }
            // Restore the saved choice. Text takes precedence if both flags are set. With no prior
            // choice, fall back to text mode.
            if (_signature.UseText)
            {
                UseTextSelected = true;
                _ownerName = _signature.SignatureText;
                _selectedFontFamily = new FontFamily(_signature.FontName);
                UseTextRadioButtonIsChecked = true;
                UseImageRadioButtonIsChecked = false;
                _signature.AddToDB = false;
            }
            else if (_signature.UseImage)
            {
                UseTextSelected = false;
                UseTextRadioButtonIsChecked = false;
                UseImageRadioButtonIsChecked = true;
                if (!string.IsNullOrEmpty(_signature.SignImagePath))
                {
                    // The stored path must form an absolute Uri, or the BitmapImage constructor
                    // throws.
                    ImageSource = new BitmapImage(new Uri(_signature.SignImagePath));
                }
                SignTextLabel = false;
                _signature.AddToDB = false;
            }
            else
            {
                UseTextSelected = true;
                UseTextRadioButtonIsChecked = true;
                _signature.UseText = true;
                // AddToDB is set to true only for a signature that had no saved text or image
                // choice.
                _signature.AddToDB = true;
                SignTextLabel = true;
            }
        }

        /// <summary>
        /// To Stretch the image according to rect's width n height 
        /// </summary>
        /// <param name="sender"></param>
        private void OnFitToBlock(object sender)
        {
            // Look only inside Canvas children of the Grid. If there are several matches, the last
            // ContentControl and the last Rectangle win.
            ContentControl imageControl = null;
            Rectangle rectControl = null;
            if (sender is Grid)
            {
                foreach (var item in ((sender as Grid).Children))
                {
                    if (item is Canvas)
                    {
                        foreach (var subItem in ((item as Canvas).Children))
                        {
                            if (subItem is ContentControl)
                            {
                                imageControl = (subItem as ContentControl);
                            }
                            if (subItem is Rectangle)
                            {
                                rectControl = (subItem as Rectangle);
                            }
                        }
                    }
                }
            }
            // Nothing is resized unless both the image holder and the frame rectangle were found.
            if (rectControl != null && imageControl != null)
            {
                Image image = imageControl.Content as Image;
                image.Width = rectControl.Width;
                image.Height = rectControl.Height;
            }
        }

        /// <summary>
        /// To close the signature window
        /// </summary>
        private void OnCancel()
        {
            _parentWindow.Close();
        }

        /// <summary>
        /// To select the Use image option
        /// </summary>
        private void OnUseImage()
        {
            UseTextSelected = false;
            _signature.UseImage = true;
            _signature.UseText = false;
            UpdateDoneButton();
        }

        /// <summary>
        /// To select the Use text option
        /// </summary>
        private void OnUseText()
        {
            UseTextSelected = true;
            _signature.UseText = true;
            _signature.UseImage = false;
            UpdateDoneButton();
        }

        /// <summary>
        /// On click of done button
        /// </summary>
        private void OnDone(Object sender)
        {
            // Text mode needs a font. Without one, the dialog stays open and nothing is saved.
            if (_signature.UseText)
            {
                _signature.SignatureText = _ownerName;
                if (_selectedFontFamily != null)
                {
                    _signature.FontName = _selectedFontFamily.Source;
                }
                else
                {
                    UtilityClass.ShowErrorMessage(RentReceiptResource.FontNameMissing, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                _signature.Update = true;
            }
            else if (_signature.UseImage && ImageSource != null)
            {
                // Use the same Canvas lookup as OnFitToBlock, so the capture covers the rectangle
                // the image was fitted to.
                ContentControl imageControl = null;
                Rectangle rectControl = null;
                if (sender is Grid)
                {
                    foreach (var item in ((sender as Grid).Children))
                    {
                        if (item is Canvas)
                        {
                            foreach (var subItem in ((item as Canvas).Children))
                            {
                                if (subItem is ContentControl)
                                {
                                    imageControl = (subItem as ContentControl);
                                }
                                if (subItem is Rectangle)
                                {
                                    rectControl = (subItem as Rectangle);
                                }
                            }
                        }
                    }
                }
                if (rectControl != null && imageControl != null)
                {
                    //Capturing scree shot of image.
                    System.Windows.Point point = rectControl.PointToScreen(new System.Windows.Point(0, 0));
                    // Hide the dashed frame before capturing, so its outline does not appear in
                    // the saved signature image.
                    rectControl.StrokeThickness = 0;
                    SolidColorBrush brushColor = new SolidColorBrush();
                    brushColor.Color = Colors.White;
                    rectControl.StrokeDashArray = new DoubleCollection() { 0 };
                    rectControl.Stroke = brushColor;
                    // PointToScreen gives device pixels, so the size is turned from layout units
                    // into device pixels too. Inset 2 on every side to keep the frame's edge out
                    // of the capture. For example, at 100% scaling a 200x60 rectangle at screen
                    // (100,50) captures 196x56 starting at (102,52).
                    Matrix toDevice = PresentationSource.FromVisual(rectControl).CompositionTarget.TransformToDevice;
                    Bitmap printscreen = CaptureScreen(point.X + 2, point.Y + 2, rectControl.Width * toDevice.M11 - 4, rectControl.Height * toDevice.M22 - 4);
                    // GetTempFileName creates a .tmp file. ChangeExtension only builds a new name,
                    // so the image goes to a separate .jpeg path.
                    string fileName = Path.GetTempFileName();
                    fileName = Path.ChangeExtension(fileName, "jpeg");
                    printscreen.Save(fileName);
                    _signature.SignImagePath = fileName;
                    // Uploading happens only when online. Offline, the signature keeps just the
                    // local path, and CloudLocation keeps its earlier value.
                    if (UtilityClass.IsConnectedToInternet())
                    {
                        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        _signature.SignImagePath = fileName;
                        // Upload and get cloud location
                        DocumentUploadRestClientService documentUploadRestClientService = new DocumentUploadRestClientService();
                        string cloudLocationMain = documentUploadRestClientService.UploadDocument(_signature.SignImagePath, eDocumentType.LOGO, "Rent Receipt Signature");
                        // An empty upload result leaves any previous CloudLocation in place. The
                        // email uses CloudLocation, not the local file.
                        if (!string.IsNullOrEmpty(cloudLocationMain))
                        {
                            _signature.CloudLocation = cloudLocationMain;
                        }
                        Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                    }
                    _signature.Update = true;
                }
            }
            // This write-back also runs when neither branch applied, for example image mode with
            // no image chosen.
            RentReceiptHelper.Instance.SignatureData = _signature;
            _parentWindow.Close();
        }

        /// <summary>
        /// To Capture the rectangles of the image
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public Bitmap CaptureScreen(double x, double y, double width, double height)
        {
            // Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4.
            int newX = System.Convert.ToInt32(x);
            int newy = System.Convert.ToInt32(y);
            int newWidth = System.Convert.ToInt32(width);
            int newHeight = System.Convert.ToInt32(height);
            Bitmap printscreen = new Bitmap(newWidth, newHeight, PixelFormat.Format32bppArgb);
            Graphics graphics = Graphics.FromImage(printscreen);
            // This copies live screen pixels. Anything drawn over that area at this moment ends up
            // in the image.
            graphics.CopyFromScreen(newX, newy, 0, 0, printscreen.Size, CopyPixelOperation.SourceCopy);
            return printscreen;
        }
        /// <summary>
        /// To open the dialog box to upload the signature image
        /// </summary>
        private void OnBrowse()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".png";
            openFileDialog.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|GIF (*.gif)|*.gif|TIFF (*.tif;*.tiff)|*.tif;*.tiff|All files (*.*)|*.*";
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                // Open document 
                string filename = openFileDialog.FileName;
                // The size check runs first, so a file that is too large is rejected before its
                // extension is examined.
                if (IsFileSizeSupported(filename))
                {
                    string strFileExt = System.IO.Path.GetExtension(filename);
                    if (!string.IsNullOrEmpty(strFileExt))
                    {
                        // GetExtension returns the leading dot, for example ".png". The dot is
                        // removed before comparing with the list.
                        strFileExt = strFileExt.TrimStart(new char[] { '.' });
                        if (IsSupportedFileExt(strFileExt))
                        {
                            // IsImageChanged must be set before ImageSource, because the
                            // ImageSource setter calls UpdateDoneButton, which reads and then
                            // clears it.
                            DoneButton = true;
                            SignTextLabel = false;
                            IsImageChanged = true;
                            ImageSource = new BitmapImage(new Uri(openFileDialog.FileName, System.UriKind.RelativeOrAbsolute));
                        }
                        else
                        {
                            UtilityClass.ShowErrorMessage(string.Format(RentReceiptResource.InvalidFileType, strFileExt), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        UtilityClass.ShowErrorMessage(RentReceiptResource.FileExentsionMissing, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else
                {
                    UtilityClass.ShowErrorMessage(RentReceiptResource.FileSizeLimit, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Used to check if the uploaded file exceeds the max size i.e. 3MB.
        /// </summary>
        /// <param name="fileName">Uploaded file name.</param>
        /// <returns>True if size is supported otherwise false.</returns>
        private bool IsFileSizeSupported(string fileName)
        {
            FileInfo info = new FileInfo(fileName);
            //We are restricting limit to 3MB
            return info.Length <= 3 * 1048576;
        }

        /// <summary>
        /// Used to check if the uploaded file type is supported, List of all supported files are available on MSDN.
        /// https://msdn.microsoft.com/en-us/library/xeaa1ff9(v=vs.80).aspx
        /// Metafiles (emf, wmf) are left out: the BitmapImage loader has no decoder for them.
        /// </summary>
        /// <param name="strFileExt">string as exceptions.</param>
        /// <returns>True if file type is supported otherwise false.</returns>
        private bool IsSupportedFileExt(string strFileExt)
        {
            // The "All files" filter lets any file reach this check. This list, not the dialog
            // filter, decides what is accepted.
            return (QW_StringCMPEQ(strFileExt, "bmp") ||
                    QW_StringCMPEQ(strFileExt, "exf") ||
                    QW_StringCMPEQ(strFileExt, "gif") ||
                    QW_StringCMPEQ(strFileExt, "ico") ||
                    QW_StringCMPEQ(strFileExt, "jpe") ||
                    QW_StringCMPEQ(strFileExt, "jpeg") ||
                    QW_StringCMPEQ(strFileExt, "jpg") ||
                    QW_StringCMPEQ(strFileExt, "png") ||
                    QW_StringCMPEQ(strFileExt, "tif") ||
                    QW_StringCMPEQ(strFileExt, "tiff"));
        }
        private bool QW_StringCMPEQ(string file1, string file2) //File1 may contains value in char* but file2 is constant
        {
            // Case-insensitive, so "PNG" and "png" both match.
            return (string.Compare(file1, file2, true) == 0);
        }
        /// <summary>
        /// UseTextSelected
        /// </summary>
        public bool UseTextSelected
        {
            get
            {
                return _useTextSelected;
            }
            set
            {
                _useTextSelected = value;
                RaisePropertyChanged("UseTextSelected");
            }
        }

        /// <summary>
        /// SelectedFontFamily
        /// </summary>
        public FontFamily SelectedFontFamily
        {
            get
            {
                return _selectedFontFamily;
            }
            set
            {
                _selectedFontFamily = value;
                UpdateDoneButton();
                RaisePropertyChanged("SelectedFontFamily");
            }
        }
        /// <summary>
        /// OwnerName
        /// </summary>
        public string OwnerName
        {
            get
            {
                return _ownerName;
            }
            set
            {
                _ownerName = value;
                UpdateDoneButton();
                RaisePropertyChanged("OwnerName");
            }
        }

        /// <summary>
        /// Updates the enabled state of the done button
        /// </summary>
        private void UpdateDoneButton()
        {
            if (UseTextSelected)
            {
                // Either a name or a font is enough to enable Done. OnDone still rejects a missing
                // font.
                if (!string.IsNullOrEmpty(OwnerName) || SelectedFontFamily != null)
                {
                    DoneButton = true;
                }
                else
                {
                    DoneButton = false;
                }
            }
            else if (IsImageChanged)
            {
                // IsImageChanged works once. After enabling Done it is cleared, so the next call
                // disables Done unless a new image was browsed.
                DoneButton = true;
                IsImageChanged = false;
            }
            else
            {
                DoneButton = false;
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating the done button is enabled
        /// </summary>
        public bool DoneButton
        {
            get
            {
                return _doneButton;
            }
            set
            {
                _doneButton = value;
                RaisePropertyChanged("DoneButton");
            }
        }

        /// <summary>
        /// Gets or sets the flag to show the label for adding a signature
        /// </summary>

        public bool SignTextLabel
        {
            get
            {
                return _signTextLabel;
            }
            set
            {
                _signTextLabel = value;
                RaisePropertyChanged("SignTextLabel");
            }
        }

        /// <summary>
        /// Gets or sets the signature image
        /// </summary>
        public BitmapImage ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                _imageSource = value;
                UpdateDoneButton();
                RaisePropertyChanged("ImageSource");
            }
        }


        /// <summary>
        /// Flag indicating the "use text" radio button checked
        /// </summary>
        public Boolean UseTextRadioButtonIsChecked
        {
            get
            {
                    return _UseTextRadioButtonIsChecked;
             
            }
            set
            {
                _UseTextRadioButtonIsChecked = value;
                RaisePropertyChanged("UseTextRadioButtonIsChecked");
            }
        }

        /// <summary>
        /// Flag indicating the "use image" radio button checked
        /// </summary>
        public Boolean UseImageRadioButtonIsChecked
        {
            get
            {
                return _UseImageRadioButtonIsChecked;
            }
            set
            {
                _UseImageRadioButtonIsChecked = value;
                RaisePropertyChanged("UseImageRadioButtonIsChecked");
 
            }
        }
        #endregion

        /// <summary>
        /// _useTextSelected property
        /// </summary>
        private bool _useTextSelected;

        /// <summary>
        /// _ownerName
        /// </summary>
        private string _ownerName;

        /// <summary>
        /// To hold selected font family for the signature
        /// </summary>
        private FontFamily _selectedFontFamily;

        /// <summary>
        /// Sign buttong enabled
        /// </summary>
        private Boolean _doneButton;

        /// <summary>
        /// label CLick here to add sign
        /// </summary>
        private Boolean _signTextLabel;

        /// <summary>
        /// _bitmapimage
        /// </summary>
        private BitmapImage _imageSource;

        /// <summary>
        /// "use text" radio button checked
        /// </summary>
        private Boolean _UseTextRadioButtonIsChecked;

        /// <summary>
        /// "use image" radio button checked
        /// </summary>
        private Boolean _UseImageRadioButtonIsChecked;

        /// <summary>
        /// Model.Signature
        /// </summary>
        public Model.Signature _signature { get; set; }

        /// <summary>
        /// DelegateCommand
        /// </summary>
        public DelegateCommand BrowseCommand { get; set; }

        /// <summary>
        /// DelegateCommand
        /// </summary>
        public DelegateCommand<Object> DoneCommand { get; set; }

        /// <summary>
        /// DelegateCommand
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// DelegateCommand
        /// </summary>
        public DelegateCommand UseTextCommand { get; set; }

        /// <summary>
        /// DelegateCommand
        /// </summary>
        public DelegateCommand UseImageCommand { get; set; }

        /// <summary>
        /// DelegateCommand
        /// </summary>
        public DelegateCommand<Object> FitToBlockCommand { get; set; }

        /// <summary>
        /// IsImageChanged
        /// </summary>
        public bool IsImageChanged { get; set; }
    }
}

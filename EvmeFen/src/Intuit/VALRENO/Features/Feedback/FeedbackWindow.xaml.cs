/*
 * Feedback entry window: it creates a FeedbackVm from the opener's user data, category index and
 * back-button flag, and binds it as DataContext.
 */
#region Namespaces

using EvmeFen.Feedback.Model;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Microsoft.Win32;
using System.Dynamic;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Input;

#endregion

namespace EvmeFen.Feedback
{
    /// <summary>
    /// Interaction logic for FeedbackWindow.xaml
    /// </summary>
    public partial class FeedbackWindow : Window
    {
        #region Constructors

        public FeedbackWindow(string userData, int indexCategory, bool showBack)
        {
            InitializeComponent();
            // The wait cursor covers only the view model's construction and is reset right after
            // it.
            Mouse.OverrideCursor = Cursors.Wait;
            DataContext = new FeedbackVm(userData, indexCategory, showBack);
            Mouse.OverrideCursor = null;
        }
        #endregion

    }
}

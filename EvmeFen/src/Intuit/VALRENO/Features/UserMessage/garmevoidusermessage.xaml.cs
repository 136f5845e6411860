using System;
using System.Windows;
using System.Windows.Interop;

using Intuit.VALRENO.Features.Common.Utility;

using Garmevo.Interface.App;
using Intuit.Dalvevik.Garmevo.Capabilities.Help;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface;
using Intuit.Dalvevik.Garmevo.Capabilities.Network;
using Intuit.Dalvevik.Garmevo.CapabilityClasses.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication.Models;
using Intuit.Dalvevik.Services.Authentication.Enums;

namespace Intuit.VALRENO.Features.UserMessage
{
    /// <summary>
    /// Interaction logic for GarmevoIdUserMessage.xaml
    /// </summary>
    public partial class GarmevoIdUserMessage : Window
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GarmevoIdUserMessage(string registeredUserId, string fileUserId)
        {
            InitializeComponent();

            // The view model is created before the window reference is set on it; its command
            // handlers close the window through that reference.
            ViewModel = new GarmevoIdUserMessageVm(registeredUserId, fileUserId);
            ViewModel.GarmevoIdUserMessage = this;
            // Setting DataContext last means the bindings first resolve against a view model that
            // already holds both IDs and all commands.
            this.DataContext = ViewModel;
        }

        /// <summary>
        /// Gets or sets the GarmevoIdUserMessage view model for the dialog box.
        /// </summary>
        public GarmevoIdUserMessageVm ViewModel { get; set; }


        /// <summary>
        /// Gets the user decision for what to do with non-matching GarmevoIds.
        /// </summary>
        public int UserDecision
        {
            get
            {
                // Reads through to the view model, so the value is valid only after the dialog has
                // closed.
                return ViewModel.UserDecision;
            }
        }
    }

    /// <summary>
    /// This class is used to dispaly the GarmevoIdUserMessage window.
    /// </summary>
    public static class GarmevoIdUserMessageHelper
    {
        /// <summary>
        /// Call this function to display the prompt..
        /// </summary>
        /// <param name="registeredUserId">The registered Garmevo ID.</param>
        /// <param name="fileUserId">The Garmevo ID of the loaded file.</param>
        /// <returns>Returns 1 if the user chose to change user, 2 to sign in,
        /// 3 to ignore and 0 otherwise.</returns>
        public static int ShowMessage(string registeredUserId, string fileUserId)
        {
            GarmevoIdUserMessage garmevoIdUserMessage = new GarmevoIdUserMessage(registeredUserId, fileUserId);
            // This blocks until the window closes, so UserDecision is read only after a button has
            // set it.
            UtilityClass.ShowDialog(garmevoIdUserMessage);
            // Cancel, or closing the window any other way, leaves UserDecision at its default of
            // 0.
            return garmevoIdUserMessage.UserDecision;
        }


        /// <summary>
        /// Resets the OAuth API version bucket to use internal auth API.
        /// </summary>
        public static void ResetAuthBucket()
        {
            IAuthenticationServices authServices = 
                IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            // The current user is signed out before the OAuth version changes, so no session
            // carries over to the internal API.
            authServices.SignOutUser();
            authServices.OAuthVersion = AuthenticationServices.OAuthAPIVersion.Internal;
        }
    }

    /// <summary>
    /// Class that represents view model for the Garmevo ID mismatch dialog box.
    /// </summary>
    public class GarmevoIdUserMessageVm : ViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="registeredUserId">The registered Garmevo ID.</param>
        /// <param name="fileUserId">The Garmevo ID of the loaded file.</param>
        public GarmevoIdUserMessageVm(string registeredUserId, string fileUserId)
        {
            // Trim throws on a null ID, so callers must pass non-null strings for both IDs.
            RegisteredGarmevoId = registeredUserId.Trim();
            FileGarmevoId = fileUserId.Trim();

            // Initialize the command instances.
            ChangeUserCommand = new DelegateCommand(OnChangeUserCommand);
            SignInCommand = new DelegateCommand(OnSignInCommand);
            IgnoreCommand = new DelegateCommand(OnIgnoreCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
       }

        /// <summary>
        /// Gets or sets the GarmevoIdUserMessage window instance. 
        /// </summary>
        public GarmevoIdUserMessage GarmevoIdUserMessage { get; set; }

        /// <summary>
        /// User decision.
        /// </summary>
        public int UserDecision { get; set; }

        /// <summary>
        /// Gets or sets the registered garmevo id.
        /// </summary>
        public string RegisteredGarmevoId { get; set; }

        /// <summary>
        /// Gets or sets the Garmevo id for the loaded file.
        /// </summary>
        public string FileGarmevoId { get; set; }

        /// <summary>
        /// Delegate command for changing user.
        /// </summary>
        public DelegateCommand ChangeUserCommand { get; set; }

        /// <summary>
        /// Delegate command for signing in.
        /// </summary>
        public DelegateCommand SignInCommand { get; set; }

        /// <summary>
        /// Delegate command for ignoring Garmevo ID mismatch.
        /// </summary>
        public DelegateCommand IgnoreCommand { get; set; }

        /// <summary>
        /// Delegate command for cancelling sign in.
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }


        #region Private behaviors

        /// <summary>
        /// This function gets invoked when the user hits the cancel button.
        /// </summary>
        private void OnCancelCommand()
        {
        }

        /// <summary>
        /// This function gets invoked when the user hits the ignore button.
        /// </summary>
        private void OnIgnoreCommand()
        {
            // 3 means ignore, as documented on ShowMessage; callers compare against these literal
            // numbers.
            UserDecision = 3;
            GarmevoIdUserMessage.Close();
        }

        /// <summary>
        /// This function gets invoked when the user hits the sign in button.
        /// </summary>
        private void OnSignInCommand()
        {
            // 2 means sign in.
            UserDecision = 2;
            GarmevoIdUserMessage.Close();
        }

        /// <summary>
        /// This function gets invoked when the user hits the switch user button.
        /// </summary>
        private void OnChangeUserCommand()
        {
            // 1 means change user.
            UserDecision = 1;
            GarmevoIdUserMessage.Close();
        }

        #endregion
    }
}

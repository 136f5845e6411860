/*
 * Base for every registration wizard page view model, holding the parent view model and the help
 * and cancel commands. The constructor that takes a parent first runs the parameterless one to
 * create the commands and then stores the parent. It then calls InitializePropertyValidators and
 * InitializeWizardViewModel in that order, so a subclass's initializers run before its own
 * constructor body.
 */
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using QuickenInteropNS;
using UserProfileManager.RestClient;

namespace UseCases.Registration.ViewModels
{
    public abstract class RegistrationWizardBase : ViewModelBase
    {
        #region Constructors

        private readonly RegistrationViewModel _vm;

        #region Initializer Methods

        protected abstract void InitializeWizardViewModel();
        protected abstract void InitializePropertyValidators();

        #endregion Initializer Methods

        #region Close methods

        public abstract void CloseCleanup();

        #endregion // Close methods
        /// <summary>
        /// Used on its own, this leaves the parent unset, so ViewModelMain is null and neither
        /// initializer runs.
        /// </summary>
        protected RegistrationWizardBase()
        {
            HelpCommand = new DelegateCommand(OnHelpExecuted, CanHelpExecute);
            CancelWindowCommand = new DelegateCommand(OnCancelCommmandExecuted, CanCancelExecute);
        }

        protected RegistrationWizardBase(RegistrationViewModel parent): this()
        {
            _vm = parent;
            CallInitializeMethods();
        }

        /// <summary>
        /// Static, so one handle is shared by every page.
        /// </summary>
        public static System.IntPtr ManagedWindowHandle { get; set; }

        /// <summary>
        /// Lets the shell turn its menu off while a page's modal sign-in blocks it, and on again after.
        /// </summary>
        public static event System.EventHandler<UseCases.Registration.Events.MenuEventArgs> EnableDisableMenuEvent;

        protected void EnableDisableMenu(bool enableMenuItems)
        {
            EnableDisableMenuEvent?.Invoke(this, new UseCases.Registration.Events.MenuEventArgs(enableMenuItems));
        }
        #endregion // Constructors

        #region Public Properties

        public DelegateCommand HelpCommand { get; private set; }
        public DelegateCommand CancelWindowCommand { get; private set; }
        #endregion

        public RegistrationViewModel ViewModelMain => _vm;

        /// <summary>
        /// Lets bindings read the same answer the cancel command uses, including any subclass
        /// override.
        /// </summary>
        public bool CanCancelWindow => CanCancelExecute();

        protected void CallInitializeMethods()
        {
            InitializePropertyValidators();
            InitializeWizardViewModel();
        }

        #region Private Helpers
        private const int HelpArticleRegistrationWizardMenuEvent = 7765;

        protected virtual bool CanHelpExecute()
        {
            return true;
        }
        protected virtual void OnHelpExecuted()
        {
            var theLibrary = CQWAppManager.Instance();
            // Passes the help article menu event to the app manager, which handles it as a menu
            // selection.
            theLibrary.HandleMenuEvent(HelpArticleRegistrationWizardMenuEvent);
        }
        protected virtual bool CanCancelExecute()
        {
            return true;
        }
        protected virtual void OnCancelCommmandExecuted()
        {

        }
        #endregion // Private Helpers
    }
}

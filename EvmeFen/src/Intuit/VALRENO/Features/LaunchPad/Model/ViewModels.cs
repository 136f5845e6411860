/*
 * Builds a launch pad of setup tasks from JSON and runs the action behind each task.
 * LaunchPadDataCollection holds the list deserialized from a "launchPadData" array, and each
 * LaunchPadData item wires two commands. Both commands branch on ButtonText: they may play a
 * tutorial in a modal window, then start an app flow through an app manager resolved from IoC, and
 * always log a feature event. LaunchPadHelper creates the dashboard view model and keeps it in a
 * static field, so ShowLaunchPad has to run before SetLaunchPadData.
 */
using EvmeFen.ProductVideo.Views;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Media;
using EvmeFen.LaunchPad.ViewModel;
using EvmeFen.LaunchPad.Views;
using System.Collections.ObjectModel;
using EvmeFen.Common.Utility;

namespace EvmeFen.LaunchPad.Model
{
    /// <summary>
    /// Root object for the JSON: if the "launchPadData" key is absent, the list stays null. An
    /// ObservableCollection lets bound views see items added or removed later.
    /// </summary>
    public class LaunchPadDataCollection
    {
        [JsonProperty("launchPadData")]
        public ObservableCollection<LaunchPadData> LaunchPadData { get; set; }
    }

    /// <summary>
    /// One setup task. Only the JsonProperty members travel in the JSON; display state is set
    /// locally.
    /// </summary>
    public class LaunchPadData
    {
        public LaunchPadData()
        {
            // Both commands point at private handlers on this same item, and they share one
            // can-execute predicate.
            ActionButtonCommand = new DelegateCommand(OnActionButtonClick, CanActionButtonClick);
            HelpCommand = new DelegateCommand(OnHelpCommand, CanActionButtonClick);
            // This runs before deserialization sets IsCompleted, so the brush always starts as the
            // incomplete colour.
            TaskStatusBrush = (SolidColorBrush)new BrushConverter().ConvertFrom(IsCompleted ? "#00FF00" : "#E1E1E1");
            // Every item gets a fixed status bar height of 4 here; no member of this class changes
            // it later.
            TaskStatusHeight = 4;
        }

        /// <summary>
        /// Both the action and help commands are disabled while ShowAddAccountText is true.
        /// </summary>
        private bool CanActionButtonClick()
        {
            return !ShowAddAccountText;
        }

        /// <summary>
        /// Members marked JsonIgnore keep their default values (0, null, false) after
        /// deserialization until something sets them locally.
        /// </summary>
        [JsonIgnore]
        public int Priority { get; set; }

        [JsonProperty("buttonText")]
        public string ButtonText { get; set; }

        [JsonIgnore]
        public string Details { get; set; }

        [JsonIgnore]
        public int PrimaryCommandId { get; set; }

        /// <summary>
        /// Besides its display role, this flag decides whether the action button shows the tutorial
        /// before starting a flow.
        /// </summary>
        [JsonProperty("isCompleted")]
        public bool IsCompleted { get; set; }

        [JsonIgnore]
        public bool IsItemExpanded { get; set; }

        [JsonProperty("headerText")]
        public string HeaderText { get; set; }

        [JsonProperty("featureDetails")]
        public string FeatureDetails { get; set; }

        /// <summary>
        /// This deserialized flag is the only input to CanActionButtonClick.
        /// </summary>
        [JsonProperty("showAddAccountText")]
        public bool ShowAddAccountText { get; set; }

        [JsonProperty("isLiveChatFeature")]
        public bool IsLiveChatFeature { get; set; }

        [JsonProperty("liveChatEnabled")]
        public bool LiveChatEnabled { get; set; }
        
        [JsonIgnore]
        public SolidColorBrush TaskStatusBrush { get; set; }

        [JsonIgnore]
        public int TaskStatusHeight { get; set; }

        [JsonIgnore]
        public string StatusImage { get; set; }

        /// <summary>
        /// Computed on every read, so a task that is not completed is expanded. For example,
        /// IsCompleted false gives true. The property has no setter.
        /// </summary>
        [JsonIgnore]
        public bool ExpandFeature
        {
            get
            {
                return !IsCompleted;
            } 
        }

        [JsonIgnore]
        public DelegateCommand ActionButtonCommand { get; set; }
        [JsonIgnore]
        public DelegateCommand HelpCommand { get; set; }

        /// <summary>
        /// Shows the tutorial in a fixed 900x600 modal window and returns the page's IsCanclled
        /// value after the dialog closes.
        /// </summary>
        private bool ShowIntroDialog(string introUrl, string windowTitle, bool showGetStartedBtn = false)
        {
            // The window has a fixed size, cannot be resized and does not appear in the taskbar.
            // No owner is set here.
            Window popup = new Window
            {
                Height = 600,
                Width = 900,
                Title = windowTitle,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false
            };

            // The page receives the popup window itself, along with the URL and the flag that
            // controls the Get Started button.
            var desktopNotification = new ProductVideoPage(introUrl, showGetStartedBtn, popup);
            popup.Content = desktopNotification;
            // IsCanclled is read only after this call returns.
            UtilityClass.ShowDialog(popup);

            return desktopNotification.IsCanclled;
        }

        /// <summary>
        /// Always plays the tutorial and starts the flow unless it was cancelled. ButtonText must
        /// match one of the case labels exactly; otherwise only "launchPad;help:" is logged.
        /// </summary>
        private void OnHelpCommand()
        {
            // The matching case appends a suffix. For example, "Add Bills" gives
            // "launchPad;help:addBills".
            var helpLink = "launchPad;help:";
            
            // The app manager is resolved by its string key on every click instead of being
            // cached.
            var iAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            // The case labels are display texts, so renaming a button in the JSON silently drops
            // it to the default branch.
            switch (this.ButtonText)
            {
                case "Add Accounts":
                    helpLink += "addAccount";
                    // Every help case passes true, so the help tutorial always offers the Get
                    // Started button. A true return means cancelled, so the negation starts the
                    // flow only on a normal close.
                    if (!ShowIntroDialog(LaunchPadUrl.Account, LaunchPadUrl.AccountTitle, true))
                    {
                        // Add-account is the only flow that takes an argument, the source string
                        // "firstUseLaunchPad".
                        iAppManager.StartAddAccountFlow("firstUseLaunchPad");
                    }
                    break;
                case "Understand Categorization":
                    helpLink += "categorize";
                    if (!ShowIntroDialog(LaunchPadUrl.Categories, LaunchPadUrl.CategoriesTitle, true))
                    {
                        iAppManager.StartCategorizingTxns();
                    }
                    break;
                case "Add Bills":
                    helpLink += "addBills";
                    if (!ShowIntroDialog(LaunchPadUrl.Bills, LaunchPadUrl.BillsTitle, true))
                    {
                        iAppManager.StartAddOnlineBillFlow();
                    }
                    break;
                case "Create a Budget":
                    helpLink += "addBudget";
                    if (!ShowIntroDialog(LaunchPadUrl.Budget, LaunchPadUrl.BudgetTitle, true))
                    {
                        iAppManager.StartAddBudgetFlow();
                    }
                    break;
                case "Plan for Taxes":
                    helpLink += "planForTaxes";
                    if (!ShowIntroDialog(LaunchPadUrl.Tax, LaunchPadUrl.TaxTitle, true))
                    {
                        iAppManager.StartTaxPlannerFlow();
                    }
                    break;
                case "Add Investment Account":
                    helpLink += "addInvestmentAccount";
                    if (!ShowIntroDialog(LaunchPadUrl.Investment, LaunchPadUrl.InvestmentTitle, true))
                    {
                        iAppManager.StartAddInvAccountFlow();
                    }
                    break;
                // Unknown button text shows no dialog and starts no flow, but execution still
                // reaches the tracking call below.
                default:
                    break;
            }
            // The event is sent only after the dialog has closed and any flow call has returned,
            // and it is sent whether or not the user cancelled.
            var behaviourTracker = IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker");
            behaviourTracker.TrackFeatureEvent(helpLink);
        }

        /// <summary>
        /// Unlike help, the tutorial is skipped for completed tasks, and the flow starts directly.
        /// </summary>
        private void OnActionButtonClick()
        {
            // Built the same way as the help link. For example, "Plan for Taxes" gives
            // "launchPad;action:planForTaxes".
            var dotActionEvent = "launchPad;action:";

            var iAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            switch (this.ButtonText)
            {
                case "Add Accounts":
                    // Each case declares its own flag starting at false. For a completed task the
                    // dialog is skipped, the flag stays false and the flow starts directly.
                    bool isAddAccountPlayed = false;
                    dotActionEvent += "addAccount";
                    // Trace: if IsCompleted is true, the flag stays false and the flow starts. If
                    // IsCompleted is false and the user cancels the tutorial, the flag becomes
                    // true and no flow starts.
                    if (!this.IsCompleted)
                    {
                        isAddAccountPlayed = ShowIntroDialog(LaunchPadUrl.Account, LaunchPadUrl.AccountTitle, true);
                    }

                    // The flow starts unless the tutorial was shown and reported cancelled.
                    if (!isAddAccountPlayed)
                    {
                        iAppManager.StartAddAccountFlow("firstUseLaunchPad");
                    }
                    break;
                case "Understand Categorization":
                    // The pattern matches the Add Accounts case above: a tutorial for incomplete
                    // tasks, then the categorizing flow unless the tutorial was cancelled.
                    bool isUnderstandCategorizationPlayed = false;
                    dotActionEvent += "categorize";
                    if (!this.IsCompleted)
                    {
                        isUnderstandCategorizationPlayed = ShowIntroDialog(LaunchPadUrl.Categories, LaunchPadUrl.CategoriesTitle, true);
                    }

                    if (!isUnderstandCategorizationPlayed)
                    {
                        iAppManager.StartCategorizingTxns();
                    }
                    break;
                case "Add Bills":
                    bool isAddBillPlayed = false;
                    dotActionEvent += "addBills";
                    if (!this.IsCompleted)
                    {
                        isAddBillPlayed = ShowIntroDialog(LaunchPadUrl.Bills, LaunchPadUrl.BillsTitle, true);
                    }

                    if (!isAddBillPlayed)
                    {
                        iAppManager.StartAddOnlineBillFlow();
                    }
                    break;
                case "Create a Budget":
                    // The budget case follows the same tutorial-then-flow order, with the
                    // "addBudget" event suffix.
                    bool isCreateBudgetPlayed = false;
                    dotActionEvent += "addBudget";
                    if (!this.IsCompleted)
                    {
                        isCreateBudgetPlayed = ShowIntroDialog(LaunchPadUrl.Budget, LaunchPadUrl.BudgetTitle, true);
                    }

                    if (!isCreateBudgetPlayed)
                    {
                        iAppManager.StartAddBudgetFlow();
                    }
                    break;
                case "Plan for Taxes":
                    bool isPlanForTaxesPlayed = false;
                    dotActionEvent += "planForTaxes";
                    if (!this.IsCompleted)
                    {
                        isPlanForTaxesPlayed = ShowIntroDialog(LaunchPadUrl.Tax, LaunchPadUrl.TaxTitle, true);
                    }

                    if (!isPlanForTaxesPlayed)
                    {
                        iAppManager.StartTaxPlannerFlow();
                    }

                    break;
                case "Add Investment Account":
                    // The investment case repeats the pattern, and its event suffix is
                    // "addInvestmentAccount".
                    bool isAddInvAccount = false;
                    dotActionEvent += "addInvestmentAccount";
                    if (!this.IsCompleted)
                    {
                        isAddInvAccount = ShowIntroDialog(LaunchPadUrl.Investment, LaunchPadUrl.InvestmentTitle, true);
                    }

                    if (!isAddInvAccount)
                    {
                        iAppManager.StartAddInvAccountFlow();
                    }
                    break;
                // When the text matches no case, the bare "launchPad;action:" prefix is logged.
                default:
                    break;
            }
            // Help and action events differ only by prefix, so the tracker can tell the two
            // buttons apart for the same task.
            var behaviourTracker = IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker");
            behaviourTracker.TrackFeatureEvent(dotActionEvent);
        }
    }

    /// <summary>
    /// Keeps the last created dashboard as shared static state for later updates.
    /// </summary>
    public class LaunchPadHelper
    {
        /// <summary>
        /// Only one dashboard is held at a time. Each ShowLaunchPad call replaces it, so later
        /// updates reach the most recently created one.
        /// </summary>
        static LaunchPadDashboardVm launchPadViewModel;

        /// <summary>
        /// Builds the view model from the JSON and the collapsed flag, stores it, and returns that
        /// same instance for the caller to display.
        /// </summary>
        public static LaunchPadDashboardVm ShowLaunchPad(string launchPadDataJson, bool isCollapsed)
        {
            launchPadViewModel = new LaunchPadDashboardVm(launchPadDataJson, isCollapsed);
            return launchPadViewModel;
        }

        /// <summary>
        /// ShowLaunchPad must run first; otherwise the static field is null and this throws.
        /// </summary>
        public static void SetLaunchPadData(string launchPadDataJson, bool isLaunchPadOnLeft)
        {
            // The second argument here is the left-placement flag, not the collapsed flag that was
            // passed when the view model was created.
            launchPadViewModel.UpdateLaunchPadData(launchPadDataJson, isLaunchPadOnLeft);
        }

        public static void ShowLaunchPadSettings()
        {
            // A new settings window is built on every call and opened through the same helper that
            // shows the tutorial popup.
            UtilityClass.ShowDialog(new LaunchPadSettings());
        }
    }
}

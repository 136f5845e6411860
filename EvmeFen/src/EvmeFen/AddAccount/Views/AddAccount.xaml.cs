/*
 * Runs an add-account window that shows a row of tab buttons, one per account type, and swaps in
 * the matching page below them. The constructor builds the tabs and simulates a click on the
 * starting tab. From then on, AccountTypeClick, the mouse enter/leave handlers and TabClickChange
 * all read the tab's text to decide which account type a button stands for and which look it gets:
 * plain, hover (a two-line panel) or clicked. Each tab's position in tabGrid is treated as its
 * AccountType ordinal. Pages are created on first use and cached in fields. The chosen tab index
 * and a "last search results" flag are kept in shared session state so a later window can reopen
 * on the same tab.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using EvmeFen.AddAccount.Resources;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    using EvmeFen.AddAccount.Utility;

    public partial class AddAccount : Window
    {
        /// <summary>
        /// View model set as the DataContext; GetAccount writes the page labels into it, and it
        /// raises the offline-tab and popup events handled below.
        /// </summary>
        private readonly AddAccountVm addAccountVm;

        /// <summary>
        /// Starts at ordinal 0 and is updated only by SetAccountPagesContent; the hover, leave and
        /// tooltip handlers compare against it.
        /// </summary>
        private AccountType accountTypeSelected = 0;
        /// <summary>
        /// Tab count, which drives tab width (744 / count) and font size, so it must be nonzero; in
        /// the loan flow it comes from a constant, otherwise from Utility.NumberOfAccounts().
        /// </summary>
        private readonly int numberOfButtons;
        private readonly bool isLoanAccountFlow;
        private readonly bool isStarterSku;
        private readonly bool isCAStarterSku;

        /// <summary>
        /// Page instances are created lazily by GetAccount and reused on later tab switches, so
        /// each page keeps its own state for the life of the window.
        /// </summary>
        private ConnectedAccount connectedAccount = null;
        private BusinessARAndAP businessARAndAP = null;
        private OfflineAccount offlineAccount = null;
        private OfflineLoanAccount offlineLoanAccount = null;
        private OfflineAccountStarter offlineAccountStarter = null;
        private OfflineAccountStarterCA offlineAccountStarterCA = null;
        private OtherAssetsAndLiabilities otherAssetsAndLiabilities = null;

        /// <summary>
        /// The order matters: tabGrid must exist (InitializeComponent) and numberOfButtons and the
        /// view model must be set before AddTabControls, because its simulated click styles tabs by
        /// count and writes labels into the view model.
        /// </summary>
        public AddAccount(bool isLoanAccFlow, AccountType accountType)
        {
            this.InitializeComponent();

            this.isLoanAccountFlow = isLoanAccFlow;
            // For example, a count of 3 gives tab buttons 248 wide with 16-point text.
            this.numberOfButtons = this.isLoanAccountFlow ? StringConstants.LoanAccountTabs : Utility.NumberOfAccounts();
            this.isStarterSku = Utility.IsStarterSku;
            this.isCAStarterSku = Utility.IsCAStarterSku;

            this.addAccountVm = new AddAccountVm(this, this.isLoanAccountFlow);
            this.DataContext = this.addAccountVm;

            this.AddTabControls(accountType);

            // These subscriptions are made after the initial tab click, so that click runs before
            // these handlers are attached.
            this.addAccountVm.InvokeOfflineAccountEvent += this.RaiseOfflineAccountEventHandler;
            this.addAccountVm.InvokeShowPopUpEvent += this.ShowPopUpEventHandler;
        }

        #region(Event_Handlers)

        /// <summary>
        /// Switches to the offline page by simulating a click on the button at position 1, where
        /// AddTabControls always places the offline (or offline loan) tab.
        /// </summary>
        private void RaiseOfflineAccountEventHandler(object sender, NotificationEventArgs<string> e)
        {
            if (this.tabGrid.Children.Count > 0)
            {
                ((Button)this.tabGrid.Children[1]).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Does nothing until the connected page has been created; an argument of "HidePopUp"
        /// closes its search results popup, and any other argument opens it.
        /// </summary>
        private void ShowPopUpEventHandler(object sender, NotificationEventArgs<string> e)
        {
            if (this.connectedAccount != null)
            {
                if (e.Arguments == "HidePopUp")
                {
                    this.connectedAccount.SearchResultDisplay.IsOpen = false;
                }        
                else
                {
                    this.connectedAccount.SearchResultDisplay.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Button.ToString() yields the type name plus the content text when the content is a
        /// string, so the text is matched against the "Click" resource strings; the first branch
        /// that matches wins, so branch order matters.
        /// </summary>
        private void OnMouseEnter(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            string content = sender.ToString();
            string mouseOverContent = string.Empty;
            if (content.Contains(AddAccountResource.ConnectedAccountsClick))
            {
                // Starter editions get their own hover text; Canada without the CA starter edition
                // then overrides that choice.
                mouseOverContent = this.isStarterSku || this.isCAStarterSku ? AddAccountResource.ConnectedStarterAccountsHover : AddAccountResource.ConnectedAccountsHover;
                if (Utility.IsCanada && !this.isCAStarterSku)
                {
                    mouseOverContent = AddAccountResource.ConnectedAccountsHoverCA;
                }
                
                content = AddAccountResource.ConnectedAccounts;
                // The selected tab returns early so it keeps its clicked look instead of growing
                // into the hover layout.
                if (this.accountTypeSelected == AccountType.Connected)
                {
                    return;
                }
            }
            else if (content.Contains(AddAccountResource.ConnectedLoanAccountsClick))
            {
                mouseOverContent = AddAccountResource.ConnectedLoanAccountsHover;               
                content = AddAccountResource.ConnectedLoanAccounts;

                if (this.accountTypeSelected == AccountType.Connected)
                {
                    return;
                }
            }
            else if (content.Contains(AddAccountResource.OfflineAccountsClick))
            {
                mouseOverContent = AddAccountResource.OfflineAccountsHover;
                content = this.isStarterSku ? AddAccountResource.OfflineStarterAccounts : AddAccountResource.OfflineAccounts;
                if (this.accountTypeSelected == AccountType.Offline)
                {
                    return;
                }
            }
            else if (content.Contains(AddAccountResource.OfflineLoanAccountsClick))
            {
                mouseOverContent = AddAccountResource.OfflineAccountsHover;
                content = AddAccountResource.OfflineLoanAccounts;
                if (this.accountTypeSelected == AccountType.Offline)
                {
                    return;
                }
            }
            else if (content.Contains(AddAccountResource.OtherAssetsAndLiabilitiesClick))
            {
                mouseOverContent = AddAccountResource.OtherAssetsAndLiabilitiessHover;
                content = AddAccountResource.OtherAssetsAndLiabilities;
                if (this.accountTypeSelected == AccountType.Other)
                {
                    return;
                }
            }
            else if (content.Contains(AddAccountResource.BusinessAccountsClick))
            {
                mouseOverContent = AddAccountResource.BusinessAccountsHover;
                content = AddAccountResource.BusinessAccounts;
                if (this.accountTypeSelected == AccountType.Business)
                {
                    return;
                }
            }

            // If no branch matched, mouseOverContent stays empty and content remains the raw
            // ToString text.
            this.TabButtonStyleOnHover(ref btn, content, mouseOverContent);
        }

        /// <summary>
        /// Maps a tab's text to the plain label it should go back to on mouse leave. It returns an
        /// empty string when the tab is the selected one, so its clicked style is left alone, and
        /// "none" when the text matches no type.
        /// </summary>
        private string GetAccountTypeOnMouseLeave(string strAccountType)
        {
            string content;
            if (strAccountType.Contains(AddAccountResource.ConnectedAccountsClick))
            {
                content = AddAccountResource.ConnectedAccounts;
                if (this.accountTypeSelected == AccountType.Connected)
                {
                    return string.Empty;
                }
            }
            else if (strAccountType.Contains(AddAccountResource.ConnectedLoanAccountsClick))
            {
                content = AddAccountResource.ConnectedLoanAccounts;
                if (this.accountTypeSelected == AccountType.Connected)
                {
                    return string.Empty;
                }
            }
            else if (strAccountType.Contains(AddAccountResource.OfflineAccountsClick))
            {
                content = this.isStarterSku ? AddAccountResource.OfflineStarterAccounts : AddAccountResource.OfflineAccounts;
                if (this.accountTypeSelected == AccountType.Offline)
                {
                    return string.Empty;
                }
            }
            else if (strAccountType.Contains(AddAccountResource.OfflineLoanAccountsClick))
            {
                content = AddAccountResource.OfflineLoanAccounts;
                if (this.accountTypeSelected == AccountType.Offline)
                {
                    return string.Empty;
                }
            }
            else if (strAccountType.Contains(AddAccountResource.OtherAssetsAndLiabilitiesClick))
            {
                content = AddAccountResource.OtherAssetsAndLiabilities;
                if (this.accountTypeSelected == AccountType.Other)
                {
                    return string.Empty;
                }
            }
            else if (strAccountType.Contains(AddAccountResource.BusinessAccountsClick))
            {
                content = AddAccountResource.BusinessAccounts;
                if (this.accountTypeSelected == AccountType.Business)
                {
                    return string.Empty;
                }
            }
            else
            {
                // Serves as a signal to OnMouseLeave that the text was not recognised, for
                // instance when the content is a hover StackPanel whose ToString carries no label.
                content = "none";
            }

            return content;
        }

        /// <summary>
        /// Restores the plain tab look. When the button text is not recognised, it retries with the
        /// first TextBlock of the hover panel, which TabButtonStyleOnHover always puts at index 0
        /// as the header.
        /// </summary>
        private void OnMouseLeave(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            string content = this.GetAccountTypeOnMouseLeave(sender.ToString());

            if (content == "none")
            {
                StackPanel sp = (StackPanel)btn.Content;
                if (sp.Children.Count > 0)
                {
                    TextBlock txt = (TextBlock)sp.Children[0];
                    content = this.GetAccountTypeOnMouseLeave(txt.Text);
                }
            }

            // An empty result means the tab is the selected one, so its style is not reset.
            if (!string.IsNullOrEmpty(content))
            {
                this.TabDefaultButtonStyle(ref btn, content);
            }
        }
        #endregion

        #region(Styles/TabControls)

        /// <summary>
        /// Resets a tab to its 40-high plain look with string content. The width comes from integer
        /// division: 4 tabs give 744 / 4 = 186, and 2 tabs give 372.
        /// </summary>
        private void TabDefaultButtonStyle(ref Button btn, string btnContent)
        {
            BrushConverter bc = new BrushConverter();
            btn.Content = btnContent;
            // Two or three tabs are wide enough for 16-point text; any other count uses 14.
            btn.FontSize = this.numberOfButtons == 3 || this.numberOfButtons == 2 ? 16 : 14;
            btn.Width = 744 / this.numberOfButtons;
            btn.Height = 40;
            btn.FontFamily = new FontFamily("Segoe UI Regular");
            btn.Foreground = (Brush)bc.ConvertFrom("#1872BE");
            btn.Background = (Brush)bc.ConvertFrom("#F9F9F9");
            btn.VerticalAlignment = VerticalAlignment.Bottom;
            btn.Style = (Style)this.FindResource("ButtonNonHover");
        }

        /// <summary>
        /// Replaces the tab's string content with a StackPanel holding the header (child 0) and a
        /// wrapped description (child 1), and raises the height from 40 to 76 to fit both lines.
        /// Mouse leave and click read the header back from child 0.
        /// </summary>
        private void TabButtonStyleOnHover(ref Button btn, string btnContent, string btnHoverContent)
        {
            BrushConverter bc = new BrushConverter();
            StackPanel sp = new StackPanel();
            // Wide tabs (2 or 3) get 30-unit side margins, narrow ones 5; the other-assets tab on
            // wide layouts gets only 10, leaving more room for its text.
            bool isWideTab = this.numberOfButtons == 3 || this.numberOfButtons == 2;
            if (btnContent.Contains(AddAccountResource.OtherAssetsAndLiabilitiesClick) && isWideTab)
            {
                sp.Margin = new Thickness(10, 0, 10, 0);
            }
            else
            {
                sp.Margin = isWideTab ? new Thickness(30, 0, 30, 0) : new Thickness(5, 0, 5, 0);
            }

            TextBlock headerText = new TextBlock()
            {
                FontSize = isWideTab ? 16 : 14,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                TextWrapping = TextWrapping.Wrap
            };
            headerText.Inlines.Add(btnContent);
            headerText.Foreground = (Brush)bc.ConvertFrom("#1872BE");

            TextBlock hoverText = new TextBlock()
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                FontSize = 12,
                Margin = new Thickness(15, 0, 20, 0),
                TextWrapping = TextWrapping.Wrap
            };
            hoverText.Inlines.Add(btnHoverContent);
            hoverText.FontFamily = new FontFamily("Segoe UI Regular");
            hoverText.Foreground = (Brush)bc.ConvertFrom("#2B2B2B");

            sp.Children.Add(headerText);
            sp.Children.Add(hoverText);
            // The thicker top border and grey brush set the hovered tab apart;
            // TabDefaultButtonStyle does not reset them, which leaves that to the styles it
            // applies.
            btn.BorderThickness = new Thickness(1, 2, 1, 1);
            btn.BorderBrush = (Brush)bc.ConvertFrom("#979797");
            btn.Style = (Style)this.FindResource("ButtonHover");
            btn.Height = 76;
            btn.Content = sp;
        }

        /// <summary>
        /// Creates one tab in its plain style, wires click and hover handlers, and appends it, so
        /// the call order in AddTabControls sets each tab's index.
        /// </summary>
        private void TabButtonStyle(string btnContent)
        {
            Button btn = new Button();
            this.TabDefaultButtonStyle(ref btn, btnContent);
            btn.Click += this.AccountTypeClick;
            btn.MouseEnter += this.OnMouseEnter;
            btn.MouseLeave += this.OnMouseLeave;
            this.tabGrid.Children.Add(btn);
        }

        /// <summary>
        /// Adds tabs in a fixed order so that index equals AccountType ordinal. In the normal flow
        /// that is Connected, Offline, then Other only when there are more than 2 tabs, and
        /// Business only when there are exactly 4. The loan flow gets just two tabs. It then
        /// simulates a click to open the starting tab.
        /// </summary>
        private void AddTabControls(AccountType accountType)
        {
            if (!this.isLoanAccountFlow)
            {
                this.TabButtonStyle(AddAccountResource.ConnectedAccounts);
                this.TabButtonStyle(this.isStarterSku ? AddAccountResource.OfflineStarterAccounts : AddAccountResource.OfflineAccounts);
                if (this.numberOfButtons > 2)
                {
                    this.TabButtonStyle(AddAccountResource.OtherAssetsAndLiabilities);
                }

                if (this.numberOfButtons == 4)
                {
                    this.TabButtonStyle(AddAccountResource.BusinessAccounts);
                }
            }
            else
            {
                this.TabButtonStyle(AddAccountResource.ConnectedLoanAccounts);
                this.TabButtonStyle(AddAccountResource.OfflineLoanAccounts);
            }

            // trigger the account type tab click event
            if (this.tabGrid.Children.Count > 1)
            {
                // When earlier search results are flagged for reuse, it reopens the tab index
                // saved in session for the current flow; otherwise it opens the requested type,
                // using its ordinal as the child index.
                if (Utility.GetLastSearchResults())
                {
                    int stackIndex = 0; 
                    if (AddAccountHelper.SessionInfo.IsLoanAccountFlow)
                    {
                        stackIndex = AddAccountHelper.SessionInfo.LoanAccountFlowTabIndex;
                    }
                    else
                    { 
                        stackIndex = AddAccountHelper.SessionInfo.TabIndex;
                    }

                    ((Button)this.tabGrid.Children[stackIndex]).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                else
                {
                    ((Button)this.tabGrid.Children[(int)accountType]).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
        }
        
        /// <summary>
        /// Gives the text for a tab: the "Click" variant when it is selected and the plain one
        /// otherwise, varied by loan flow and starter edition. Any type not in the switch yields an
        /// empty string.
        /// </summary>
        private string ButtonContent(AccountType accountType, bool isClicked)
        {
            string content = string.Empty;
            switch (accountType)
            {
                case AccountType.Connected:
                    if (!this.isLoanAccountFlow)
                    {
                        content = isClicked ? AddAccountResource.ConnectedAccountsClick : AddAccountResource.ConnectedAccounts;
                    }
                    else
                    {
                        content = isClicked ? AddAccountResource.ConnectedLoanAccountsClick : AddAccountResource.ConnectedLoanAccounts;
                    }

                    break;
                case AccountType.Offline:
                    if (!this.isLoanAccountFlow)
                    {
                        // In the normal flow, the starter edition takes priority over the standard
                        // offline label.
                        content = this.isStarterSku ? (isClicked ? AddAccountResource.OfflineStarterAccountsClick : AddAccountResource.OfflineStarterAccounts) : (isClicked ? AddAccountResource.OfflineAccountsClick : AddAccountResource.OfflineAccounts);
                    }
                    else
                    {
                        content = isClicked ? AddAccountResource.OfflineLoanAccountsClick : AddAccountResource.OfflineLoanAccounts;
                    }

                    break;
                case AccountType.Other:
                    content = isClicked ? AddAccountResource.OtherAssetsAndLiabilitiesClick : AddAccountResource.OtherAssetsAndLiabilities;
                    break;
                case AccountType.Business:
                    content = isClicked ? AddAccountResource.BusinessAccountsClick : AddAccountResource.BusinessAccounts;
                    break;
            }

            return content;
        }

        /// <summary>
        /// Restyles every tab after a selection: the tab whose index equals the type's ordinal gets
        /// the dark foreground, the ButtonClick style and its clicked text. The others go back to
        /// blue, ButtonNonHover and plain text, and their type is taken by casting their index to
        /// AccountType.
        /// </summary>
        private void TabClickChange(AccountType accountType)
        {
            for (int i = 0, n = this.tabGrid.Children.Count; i < n; i++)
            {
                BrushConverter bc = new BrushConverter();
                if ((int)accountType == i)
                {
                    Button btn = (Button)this.tabGrid.Children[i];
                    btn.Foreground = (Brush)bc.ConvertFrom("#2B2B2B");
                    btn.Style = (Style)this.FindResource("ButtonClick");
                    // Assigning string content here also removes any hover StackPanel that was
                    // left on the button.
                    btn.Content = this.ButtonContent(accountType, true);
                }
                else
                {
                    Button btn = (Button)this.tabGrid.Children[i];
                    btn.Foreground = (Brush)bc.ConvertFrom("#1872BE");
                    btn.Style = (Style)this.FindResource("ButtonNonHover");
                    btn.Content = this.ButtonContent((AccountType)i, false);
                }
            }
        }
        #endregion

        #region(Utility_Methods)

        /// <summary>
        /// Rebuilds the tooltip content on each opening from the currently selected type, so it
        /// always describes the tab that is open. Each case fixes the panel height to fit its text;
        /// a full connected tooltip is 338 high, for example.
        /// </summary>
        private void ToolTipOpens(object sender, RoutedEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            StackPanel toolTipHeader = new StackPanel() { Width = 289, Background = (Brush)bc.ConvertFrom("#FBFBFB") };
            TextBlock toolTipTextHeader = new TextBlock()
            {
                Foreground = (Brush)bc.ConvertFrom("#2B2B2B"),
                FontSize = 16,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(20, 13, 16, 20),
                FontFamily = new FontFamily("Segoe UI Regular")
            };

            TextBlock toolTipTextBlock = new TextBlock()
            {
                Foreground = (Brush)bc.ConvertFrom("#2B2B2B"),
                FontSize = 12,
                Margin = new Thickness(20, 0, 16, 20),
                FontFamily = new FontFamily("Segoe UI Regular"),
                TextWrapping = TextWrapping.Wrap
            };
         
            if (this.accountTypeSelected == AccountType.Connected)
            {
                toolTipTextHeader.Text = AddAccountResource.ToolTipHeaderConnectedAccount;
                if (!this.isLoanAccountFlow)
                {
                    toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockConnectedAccountMsg1 + "\n\n");
                    toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockConnectedAccountMsg2 + "\n\n");
                    toolTipTextBlock.Inlines.Add(new Run(AddAccountResource.ToolTipBlockConnectedAccountMsg3 + "\n")
                    {
                        FontFamily = new FontFamily("Segoe UI Semibold")
                    });
                    if(Utility.IsCanada)
                    {
                        toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockConnectedAccountMsg4CA + "\n\n");
                    }
                    else
                    {
                        toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockConnectedAccountMsg4 + "\n\n");
                    }

                    // Only non-starter editions show the extra connected-account paragraphs, which
                    // is why this branch gets 338 and the starter one only 233.
                    if (!this.isStarterSku && !this.isCAStarterSku)
                    {
                        toolTipHeader.Height = 338;
                        toolTipTextBlock.Inlines.Add(new Run(AddAccountResource.ToolTipBlockConnectedAccountMsg5 + "\n")
                        {
                            FontFamily = new FontFamily("Segoe UI Semibold")
                        });
                        if (Utility.IsCanada)
                        {
                            toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockConnectedAccountMsg6CA + "\n\n");
                        }
                        else
                        {
                            toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockConnectedAccountMsg6 + "\n\n");
                        }

                        toolTipTextBlock.Inlines.Add(new Run(AddAccountResource.ToolTipBlockConnectedAccountMsg7 + "\n")
                        {
                            FontFamily = new FontFamily("Segoe UI Semibold")
                        });
                        toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockConnectedAccountMsg8);
                    }
                    else
                    {
                        toolTipHeader.Height = 233;
                    }
                }
                else
                {
                    toolTipHeader.Height = 179;
                    toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockConnectedLoanAccountMsg1 + "\n\n");
                    toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockConnectedLoanAccountMsg2);
                }
            }
            else if (this.accountTypeSelected == AccountType.Offline)
            {
                toolTipTextHeader.Text = AddAccountResource.ToolTipHeaderOfflineAccount;
                toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockOfflineAccountMsg1 + "\n\n");
                toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockOfflineAccountMsg2 + "\n\n");
                toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockOfflineAccountMsg3);
                // The offline text has three base paragraphs; starter and loan variants append a
                // fourth after a blank line and need a taller panel (283 or 270 against 209).
                if (!isLoanAccountFlow)
                {
                    if (this.isStarterSku)
                    {
                        toolTipHeader.Height = 283;
                        toolTipTextBlock.Inlines.Add("\n\n");
                        toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockOfflineStarterAccountMsg4);
                    }
                    else
                    {
                        toolTipHeader.Height = 209;
                    }
                }
                else
                {
                    toolTipHeader.Height = 270;
                    toolTipTextBlock.Inlines.Add("\n\n");
                    toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockOfflineLoanAccountMsg4);
                }
            }
            else if (this.accountTypeSelected == AccountType.Other)
            {
                toolTipHeader.Height = 263;
                toolTipTextHeader.Text = AddAccountResource.ToolTipHeaderOtherAssetsAndLiabilities;
                toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockOtherAssetsAndLiabilitiesMsg1 + "\n");
                toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockOtherAssetsAndLiabilitiesMsg2 + "\n\n");
                toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBlockOtherAssetsAndLiabilitiesMsg3);
            }
            else if (this.accountTypeSelected == AccountType.Business)
            {
                toolTipHeader.Height = 311;
                toolTipTextHeader.Text = AddAccountResource.ToolTipHeaderBusiness;
                toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBusinessMsg1 + "\n\n");
                toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBusinessMsg2 + "\n\n");
                toolTipTextBlock.Inlines.Add(AddAccountResource.ToolTipBusinessMsg3 + "\n\n");
            }

            toolTipHeader.Children.Add(toolTipTextHeader);
            toolTipHeader.Children.Add(toolTipTextBlock);
            
            // The placement callback is set each time along with the content, so the tooltip is
            // positioned by PlacePopupPositionCustom.
            this.AddAccountToolTip.Content = toolTipHeader;
            this.AddAccountToolTip.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(this.PlacePopupPositionCustom);
        }

        /// <summary>
        /// Pushes the page heading and two sub-headings to the view model, which is the window's
        /// DataContext; pass an empty string for a sub-heading a page does not use.
        /// </summary>
        private void SetLabelAndSubLabel(string label, string subLabel, string subLabel1)
        {
            this.addAccountVm.LabelAccountTypes = label;
            this.addAccountVm.SubLabelAccountTypes = subLabel;
            this.addAccountVm.SubLabelAccountTypes1 = subLabel1;
        }

        /// <summary>
        /// Returns the cached page for a type and creates it on first use; it also updates the view
        /// model headings and puts focus on the page's first panel. A type not in the switch
        /// returns a bare object, which the content host would show as is.
        /// </summary>
        private object GetAccount(AccountType type)
        {
            object model = new object();

            switch (type)
            {
                case AccountType.Connected:
                    if(this.connectedAccount == null)
                    { 
                        this.connectedAccount = new ConnectedAccount(this, this.isLoanAccountFlow);
                    }
                    if (!this.isLoanAccountFlow)
                    {
                        string subtitleCntent = AddAccountResource.ConnectedAccountSubLabel;
                        if(Utility.IsCanada)
                        {
                            // For Canada the sub-heading depends on the CA starter edition; the
                            // plain starter edition then overrides whatever was picked here.
                            subtitleCntent = Utility.IsCAStarterSku ? AddAccountResource.ConnectedAccountSubLabelCAStarter : AddAccountResource.ConnectedAccountSubLabelCA;
                        }
                        SetLabelAndSubLabel(AddAccountResource.ConnectedAccountLabel, this.isStarterSku ? AddAccountResource.ConnectedStarterAccountSubLabel : subtitleCntent, string.Empty);
                    }
                    else
                    {
                        SetLabelAndSubLabel(AddAccountResource.ConnectedAccountLabel, AddAccountResource.ConnectedLoanAccountSubLabel, string.Empty);
                    }

                    // The search box is cleared and focused only when earlier results are not
                    // being restored, so restored results keep their search text.
                    if(!Utility.GetLastSearchResults())
                    {
                        this.connectedAccount.SearchTextBox.Clear();
                        this.connectedAccount.SearchTextBox.Focus();
                    }

                    model = this.connectedAccount;
                    break;
                case AccountType.Offline:
                    // Offline pages are checked in priority order: starter, then CA starter, then
                    // loan flow, then the standard offline page.
                    if (this.isStarterSku)
                    {
                        if (this.offlineAccountStarter == null)
                        {
                            this.offlineAccountStarter = new OfflineAccountStarter(this);
                        }
                        this.SetLabelAndSubLabel(AddAccountResource.OfflineStarterAccountLabel, AddAccountResource.OfflineStarterAccountSubLabel, string.Empty);
                        this.offlineAccountStarter.StackPanelStarterBanking.Focus();
                        model = this.offlineAccountStarter;
                    }
                    else if (this.isCAStarterSku)
                    {
                        if (this.offlineAccountStarterCA == null)
                        {
                            this.offlineAccountStarterCA = new OfflineAccountStarterCA(this);
                        }
                        this.SetLabelAndSubLabel(AddAccountResource.OfflineStarterAccountLabelCA, AddAccountResource.OfflineStarterAccountSubLabelCA, string.Empty);
                        this.offlineAccountStarterCA.StackPanelStarterBanking.Focus();
                        model = this.offlineAccountStarterCA;
                    }
                    else if (this.isLoanAccountFlow)
                    {
                        if (this.offlineLoanAccount == null)
                        {
                            this.offlineLoanAccount = new OfflineLoanAccount(this);
                        }
                        this.SetLabelAndSubLabel(AddAccountResource.OfflineAccountLabel, AddAccountResource.OfflineLoanAccountSubLabel, string.Empty);
                        this.offlineLoanAccount.StackPanelLoanAccount.Focus();
                        model = this.offlineLoanAccount;
                    }
                    else
                    {
                        if (this.offlineAccount == null)
                        {
                            this.offlineAccount = new OfflineAccount(this);
                        }
                        this.SetLabelAndSubLabel(AddAccountResource.OfflineAccountLabel, AddAccountResource.OfflineAccountSubLabel, string.Empty);
                        this.offlineAccount.StackPanelBanking.Focus();
                        model = this.offlineAccount;
                    }

                    break;
                case AccountType.Other:
                    if (this.otherAssetsAndLiabilities == null)
                    {
                        this.otherAssetsAndLiabilities = new OtherAssetsAndLiabilities(this);
                    }
                    this.SetLabelAndSubLabel(AddAccountResource.OtherAssetsAndLiabilitiesLabel, AddAccountResource.OtherAssetsAndLiabilitiesSubLabel, AddAccountResource.OtherAssetsAndLiabilitiesSubLabel1);
                    this.otherAssetsAndLiabilities.StackPanelCash.Focus();
                    model = this.otherAssetsAndLiabilities;
                    break;
                case AccountType.Business:
                    if (this.businessARAndAP == null)
                    {
                        this.businessARAndAP = new BusinessARAndAP(this);
                    }
                    this.SetLabelAndSubLabel(AddAccountResource.BusinessAccountLabel, AddAccountResource.BusinessAccountSubLabel, AddAccountResource.BusinessAccountSubLabel1);
                    this.businessARAndAP.StackPanelAR.Focus();
                    model = this.businessARAndAP;
                    break;
            }

            return model;
        }

        /// <summary>
        /// Raises a synthetic MouseLeave on the tab at the given index, so OnMouseLeave removes its
        /// hover layout before the tab is restyled. The Count check protects against an empty grid
        /// only.
        /// </summary>
        private void SetMouseLeaveEvent(int nType)
        {
            if (this.tabGrid.Children.Count > 0)
            {
                Button btn = (Button)this.tabGrid.Children[nType];
                MouseEventArgs mousevent = new MouseEventArgs(Mouse.PrimaryDevice, nType) { RoutedEvent = Control.MouseLeaveEvent };
                btn.RaiseEvent(mousevent);
            }
        }

        /// <summary>
        /// Stores the selection first, because the hover, leave and tooltip handlers read this
        /// field, then restyles the tabs and swaps in the page.
        /// </summary>
        private void SetAccountPagesContent(AccountType type)
        {
            this.accountTypeSelected = type;
            this.TabClickChange(this.accountTypeSelected);
            this.accountPages.Content = this.GetAccount(this.accountTypeSelected);
        }

        /// <summary>
        /// Maps a tab's text to a type by matching the plain labels, Connected first, then opens
        /// that page. It returns true only when nothing matched, telling the caller to retry with
        /// other text.
        /// </summary>
        private bool SetAccountTypeClickType(string strAccountType, bool setMouseEvent)
        {
            bool isButtonClicked = false;
            int nTabType = 0;
            if (strAccountType.Contains(AddAccountResource.ConnectedAccounts) || strAccountType.Contains(AddAccountResource.ConnectedLoanAccounts))
            {
                nTabType = 0;
                // When retrying from a hover panel, setMouseEvent clears that tab's hover layout
                // before it is restyled as clicked.
                if (setMouseEvent)
                {
                    this.SetMouseLeaveEvent(0);
                }

                this.SetAccountPagesContent(AccountType.Connected);
            }
            else if (strAccountType.Contains(AddAccountResource.OfflineAccounts) || strAccountType.Contains(AddAccountResource.OfflineLoanAccounts))
            {
                nTabType = 1;
                if (setMouseEvent)
                {
                    this.SetMouseLeaveEvent(1);
                }

                this.SetAccountPagesContent(AccountType.Offline);
            }
            else if (strAccountType.Contains(AddAccountResource.OtherAssetsAndLiabilities))
            {
                nTabType = 2;
                if (setMouseEvent)
                {
                    this.SetMouseLeaveEvent(2);
                }

                this.SetAccountPagesContent(AccountType.Other);
            }
            else if (strAccountType.Contains(AddAccountResource.BusinessAccounts))
            {
                nTabType = 3;
                if (setMouseEvent)
                {
                    this.SetMouseLeaveEvent(3);
                }

                this.SetAccountPagesContent(AccountType.Business);
            }
            else
            {
                isButtonClicked = true;
            }

            // Moving to any tab other than the first stops earlier search results from being
            // restored. For example, clicking Other gives index 2, which clears the flag.
            if (nTabType > 0)
            {
                Utility.SetLastSearchResults(false);
            }

            // The index is saved separately per flow, and an unmatched text still writes 0 here.
            if (AddAccountHelper.SessionInfo.IsLoanAccountFlow)
            {
                AddAccountHelper.SessionInfo.LoanAccountFlowTabIndex = nTabType;
            }
            else
            {
                AddAccountHelper.SessionInfo.TabIndex = nTabType;
            }

            return isButtonClicked;
        }
        #endregion

        #region(Window_Events)

        /// <summary>
        /// A button with string content is matched on the first pass. A hovered tab holds a
        /// StackPanel, whose ToString has no label, so the header TextBlock's text is used for a
        /// second pass that also clears the hover layout.
        /// </summary>
        private void AccountTypeClick(object sender, RoutedEventArgs e)
        {
            string content = sender.ToString();
            Button btn = (Button)sender;
            if (this.SetAccountTypeClickType(content, false))
            {      
                StackPanel sp = btn.Content as StackPanel;
                if (sp != null && sp.Children.Count > 0)
                {
                    content = ((TextBlock)sp.Children[0]).Text;
                }

                this.SetAccountTypeClickType(content, true);
            }
        }

        /// <summary>
        /// Closing with Esc records the close but keeps session info; Window_Closing skips its own
        /// cleanup because Close is on the call stack.
        /// </summary>
        private void OnCloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Utility.TrackCloseEvent("Esc");
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel clears session info itself before closing, since Window_Closing will skip
            // that step for a Close() call.
            AddAccountHelper.ClearSessionInfo();
            Utility.TrackCloseEvent("cancelButton");
            this.Close();
        }

        /// <summary>
        /// Resets the connected page's search to an empty, focused box: clears stored results and
        /// the chosen institution, hides the popup and the Next button. It does nothing until that
        /// page exists.
        /// </summary>
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            if(this.connectedAccount != null)
            { 
                AddAccountHelper.SearchResults.Clear();
                AddAccountHelper.SessionInfo.SelectedInstitution = null;
                this.connectedAccount.SearchResultDisplay.IsOpen = false;
                this.connectedAccount.SearchTextBox.Text = string.Empty;
                this.connectedAccount.SearchTextBox.Focus();
                this.addAccountVm.ShowNextButton = false;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        { 
            // Looks for Window.Close on the current call stack. When it is absent, the window is
            // closing some other way, such as the title bar, so session info is cleared and the
            // close is tracked here.
            if(new StackTrace().GetFrames().FirstOrDefault(x => x.GetMethod() == typeof(Window).GetMethod("Close")) == null)
            {
                AddAccountHelper.ClearSessionInfo();
                EvmeFen.AddAccount.Utility.Utility.TrackCloseEvent("closeWindow");
            }
        }
        #endregion

        /// <summary>
        /// To set Popup position where you wanted to show
        /// </summary>
        /// <param name="popupSize">Size of popup.</param>
        /// <param name="targetSize">The targetsize of the target.</param>
        /// <param name="offset">The offset .</param>
        /// <returns>CustomPopupPlacement object with position where to show popup.</returns>
        private CustomPopupPlacement[] PlacePopupPositionCustom(Size popupSize, Size targetSize, Point offset)
        {
            // WPF tries placements in array order: first 153 left of and 25 below the target, with
            // the horizontal primary axis; if that does not fit, it falls back to the target's
            // origin with the vertical axis.
            CustomPopupPlacement toolTipPlacement = new CustomPopupPlacement(new Point(-153, 25), PopupPrimaryAxis.Horizontal);
            CustomPopupPlacement defaultPlacement = new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Vertical);
            return new[] { toolTipPlacement, defaultPlacement };
        }
    }
}

/*
 * Base view model for a banner that shows one message at a time from a message collection.
 * SetMessage is the entry point. It selects the message at an index, and SetBannerTheme maps the
 * message's theme name to a background brush and icon. SetArrowIcon sets the counter and the
 * previous/next button state, and SetBannerText splits the text around one anchor tag into leading
 * text, link text, URL and trailing text. RefreshProperties runs last, so bindings see the values
 * written directly to the auto-properties, which raise no notifications of their own.
 */
using EvmeFen.Mcp;
using EvmeFen.Mcp.Model;
using Garmevo.Interface.App;
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace EvmeFen.MCPBanner.ViewModel
{
    public class MCPBannerViewModel : ViewModelBase
    {
        /// <summary>
        /// Messages the banner cycles through; subclasses fill it, and SetMessage and SetArrowIcon
        /// index into and count its MessagesCollection.
        /// </summary>
        protected Messages BannerMessages { get; set; }
        /// <summary>
        /// Message last selected by SetMessage; an empty or null collection leaves it as it was.
        /// </summary>
        protected Message CurrentMcpMessage { get; set; }
        public Brush BannerTheme { get; set; }

        public bool IsMultipleMessages { get; set; }

        public BitmapSource PrevMessageIcon { get; set; }

        public BitmapSource NextMessageIcon { get; set; }

        public Boolean IsNextButtonEnabled { get; set; }

        public Boolean IsPrevButtonEnabled { get; set; }

        /// <summary>
        /// True when the message can be dismissed or its rule group allows opt-out, so the view can
        /// offer a close action in either case.
        /// </summary>
        public bool bCanUserDismiss { get; set; }

        public bool bCanUserDismissThis { get; set; } // can user dismiss only this message

        public bool bCanUserOptOut { get; set; } // can user opt out of the rule

        /// <summary>
        /// Text such as "2 of 3", written only when more than one message is shown.
        /// </summary>
        public string CurrentMessageNumber { get; set; }

        /// <summary>
        /// Text before the anchor; a space is appended when it is not blank, so it does not run
        /// into the link text.
        /// </summary>
        public string DisplayMessagePartOne { get; set; }

        public string DisplayMessagePartTwo { get; set; }

        /// <summary>
        /// Visible link text taken from inside the anchor.
        /// </summary>
        public string MessageHyperLinkOne { get; set; }

        public string MessageHyperLinkUrl { get; set; }

        public string PreferencesText { get; set; }

        public BitmapSource ThemeIcon { get; set; }
        /// <summary>
        /// The auto-properties above do not notify on set, so this must run after they change;
        /// SetMessage calls it as its last step.
        /// </summary>
        protected void RefreshProperties()
        {
            RaisePropertyChanged(() => BannerTheme);
            RaisePropertyChanged(() => bCanUserDismiss);
            RaisePropertyChanged(() => bCanUserDismissThis);
            RaisePropertyChanged(() => bCanUserOptOut);
            RaisePropertyChanged(() => IsMultipleMessages);
            RaisePropertyChanged(() => PrevMessageIcon);
            RaisePropertyChanged(() => NextMessageIcon);
            RaisePropertyChanged(() => IsNextButtonEnabled);
            RaisePropertyChanged(() => IsPrevButtonEnabled);

            RaisePropertyChanged(() => PreferencesText);
            RaisePropertyChanged(() => CurrentMessageNumber);
            RaisePropertyChanged(() => DisplayMessagePartOne);
            RaisePropertyChanged(() => DisplayMessagePartTwo);
            RaisePropertyChanged(() => MessageHyperLinkOne);
            RaisePropertyChanged(() => ThemeIcon);
        }
        /// <summary>
        /// Matches the theme name exactly and case-sensitively; unknown or null names fall to the
        /// neutral look, e.g. "warning" in lower case gives the neutral grey and icon.
        /// </summary>
        protected void SetBannerTheme(string theme)
        {
            string color = "#E2E6EB";
            string imagepath = "../Resources/icon_MCP_banner_Neutral.png";
            switch (theme)
            {
                case "NEUTRAL":
                    color = "#E2E6EB";
                    imagepath = "../Resources/icon_MCP_banner_Neutral.png";
                    break;
                case "WARNING":
                    color = "#F3D6B8";
                    imagepath = "../Resources/icon_MCP_banner_Warning.png";
                    break;
                case "ERROR":
                    color = "#FFE8E7";
                    imagepath = "../Resources/icon_MCP_banner_Error.png";
                    break;
                case "POSITIVE":
                    color = "#DEECBC";
                    imagepath = "../Resources/icon_MCP_banner_Positive.png";
                    break;
                default:
                    color = "#E2E6EB";
                    imagepath = "../Resources/icon_MCP_banner_Neutral.png";
                    break;
            }
            // ColorConverter parses the "#RRGGBB" strings into opaque colours.
            this.BannerTheme = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            this.ThemeIcon = new BitmapImage(new Uri(imagepath, UriKind.Relative));
        }

        /// <summary>
        /// Shows the message at index. The collection is indexed directly, so the caller keeps the
        /// index in range; an empty collection leaves every property unchanged.
        /// </summary>
        protected void SetMessage(int index)
        {
            if (BannerMessages != null && BannerMessages.MessagesCollection.Count() > 0)
            {
                CurrentMcpMessage = BannerMessages.MessagesCollection[index];
                if (CurrentMcpMessage != null)
                {
                    SetBannerTheme(CurrentMcpMessage.Theme);
                    SetArrowIcon(index);
                    SetBannerText(CurrentMcpMessage.MessageText);
                    // The combined flag covers either option, while the two flags below let the
                    // view offer dismissing this message and opting out of the rule separately.
                    bCanUserDismiss = (CurrentMcpMessage.CanUserDismiss == true) || (CurrentMcpMessage.RuleGroup.CanUserOptOut == true);
                    bCanUserDismissThis = CurrentMcpMessage.CanUserDismiss;
                    bCanUserOptOut = CurrentMcpMessage.RuleGroup.CanUserOptOut;
                    // PreferencesText is written only when opt-out is allowed, so otherwise it
                    // keeps an earlier message's text. For a group named "Banking" it becomes
                    // "Banking Message Preferences".
                    if (bCanUserOptOut == true)
                    {
                        PreferencesText = CurrentMcpMessage.RuleGroup.DisplayName + " Message Preferences";
                    }
                    RefreshProperties();
                }
            }
        }

        /// <summary>
        /// Sets navigation state for a zero-based index. With a single message only
        /// IsMultipleMessages is set, to false, and the method returns before touching the counter
        /// or arrows.
        /// </summary>
        protected void SetArrowIcon(int ncurrentIndex)
        {
            if (ncurrentIndex == 0 && ncurrentIndex + 1 == BannerMessages.MessagesCollection.Count())
            {
                IsMultipleMessages = false;
                return;
            }
            IsMultipleMessages = true;
            // Shown one-based: index 1 of 3 messages gives "2 of 3".
            CurrentMessageNumber = (ncurrentIndex + 1).ToString() + " of " + BannerMessages.MessagesCollection.Count();

            // The first message gets a disabled previous arrow; any later in-range index enables
            // it.
            if (ncurrentIndex == 0)
            {
                PrevMessageIcon = new BitmapImage(new Uri("../Resources/icon_MCP_banner_prev_disabled.png", UriKind.Relative));
                IsPrevButtonEnabled = false;
            }
            else if (ncurrentIndex < BannerMessages.MessagesCollection.Count())
            {
                PrevMessageIcon = new BitmapImage(new Uri("../Resources/icon_MCP_banner_prev.png", UriKind.Relative));
                IsPrevButtonEnabled = true;
            }

            // The last message gets a disabled next arrow, e.g. index 2 of 3; earlier indexes
            // enable it.
            if (ncurrentIndex + 1 == BannerMessages.MessagesCollection.Count())
            {
                NextMessageIcon = new BitmapImage(new Uri("../Resources/icon_MCP_banner_next_disabled.png", UriKind.Relative));
                IsNextButtonEnabled = false;
            }
            else if (ncurrentIndex < BannerMessages.MessagesCollection.Count())
            {
                NextMessageIcon = new BitmapImage(new Uri("../Resources/icon_MCP_banner_next.png", UriKind.Relative));
                IsNextButtonEnabled = true;
            }
        }

        /// <summary>
        /// Splits text holding an anchor into parts. For Pay &lt;a href="target"&gt;now&lt;/a&gt;
        /// today, part one is "Pay " with one more space appended, link text "now", URL "target"
        /// and part two " today". Blank text leaves all four properties unchanged.
        /// </summary>
        protected void SetBannerText(string text)
        {
            if (!String.IsNullOrWhiteSpace(text))
            {
                // The first "<a" and the last "</a>" bound the anchor, so everything between them
                // is treated as a single link.
                int startIndex = text.IndexOf("<a");
                int endIndex = text.LastIndexOf("</a>");

                if (startIndex >= 0 && endIndex > startIndex)
                {
                    DisplayMessagePartOne = text.Substring(0, startIndex);
                    DisplayMessagePartTwo = text.Substring(endIndex + "</a>".Length);
                    if (!String.IsNullOrWhiteSpace(DisplayMessagePartOne))
                    {
                        DisplayMessagePartOne += " ";
                    }
                    if (!String.IsNullOrWhiteSpace(DisplayMessagePartTwo))
                    {
                        text.Replace("</a>", "");
                    }

                    // This branch runs only when "</a>" appears after "<a", so the length is not
                    // negative.
                    string textToRemove = text.Substring(startIndex, endIndex - startIndex);

                    if (!String.IsNullOrWhiteSpace(textToRemove))
                    {
                        // Link text is everything after the first ">" in the anchor. The closing
                        // tag is not included because textToRemove stops just before "</a>".
                        int greaterThan = textToRemove.IndexOf(">") + 1;
                        int lastIndex = textToRemove.LastIndexOf("<");
                        MessageHyperLinkOne = textToRemove.Substring(greaterThan);

                        // The greedy group runs to the last quote followed by ">" in the anchor,
                        // so the URL is the href value when the tag ends right after it. With no
                        // match, the URL is cleared.
                        string pattern = "href=\"(.*)\">";
                        var regex = new System.Text.RegularExpressions.Regex(pattern);
                        var after = regex.Match(textToRemove);
                        if (after.Success)
                        {
                            MessageHyperLinkUrl = after.Groups[1].Value;
                        }
                        else
                        {
                            MessageHyperLinkUrl = "";
                        }

                    }
                    else
                    {
                        MessageHyperLinkOne = "";
                        MessageHyperLinkUrl = "";
                    }
                }
                else
                {
                    // With no complete anchor, the whole text becomes part one and the link fields
                    // are cleared.
                    DisplayMessagePartOne = text;
                    DisplayMessagePartTwo = "";
                    MessageHyperLinkOne = "";
                    MessageHyperLinkUrl = "";
                }
            }
        }
    }
}

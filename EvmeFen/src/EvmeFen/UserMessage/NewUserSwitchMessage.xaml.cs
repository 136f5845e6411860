/*
 * Code-behind for a dialog that tells the user a new-subscriber preference was switched on or off
 * and lists what that means. The constructor picks FeaturesCommon resource strings along two axes:
 * userUpdated chooses between a short layout and a long layout, and newUserFlag chooses the On or
 * Off wording. The layout not in use has its elements collapsed. OnClose closes the window, and
 * Hyperlink_OnRequestNavigate hands a link's address to Process.Start.
 */
using System.Diagnostics;
using EvmeFen.Common.Resources;
using System.Windows;
using System.Windows.Navigation;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Interaction logic for NewUserSwitchMessage.xaml
    /// </summary>
    public partial class NewUserSwitchMessage
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public NewUserSwitchMessage(bool newUserFlag, bool userUpdated)
        {
            InitializeComponent();
            // In the updated case only the short message block is used, with a title and one
            // subtitle; for example, userUpdated true with newUserFlag false gives the TurnedOff
            // title and OffSubTitle1.
            if (userUpdated)
            {
                LongMessage.Visibility = Visibility.Collapsed;
                LongMessage.Height = 0;
                if (newUserFlag)
                {
                    MessageTitle.Text = FeaturesCommon.NewSubscriberPreferenceTurnedOnTitle;
                    MessageSubTitleShort.Text = FeaturesCommon.NewSubscriberPreferenceOnSubTitle1;
                }
                else
                {
                    MessageTitle.Text = FeaturesCommon.NewSubscriberPreferenceTurnedOffTitle;
                    MessageSubTitleShort.Text = FeaturesCommon.NewSubscriberPreferenceOffSubTitle1;
                }

                // The two extra paragraphs belong only to the long layout, so they are collapsed
                // here and explicitly made visible in the other branch.
                MessageText2.Visibility = Visibility.Collapsed;
                MessageText3.Visibility = Visibility.Collapsed;
                MessageText2.Height = 0;
                MessageText3.Height = 0;
            }
            else
            {
                // In the not-updated case the long layout is used instead, filling two bold and
                // two plain subtitle parts from SubTitle2 through SubTitle5.
                ShortMessage.Visibility = Visibility.Collapsed;
                ShortMessage.Height = 0;
                if (newUserFlag)
                {
                    MessageTitle.Text = FeaturesCommon.NewSubscriberPreferenceOnTitle;
                    MessageSubTitleBold1.Text = FeaturesCommon.NewSubscriberPreferenceOnSubTitle2;
                    MessageSubTitle1.Text = FeaturesCommon.NewSubscriberPreferenceOnSubTitle3;
                    MessageSubTitleBold2.Text = FeaturesCommon.NewSubscriberPreferenceOnSubTitle4;
                    MessageSubTitle2.Text = FeaturesCommon.NewSubscriberPreferenceOnSubTitle5;
                }
                else
                {
                    MessageTitle.Text = FeaturesCommon.NewSubscriberPreferenceOffTitle;
                    MessageSubTitleBold1.Text = FeaturesCommon.NewSubscriberPreferenceOffSubTitle2;
                    MessageSubTitle1.Text = FeaturesCommon.NewSubscriberPreferenceOffSubTitle3;
                    MessageSubTitleBold2.Text = FeaturesCommon.NewSubscriberPreferenceOffSubTitle4;
                    MessageSubTitle2.Text = FeaturesCommon.NewSubscriberPreferenceOffSubTitle5;
                }

                MessageText2.Visibility = Visibility.Visible;
                MessageText3.Visibility = Visibility.Visible;
            }

            // The list header and its seven items depend only on newUserFlag, so both layouts show
            // the same On or Off list.
            if (newUserFlag)
            {
                MessageListHeader.Text = FeaturesCommon.NewSubscriberPreferenceOnListHeader;
                List1.Text = FeaturesCommon.NewSubscriberPreferenceOnList1;
                List2.Text = FeaturesCommon.NewSubscriberPreferenceOnList2;
                List3.Text = FeaturesCommon.NewSubscriberPreferenceOnList3;
                List4.Text = FeaturesCommon.NewSubscriberPreferenceOnList4;
                List5.Text = FeaturesCommon.NewSubscriberPreferenceOnList5;
                List6.Text = FeaturesCommon.NewSubscriberPreferenceOnList6;
                List7.Text = FeaturesCommon.NewSubscriberPreferenceOnList7;
            }
            else
            {
                MessageListHeader.Text = FeaturesCommon.NewSubscriberPreferenceOffListHeader;
                List1.Text = FeaturesCommon.NewSubscriberPreferenceOffList1;
                List2.Text = FeaturesCommon.NewSubscriberPreferenceOffList2;
                List3.Text = FeaturesCommon.NewSubscriberPreferenceOffList3;
                List4.Text = FeaturesCommon.NewSubscriberPreferenceOffList4;
                List5.Text = FeaturesCommon.NewSubscriberPreferenceOffList5;
                List6.Text = FeaturesCommon.NewSubscriberPreferenceOffList6;
                List7.Text = FeaturesCommon.NewSubscriberPreferenceOffList7;
            }
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }
    }
}

using Garmevo.Interface.App;
using System.Windows;
using System.Collections.Generic;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.UserMessage
{
    public class CategoryUnlinkMsgVm : ViewModelBase
    {

        #region Member Variables

        List<string> m_CatList;

        #endregion

        #region C-TORS

        /// <summary>
        /// A null catList throws here. An empty string leaves CatList null, so the list shows
        /// nothing.
        /// </summary>
        public CategoryUnlinkMsgVm(string catList)
        {
            ContinueCommand = new DelegateCommand(OnContinueCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);

            if (catList.Length > 0)
            {
                // Split keeps empty entries and surrounding spaces; "a,,b" yields three items,
                // including one empty item.
                string[] temp = catList.Split(',');
                m_CatList = new List<string>();
                foreach (var e in temp)
                {
                    m_CatList.Add(e);
                }
                CatList = m_CatList;
            }

        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the Unlinkmessage stuff
        /// </summary>
        public Window CategoryUnlinkMsg { get; set; }

        
        /// <summary>
        /// Gets or Sets the user decision.
        /// </summary>
        public bool UserDecision { get; set; }

        /// <summary>
        /// Gets or Sets the ContinueCommand.
        /// </summary>
        public DelegateCommand ContinueCommand { get; set; }

        /// <summary>
        /// Gets or sets the CancelCommand.
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the CatList.
        /// </summary>
        public List<string> CatList { get; set; }

        #endregion

        /// <summary>
        /// called when Cancel Command is invoked.
        /// </summary>
        private void OnCancelCommand()
        {
            UserDecision = false;
            // The decision is set before Close, so it is in place when ShowDialog returns to the
            // helper.
            CategoryUnlinkMsg.Close();
        }

        /// <summary>
        /// called when Continue Command is invoked.
        /// </summary>
        private void OnContinueCommand()
        {
            UserDecision = true;
            // Closing the window returns control to the caller blocked in ShowDialog.
            CategoryUnlinkMsg.Close();

        }
    }
}

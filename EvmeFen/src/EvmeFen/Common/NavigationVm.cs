using System.Windows.Controls;
using System.Windows;


namespace EvmeFen.Common
{
    /// <summary>
    /// Holds the previous, current and next page for step-by-step navigation; each setter raises
    /// change notification so bound frames update.
    /// </summary>
    public class NavigationVm : PagesBaseVm
    {
        #region Variables

        /// <summary>
        /// These fields have no default; each is null until a page is assigned through its
        /// property.
        /// </summary>
        private Page previousPage;
        private Page nextPage;
        private Page currentPage;
        
        #endregion
       
        #region Properties


        /// <summary>
        /// Gets or sets the previous page
        /// </summary>
        public Page PreviousPage
        {
            get { return previousPage; }
            set
            {
                // The notification is raised on every set, even when the same page is assigned
                // again.
                previousPage = value;
                RaisePropertyChanged(() => PreviousPage);
            }
        }


        /// <summary>
        /// Gets or sets the current page
        /// </summary>
        public Page CurrentPage
        {
            get { return currentPage; }
            set
            {
                currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }
        
        /// <summary>
        /// Gets or set the next page
        /// </summary>
        public Page NextPage
        {
            get { return nextPage; }
            set
            {
                nextPage = value;
                RaisePropertyChanged(() => NextPage);
            }
        }

        #endregion



    }
}

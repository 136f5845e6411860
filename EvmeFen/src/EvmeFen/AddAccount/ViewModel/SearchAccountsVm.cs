using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using EvmeFen.AddAccount.Models;
using EvmeFen.Institutions;
using Garmevo.Interface.App;

namespace EvmeFen.AddAccount.ViewModel
{
    /// <summary>
    /// View model of the institution search pop-up: runs the search, keeps the found institutions in the
    /// session (so going back shows them again) and makes the picked one the session's institution.
    /// </summary>
    public class SearchAccountsVm : ViewModelBase
    {
        private readonly Window parentWindow;
        private readonly bool isLoanFlow;
        private int selectionIndex = -1;
        private bool showNoResults;

        public SearchAccountsVm(Window parentWindow, bool isLoanAccountFlow)
        {
            this.parentWindow = parentWindow;
            this.isLoanFlow = isLoanAccountFlow;
            this.Results = new ObservableCollection<Institution>();
        }

        public ObservableCollection<Institution> Results { get; }

        /// <summary>
        /// The highlighted row; -1 when none.
        /// </summary>
        public int SelectionIndex
        {
            get => this.selectionIndex;
            set
            {
                this.selectionIndex = value;
                this.RaisePropertyChanged(() => this.SelectionIndex);
            }
        }

        /// <summary>
        /// True when a search found nothing.
        /// </summary>
        public bool ShowNoResults
        {
            get => this.showNoResults;
            set
            {
                this.showNoResults = value;
                this.RaisePropertyChanged(() => this.ShowNoResults);
            }
        }

        public void DoPerformSearch(string searchText)
        {
            InstitutionModel model = AddAccountHelper.Instance.InstitutionModel;
            if (!Utility.Utility.IsCQATEnvironment)
            {
                model.LoadFromDirectory(searchText);
            }

            List<Institution> found = model.Search(searchText, this.isLoanFlow);
            AddAccountHelper.SearchResults.Clear();
            AddAccountHelper.SearchResults.AddRange(found);
            this.Rebuild(found);
        }

        public void DoPerformCleanup()
        {
            AddAccountHelper.SearchResults.Clear();
            AddAccountHelper.SessionInfo.SelectedInstitution = null;
            this.Results.Clear();
            this.SelectionIndex = -1;
            this.ShowNoResults = false;
        }

        /// <summary>
        /// Shows the session's last results again, with the institution picked then highlighted; from then on
        /// typing searches afresh.
        /// </summary>
        public void RebuildListFromLastSearchResults()
        {
            this.Rebuild(AddAccountHelper.SearchResults);
            this.SelectionIndex = this.Results.IndexOf(AddAccountHelper.SessionInfo.SelectedInstitution);
            Utility.Utility.SetLastSearchResults(false);
        }

        /// <summary>
        /// Makes the highlighted institution the session's choice, fetches its details and offers Next.
        /// </summary>
        public void OnItemSelected()
        {
            if (this.SelectionIndex < 0 || this.SelectionIndex >= this.Results.Count)
            {
                return;
            }

            Institution institution = this.Results[this.SelectionIndex];
            AddAccountHelper.SessionInfo.SelectedInstitution = institution;
            AddAccountHelper.SessionInfo.SelectedFIName = institution.Name;
            institution.StartGettingMoreInfo();

            if (this.parentWindow?.DataContext is AddAccountVm addAccountVm)
            {
                addAccountVm.ShowNextButton = true;
                addAccountVm.EnableNextButton = true;
            }
        }

        private void Rebuild(IEnumerable<Institution> institutions)
        {
            this.Results.Clear();
            foreach (var institution in institutions)
            {
                this.Results.Add(institution);
            }

            this.SelectionIndex = -1;
            this.ShowNoResults = this.Results.Count == 0;
        }
    }
}

/*
 * Keeps every parsed entry in SuperSetLogData and the filtered copy shown in the grid in LogData.
 * PropertyChanged is raised for LogData whenever that list is replaced. Parsing flags errors and
 * adds to the full list. ApplyFilter rebuilds LogData from it for a criteria and keyword; the
 * criteria setter, the search command and the window all call it. Emptying TextValue restores the
 * full list without changing the criteria.
 */
using EvmeFen.SyncLogViewer.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace EvmeFen.SyncLogViewer.ViewModel
{
    public class SyncLogParserViewModel: INotifyPropertyChanged
    {
        private string text;
        private int searchCriteriaSelection;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string TextValue
        {
            get { return text; }
            // Only a change to null or empty resets the grid; whitespace-only text is stored
            // without a reset. PropertyChanged fires even when the value is unchanged.
            set
            {
                if (text != value)
                {
                    // check for the flush condition
                    if (string.IsNullOrEmpty(value))
                    {
                        // reset everything
                        ResetGridWithSuperSet();

                    }
                    text = value;
                }

                OnPropertyChanged("TextValue");
            }
        }

        private SyncLogParser SyncLogParser { get; set; }

        public List<LogData> LogData { get; set; }

        /// <summary>
        /// LogData is always built as a separate list from this one, so filtering never changes it.
        /// </summary>
        public List<LogData> SuperSetLogData { get; set;}

        public int SearchCriteriaSelection
        {
            get { return searchCriteriaSelection; }
            // Every assignment reapplies the filter with the current TextValue, even when the
            // value is the same. For example, the reset to 0 in ParseLogFile rebuilds LogData
            // before the lists are cleared.
            set
            {
                searchCriteriaSelection = value;
                ApplyFilter((SearchCriteria)searchCriteriaSelection, TextValue);
                OnPropertyChanged("SearchCriteriaSelection");


            }
        }

        /// <summary>
        /// The lists and the parser must exist before the first ParseLogFile call. A null or empty
        /// file name leaves both lists empty.
        /// </summary>
        public SyncLogParserViewModel(string syncLogFile)
        {
            SuperSetLogData = null;
            searchCriteriaSelection = 0;

            LogData = new List<LogData>();
            SuperSetLogData = new List<LogData>();
            SyncLogParser = new SyncLogParser();

            if(!string.IsNullOrEmpty(syncLogFile))
            {
                ParseLogFile(syncLogFile);
            }
            SearchLogCommand = new Model.RelayCommand(OnStartSearch, CanSearch);
        }

        /// <summary>
        /// With removeOldLogs false the newly parsed entries are appended to SuperSetLogData,
        /// which then fills the grid.
        /// </summary>
        public void ParseLogFile(string logFileName, bool removeOldLogs = true)
        {
            if (removeOldLogs)
            {
                SearchCriteriaSelection = 0;
                LogData.Clear();
                SuperSetLogData.Clear();
            }
            // The parser returns null after a parse error, in which case nothing is added.
            var parsedLogData = SyncLogParser.ParseLogFile(logFileName);
            if (parsedLogData != null)
            {
                parsedLogData.ForEach(superSetLog =>
                {
                    superSetLog.CheckErrorStatus();
                });
                SuperSetLogData.AddRange(parsedLogData);
            }
            // Refilters with no criteria and no keyword, so after any parse the grid shows every
            // loaded entry. TextValue is left as it was.
            ApplyFilter();
        }

        /// <summary>
        /// Errors ignores the keyword. Any other criteria with a blank keyword shows every entry.
        /// Otherwise LogData keeps the entries whose Search returns true.
        /// </summary>
        public void ApplyFilter(SearchCriteria search = SearchCriteria.None, string searchKeyword = "")
        {
            if (search == SearchCriteria.Errors)
            {
                //errors need checking only on the response field..so overriding with respective default arg values
                LogData = new List<LogData>();
                foreach (var superSetLog in SuperSetLogData)
                {
                    if (superSetLog.Search(search, string.Empty))
                    {
                        LogData.Add(superSetLog);
                    }
                }
            }
            else if(string.IsNullOrWhiteSpace(searchKeyword))
            {
                LogData = new List<LogData>(SuperSetLogData);
            }
            else
            {
                LogData = new List<LogData>();
                foreach (var superSetLog in SuperSetLogData)
                {
                    if (superSetLog.Search(search, searchKeyword))
                    {
                        LogData.Add(superSetLog);
                    }
                }
            }           
            OnPropertyChanged("LogData");
        }

        public void ResetGridWithSuperSet()
        {
            // With no entries loaded, LogData is neither replaced nor announced.
            if(SuperSetLogData != null && SuperSetLogData.Count >0)
            {
                LogData = new List<LogData>(SuperSetLogData);
                OnPropertyChanged("LogData");
            }
        }

        //Buttons
        public ICommand SearchLogCommand { get; set; }

        /// <summary>
        /// Search needs non-empty text and at least one shown entry. Because it counts the filtered
        /// LogData, a search that matched nothing disables searching until LogData is refilled, for
        /// example by emptying TextValue.
        /// </summary>
        private bool CanSearch()
        {
            return !string.IsNullOrEmpty(TextValue) && LogData.Count > 0;
        }

        private void OnStartSearch()
        {
            // The selection index is cast straight to SearchCriteria, so the order of the
            // selectable criteria must match the enum's values.
            ApplyFilter((SearchCriteria)SearchCriteriaSelection, TextValue);
        }
    }
}

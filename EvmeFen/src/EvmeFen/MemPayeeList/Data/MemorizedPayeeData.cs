using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace EvmeFen.MemPayeeList.Data
{
    /// <summary>
    /// Payee list and column settings exchanged as JSON; the JsonIgnore members hold only the
    /// filter state of the list view.
    /// </summary>
    public class MemorizedPayeeData
    {
        private int autoDeleteFrequency;

        /// <summary>
        /// Gets or sets auto delete setting.
        /// </summary>
        [JsonProperty("deleteUnused")]
        public bool DeleteUnused { get; set; }

        /// <summary>
        /// Gets or sets frequency of auto delete.
        /// </summary>
        [JsonProperty("deleteFrequency")]
        public int DeleteFrequency { get; set; }

        /// <summary>
        /// Gets or sets number of unused Mem Payee.
        /// </summary>
        [JsonProperty("unusedMemPayees")]
        public int UnusedMemPayees { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the lock column.
        /// </summary>
        [JsonProperty("colLock")]
        public bool LockColumn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the type column.
        /// </summary>
        [JsonProperty("colType")]
        public bool TypeColumn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the category column.
        /// </summary>
        [JsonProperty("colCategory")]
        public bool CategoryColumn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the tag column.
        /// </summary>
        [JsonProperty("colTag")]
        public bool TagColumn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the memo column.
        /// </summary>
        [JsonProperty("colMemo")]
        public bool MemoColumn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the amount column.
        /// </summary>
        [JsonProperty("colAmount")]
        public bool AmountColumn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the last used column.
        /// </summary>
        [JsonProperty("colLastUsed")]
        public bool LastUsedColumn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the never auto cat column.
        /// </summary>
        [JsonProperty("colNeverAutoCat")]
        public bool NeverAutoCatColumn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is large font is true.
        /// </summary>
        [JsonProperty("isLargeFont")]
        public bool IsLargeFont { get; set; }

        /// <summary>
        /// Gets or sets the payee count text.
        /// </summary>
        [JsonIgnore]
        public string PayeeDetails { get; set; }

        /// <summary>
        /// Gets or sets Selection of value from Filters dropdown.
        /// </summary>
        [JsonIgnore]
        public int FiltersSelection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display locked and unlocked payees.
        /// </summary>
        [JsonIgnore]
        public bool Locked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display used and unused payees.
        /// </summary>
        [JsonIgnore]
        public bool Unused { get; set; }

        /// <summary>
        /// Gets or sets search string.
        /// </summary>
        [JsonIgnore]
        public string SearchString { get; set; }

        /// <summary>
        /// Gets or sets the number of months used for the last used cut off date.
        /// </summary>
        [JsonIgnore]
        public int AutoDeleteFrequency
        {
            get
            {
                return autoDeleteFrequency;
            }

            set
            {
                // Refilters only on a real change; setting the same month count does not rebuild
                // the visible list.
                if (autoDeleteFrequency != value)
                {
                    autoDeleteFrequency = value;
                    ApplyFilter();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show reset button.
        /// </summary>
        [JsonIgnore]
        public bool ShowResetButton { get; set; }

        /// <summary>
        /// Copies settings and payees from a freshly read instance, recomputing last used dates,
        /// unused flags and group ids.
        /// </summary>
        public void Copy(MemorizedPayeeData payeeData)
        {
            DeleteUnused = payeeData.DeleteUnused;
            DeleteFrequency = payeeData.DeleteFrequency;
            // Setting this runs ApplyFilter, which at this point still sees the previous payee
            // list; the list is refilled further down.
            AutoDeleteFrequency = DeleteFrequency;
            // Reset so the loop below counts only the payees just copied.
            UnusedMemPayees = 0;

            LockColumn = payeeData.LockColumn;
            TypeColumn = payeeData.TypeColumn;
            CategoryColumn = payeeData.CategoryColumn;
            TagColumn = payeeData.TagColumn;
            MemoColumn = payeeData.MemoColumn;
            AmountColumn = payeeData.AmountColumn;
            LastUsedColumn = payeeData.LastUsedColumn;
            NeverAutoCatColumn = payeeData.NeverAutoCatColumn;

            int groupId = 0;
            string currentDescription = string.Empty;

            OriginalMemorizedPayees.Clear();
            // With a DeleteFrequency of 6 on 15 March, payees last used before 15 September of the
            // previous year count as unused.
            DateTime lastUsedCutOff = DateTime.Today.AddMonths(-DeleteFrequency);
            for (int i = 0; i < payeeData.OriginalMemorizedPayees.Count; i++)
            {
                var memorizedPayee = payeeData.OriginalMemorizedPayees[i];

                DateTime lastUsedDate;
                if (DateTime.TryParse(memorizedPayee.LastUsed, out lastUsedDate))
                {
                    memorizedPayee.LastUsedDate = lastUsedDate;
                }
                else
                {
                    // A date that cannot be parsed counts as twelve months ago, so it is unused
                    // whenever the frequency is under twelve.
                    memorizedPayee.LastUsedDate = DateTime.Today.AddMonths(-12);
                }

                if (memorizedPayee.LastUsedDate < lastUsedCutOff)
                {
                    memorizedPayee.Unused = true;
                    UnusedMemPayees++;
                }

                // Group ids go up only when the description changes, so equal descriptions share a
                // group only when they sit next to each other in the source list.
                if (currentDescription != memorizedPayee.Description)
                {
                    groupId++;
                    currentDescription = memorizedPayee.Description;
                }

                memorizedPayee.GroupId = groupId;

                OriginalMemorizedPayees.Add(memorizedPayee);
            }
        }

        /// <summary>
        /// Clears all filters and shows every payee, counting unused payees against DeleteFrequency
        /// rather than AutoDeleteFrequency.
        /// </summary>
        public void InitializeDefaultList()
        {
            FiltersSelection = 0;
            Locked = false;
            Unused = false;
            UnusedMemPayees = 0;
            MemorizedPayees.Clear();
            DateTime lastUsedCutOff = DateTime.Today.AddMonths(-DeleteFrequency);
            foreach (MemorizedPayees originalMemPayee in OriginalMemorizedPayees)
            {
                DateTime lastUsed;
                // The same twelve month fallback as in Copy keeps both counts in step.
                originalMemPayee.LastUsedDate = DateTime.TryParse(originalMemPayee.LastUsed, out lastUsed) ? lastUsed : DateTime.Today.AddMonths(-12);
                if (originalMemPayee.LastUsedDate < lastUsedCutOff)
                {
                    originalMemPayee.Unused = true;
                    UnusedMemPayees++;
                }

                MemorizedPayees.Add(originalMemPayee);
            }

            PayeeDetails = $"{MemorizedPayees.Count} Payees";
        }

        /// <summary>
        /// Rebuilds MemorizedPayees from OriginalMemorizedPayees using search text, type filter,
        /// lock and unused flags.
        /// </summary>
        public void ApplyFilter()
        {
            MemorizedPayees.Clear();
            // Here the cutoff comes from AutoDeleteFrequency, the value the user is editing, not
            // the saved DeleteFrequency.
            DateTime lastUsedCutOff = DateTime.Today.AddMonths(-AutoDeleteFrequency);
            // Maps filter index to payee type code: 1 to "2", 2 to "3", and every other index to
            // "1".
            string selectionType = FiltersSelection == 1 ? "2" : (FiltersSelection == 2 ? "3" : "1");
            foreach (MemorizedPayees originalMemPayee in OriginalMemorizedPayees)
            {
                if (string.IsNullOrWhiteSpace(SearchString) || originalMemPayee.Description.IndexOf(SearchString, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    bool typeOk = false;
                    if (FiltersSelection == 0)
                    {
                        typeOk = true;
                    }
                    else if (originalMemPayee.Type == selectionType)
                    {
                        // Type "1" covers two filter entries, 3 and 4, which are told apart by the
                        // electronic payment flag.
                        if (!selectionType.Equals("1"))
                        {
                            typeOk = true;
                        }
                        else if ((FiltersSelection == 4 && originalMemPayee.ElectronicPayment) || (FiltersSelection == 3 && !originalMemPayee.ElectronicPayment))
                        {
                            typeOk = true;
                        }
                    }

                    if (typeOk)
                    {
                        // With Locked off, locked and unlocked payees both pass; with it on, only
                        // locked ones pass.
                        if (Locked)
                        {
                            if (originalMemPayee.Locked == Locked)
                            {
                                FilterUnused(originalMemPayee, lastUsedCutOff);
                            }
                        }
                        else
                        {
                            FilterUnused(originalMemPayee, lastUsedCutOff);
                        }
                    }
                }
            }

            // Singular text only for exactly one match; zero uses the plural.
            PayeeDetails = MemorizedPayees.Count == 1 ? $"{MemorizedPayees.Count} payee found" : $"{MemorizedPayees.Count} payees found";
            // Reset is shown whenever any filter other than the search text is active.
            ShowResetButton = FiltersSelection != 0 || Locked || Unused;
        }

        /// <summary>
        /// Adds the payee unless the unused filter is on and the payee was used on or after the
        /// cutoff.
        /// </summary>
        private void FilterUnused(MemorizedPayees originalMemPayee, DateTime lastUsedCutOff)
        {
            if (Unused)
            {
                // The lock check repeats the one done by the caller, so with Locked off both
                // locked and unlocked payees pass here.
                if ((!Locked || originalMemPayee.Locked) && originalMemPayee.LastUsedDate < lastUsedCutOff)
                {
                    MemorizedPayees.Add(originalMemPayee);
                }
            }
            else
            {
                MemorizedPayees.Add(originalMemPayee);
            }
        }

        [JsonProperty("memPayees")]
        public ObservableCollection<MemorizedPayees> OriginalMemorizedPayees { get; set; } = new ObservableCollection<MemorizedPayees>();

        [JsonIgnore]
        public ObservableCollection<MemorizedPayees> MemorizedPayees { get; set; } = new ObservableCollection<MemorizedPayees>();
    }
}

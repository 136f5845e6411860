using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quicken.Capabilities.Datasets
{
    /// <summary>
    /// A validator that checks for uniqueness of proposed dataset names across the 
    /// datasets available to the current login.
    /// </summary>
    public class DatasetNameValidator
    {
        /// <summary>
        /// Construct a validator given the id of the dataset being edited.
        /// </summary>
        /// <param name="datasetId">The id of the dataset being edited.</param>
        public DatasetNameValidator(ulong datasetId)
        {
            // Save parameters
            DatasetId = datasetId;

            // Get the current set of datasets
            var jsonArrayString = IoC.Resolve<IQWAppManager>(IQWAppManager_Field.name).GetDatasetsForManagement();
            // The list is read once here, so datasets added or removed after construction are not
            // seen by the checks below.
            AllDatasets = JsonConvert.DeserializeObject<List<DatasetModel>>(jsonArrayString);
        }

        /// <summary>
        /// Gets or sets the list of all possible datasets.
        /// </summary>
        private List<DatasetModel> AllDatasets { get; set; }

        /// <summary>
        /// The id of the main dataset.
        /// </summary>
        private ulong DatasetId { get; set; }

        /// <summary>
        /// Validates the proposed dataset name.
        /// </summary>
        /// <param name="proposedName">The proposed name to validate</param>
        /// <returns>An error string if not valid; otherwise string.empty</returns>
        public string ValidateDatasetName(string proposedName)
        {
            // Names that are null, blank or shorter than four characters fail before any
            // uniqueness check, so the loop never sees a null name.
            if (string.IsNullOrWhiteSpace(proposedName) || proposedName.Length < 4)
            {
                return Datasets.CloudAccountNameMinLengthErrorMessage;
            }

            // Validate uniqueness
            foreach (var dataset in AllDatasets)
            {
                // Deleted datasets and the dataset being edited are skipped, so keeping a
                // dataset's own name is allowed. The comparison is ordinal and case-sensitive, so
                // "Home" and "home" count as different names.
                if (!dataset.IsDeleted && dataset.DatasetId != DatasetId &&
                    proposedName.Equals(dataset.DatasetName))
                {
                    return string.Format(Datasets.CloudAccountNameInUse, proposedName);
                }
            }

            // An empty string means the name is valid; callers test for empty rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Returns the number of datasets, including this one, that have
        /// been set as a Windows dataset.
        /// </summary>
        /// <returns></returns>
        public int GetWindowsDataSetCount()
        {
            int retVal = 0;
            foreach (var dataset in AllDatasets)
            {
                // Deleted datasets are not counted, and the dataset being edited is counted like
                // any other.
                if (!dataset.IsDeleted && dataset.IsWindowsDataset)
                {
                    retVal++;
                }
            }

            return retVal;
        }
    }
}

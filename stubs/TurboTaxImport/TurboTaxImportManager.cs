// Stands in for the TurboTax import library (namespace TurboTaxImport), which reads a TurboTax
// return for the host's tax planner; the library itself can't be had here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TurboTaxImport
{
    /// <summary>
    /// Reads a return exported as text, one field a line: "fieldId|owner|year|value" (owner
    /// "Primary" or "Spouse"; the value is the rest of the line). The export list (the host's
    /// TTaxExp.dat) names the field ids to import, one a line. Initialize must succeed before the
    /// other calls.
    /// </summary>
    public class TurboTaxImportManager
    {
        public const int Success = 0;
        public const int TaxFileNotFound = 1;
        public const int ExportListNotFound = 2;
        public const int TaxFileUnreadable = 3;

        /// <summary>
        /// The field that holds a taxpayer's name.
        /// </summary>
        private const string TaxPayerNameFieldId = "151";

        private readonly string fileName;
        private readonly string exportListFileName;
        private List<TurboTaxImportedData> fields = new List<TurboTaxImportedData>();
        private HashSet<string> exportedFieldIds = new HashSet<string>();

        public TurboTaxImportManager(string fileName, string fileTTaxExpDat)
        {
            this.fileName = fileName;
            this.exportListFileName = fileTTaxExpDat;
        }

        /// <summary>
        /// Loads both files; the status is Success or the first thing that failed.
        /// </summary>
        public int Initialize()
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return TaxFileNotFound;
            }

            if (string.IsNullOrEmpty(exportListFileName) || !File.Exists(exportListFileName))
            {
                return ExportListNotFound;
            }

            var readFields = new List<TurboTaxImportedData>();
            foreach (string line in File.ReadAllLines(fileName).Where(l => l.Trim().Length > 0))
            {
                string[] parts = line.Split(new[] { '|' }, 4);
                Owner owner;
                int year;
                if (parts.Length != 4 || !Enum.TryParse(parts[1].Trim(), true, out owner) || !int.TryParse(parts[2].Trim(), out year))
                {
                    return TaxFileUnreadable;
                }

                readFields.Add(new TurboTaxImportedData { FieldID = parts[0].Trim(), Owner = owner, Year = year, Value = parts[3] });
            }

            fields = readFields;
            exportedFieldIds = new HashSet<string>(File.ReadAllLines(exportListFileName).Select(l => l.Trim()).Where(l => l.Length > 0));
            return Success;
        }

        /// <summary>
        /// The name fields of the return, the primary taxpayer's and the spouse's.
        /// </summary>
        public List<TurboTaxImportedData> GetTaxPayersName()
        {
            return fields.Where(f => f.FieldID == TaxPayerNameFieldId).ToList();
        }

        /// <summary>
        /// The fields of the return that the export list names, in the return's order.
        /// </summary>
        public List<TurboTaxImportedData> ImportData()
        {
            return fields.Where(f => exportedFieldIds.Contains(f.FieldID)).ToList();
        }
    }
}

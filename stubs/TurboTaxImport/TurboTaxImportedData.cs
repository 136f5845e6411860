// Stands in for the TurboTax import library (namespace TurboTaxImport), which reads a TurboTax
// return for the host's tax planner; the library itself can't be had here.
namespace TurboTaxImport
{
    /// <summary>
    /// Whose value a return field holds.
    /// </summary>
    public enum Owner
    {
        Primary,
        Spouse
    }

    /// <summary>
    /// One field of a return: the TurboTax field id (151 is the taxpayer's name), whose it is, the
    /// tax year and the value as text.
    /// </summary>
    public class TurboTaxImportedData
    {
        public string FieldID { get; set; }

        public Owner Owner { get; set; }

        public int Year { get; set; }

        public string Value { get; set; }
    }
}

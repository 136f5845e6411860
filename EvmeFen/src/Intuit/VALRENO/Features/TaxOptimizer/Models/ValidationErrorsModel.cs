namespace EvmeFen.TaxOptimizer.Models
{
    /// <summary>
    /// One account validation message; critical messages block committing, others are warnings.
    /// </summary>
    public class ValidationErrorsModel
    {
        public bool IsCritical { get; set; }

        public string ErrorMessage { get; set; }
    }
}

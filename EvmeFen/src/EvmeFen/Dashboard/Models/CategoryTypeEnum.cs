namespace EvmeFen.Dashboard.Models
{
    /// <summary>
    /// Category types (the host's categoryType codes) that never count as spending.
    /// </summary>
    public enum CategoryTypeEnum
    {
        IncomeCategory = 0,
        TransferCategory = 32,
        BillPresentmentCategory,
        SalesTaxCategory,
        TaxLinesCategory,
        ClassedPayrollCategory
    }
}

/*
 * Defines the option sets for a chart card: its age range, how values are broken down, and which
 * metric is shown.
 */
namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    public enum NwnAgeRange
    {
        Wide,
        Narrow,
        Auto
    }

    public enum NwnBreakdownMode
    {
        Entity,
        AssetClass,
        Security,
        CatSecurity
    }

    public enum NwnMetricMode
    {
        Breakdown,
        Change,
        Liquid
    }
}

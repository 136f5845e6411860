namespace EvmeFen.EntityManagement.ViewModels
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Formats a cents-valued balance for display using the application's current currency culture
    /// ("C" format). Shared by <see cref="Entity"/> and <see cref="EntityGroup"/> so both display
    /// the same way.
    /// </summary>
    internal static class BalanceFormatter
    {
        internal static string FormatCents(long cents)
        {
            double dollars = Math.Abs(cents) / 100.0;
            // The sign is added by hand in front of the absolute value. This keeps the culture's
            // negative pattern out, so -1234 gives "-" + "$12.34" under en-US instead of
            // "($12.34)".
            return (cents < 0 ? "-" : string.Empty) + dollars.ToString("C", CultureInfo.CurrentCulture);
        }
    }
}

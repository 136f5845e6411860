namespace EvmeFen.Reports.DataLogic
{
    /// <summary>
    /// Visual settings of a report handed to the VisualSettings pop-up: the values it shows and edits,
    /// where it opens, and what the owner reads back after it closes.
    /// </summary>
    public class ReportVisualSettingsData
    {
        /// <summary>
        /// Font size group of the report, the value of a PreferenceMVVM.Enums.FontSizeGroup.
        /// </summary>
        public int FontSizeGroup { get; set; }

        public int RowSpacing { get; set; }

        public bool AlternateRowColor { get; set; }

        public bool CollapseGraphSetting { get; set; }

        public bool HideCents { get; set; }

        /// <summary>
        /// When false, the next deactivation of the pop-up does not close it.
        /// </summary>
        public bool CanClose { get; set; }

        /// <summary>
        /// Set when the user asked for the report preferences from the pop-up.
        /// </summary>
        public bool ShowPreferences { get; set; }

        /// <summary>
        /// Screen position the pop-up is centred on horizontally.
        /// </summary>
        public double XPosition { get; set; }

        /// <summary>
        /// Screen position of the pop-up's top edge.
        /// </summary>
        public double YPostion { get; set; }

        public bool ShowAlternativeRowColor { get; set; }
    }
}

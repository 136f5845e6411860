/*
 * Tag, memo and payee filter tab for report customization. The constructor installs a new
 * TagsTabVm on the shared ReportCustomizationVm as its DataContext and sizes TagGroup from it.
 * Loading copies the stored texts into the boxes, and each text change writes back to
 * CustomData.CommonData.
 */
using System.Windows;
using System.Windows.Controls;
using EvmeFen.Reports.ViewModels;

namespace EvmeFen.Reports.Views
{
    public partial class TagsTab : UserControl
    {
        public ReportCustomizationVm ReportCustomizationVm
        {
            get;
            set;
        }

        public TagsTab(ReportCustomizationVm reportCustomizationVm)
        {
            InitializeComponent();

            this.ReportCustomizationVm = reportCustomizationVm;
            // Each construction replaces any TagsTabVm that the shared view model already held.
            this.ReportCustomizationVm.TabTagsVm = new TagsTabVm(reportCustomizationVm);
            this.DataContext = this.ReportCustomizationVm.TabTagsVm;
            this.TagGroup.Height = this.ReportCustomizationVm.DynamicTabContentHeight();
        }

        private void TagText_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ReportCustomizationVm.CustomData.CommonData.TagText = this.TagText.Text;
        }
        /// <summary>
        /// This reads from the sender, while the tag and payee handlers read their named boxes;
        /// both store the box's current text.
        /// </summary>
        private void MemoText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box != null)
            {
                this.ReportCustomizationVm.CustomData.CommonData.MemoText = box.Text;
            }
        }

        /// <summary>
        /// Setting Text here raises TextChanged whenever the value differs, which writes the same
        /// value straight back to CommonData.
        /// </summary>
        private void TagUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PayeeName.Text = this.ReportCustomizationVm.CustomData.CommonData.PayeeText;
            TagText.Text = this.ReportCustomizationVm.CustomData.CommonData.TagText;
            MemoText.Text = this.ReportCustomizationVm.CustomData.CommonData.MemoText;
        }

        private void PayeeName_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ReportCustomizationVm.CustomData.CommonData.PayeeText = this.PayeeName.Text;
        }
    }

}

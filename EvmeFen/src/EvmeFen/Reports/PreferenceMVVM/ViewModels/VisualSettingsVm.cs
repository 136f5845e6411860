using EvmeFen.Reports.DataLogic;
using EvmeFen.Reports.PreferenceMVVM.Enums;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Reports.PreferenceMVVM.ViewModels
{
    /// <summary>
    /// View model of the report VisualSettings pop-up; reads and writes the settings straight in
    /// the ReportVisualSettingsData the owner passed in.
    /// </summary>
    public class VisualSettingsVm : ViewModelBase
    {
        private readonly ReportVisualSettingsData data;

        public VisualSettingsVm(ReportVisualSettingsData reportVisualSettingsData)
        {
            data = reportVisualSettingsData;
            FontSizeGroupCommand = new DelegateCommand<FontSizeGroup>(group => data.FontSizeGroup = (int)group);
        }

        public DelegateCommand<FontSizeGroup> FontSizeGroupCommand { get; private set; }

        public bool AlternateRowColor
        {
            get { return data.AlternateRowColor; }
            set { data.AlternateRowColor = value; RaisePropertyChanged(); }
        }

        public bool CollapseGraphSetting
        {
            get { return data.CollapseGraphSetting; }
            set { data.CollapseGraphSetting = value; RaisePropertyChanged(); }
        }

        public bool ShowCents
        {
            get { return !data.HideCents; }
            set { data.HideCents = !value; RaisePropertyChanged(); }
        }
    }
}

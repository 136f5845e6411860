/*
 * View model for the rule popups that bind one. It picks text size and minimum width from the
 * large-font flag and announces both to bindings.
 */
using EvmeFen.MemPayeeRulesPopUp.Models;
using Garmevo.Interface.App;

namespace EvmeFen.MemPayeeRulesPopUp.ViewModels
{
    internal class MemPayeeRulesPopUpVM : ViewModelBase
    {
        MemPayeeRulesPopUpData memPayeeRulesPopUpData { get; set; }

        public int TextFontSize { get; set; }
        public int MinWindowWidth { get; set; }
        public int MinWindowHeight { get; set; }
        public MemPayeeRulesPopUpVM(MemPayeeRulesPopUpData _memPayeeRulesPopUpData)
        {
            memPayeeRulesPopUpData = _memPayeeRulesPopUpData;
            // Large font gives 15 and 245, normal font gives 11 and 200; MinWindowHeight is left
            // at 0.
            TextFontSize = memPayeeRulesPopUpData.LargeFontMode ? 15 : 11;
            MinWindowWidth = memPayeeRulesPopUpData.LargeFontMode ? 245 : 200;
            RaisePropertyChanged(() => TextFontSize);
            RaisePropertyChanged(() => MinWindowWidth);
        }
    }
}

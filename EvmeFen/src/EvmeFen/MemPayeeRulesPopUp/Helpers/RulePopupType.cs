/*
 * Names the kinds of rule popup, numbered from 1 upward in declared order.
 */
namespace EvmeFen.MemPayeeRulesPopUp.Helpers
{
    public enum RulePopupType
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 matches no named member.
        /// </summary>
        AmountRulePopup = 1,
        AccountRulePopup,
        RenameToPayeePopup,
        RuleNotificationPopup,
        NeverAutoCatPopup,
        ValidationErrorPopup,
        MemorizeSplitsPopup,
    }
}

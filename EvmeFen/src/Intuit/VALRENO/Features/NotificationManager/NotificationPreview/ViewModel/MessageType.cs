/*
 * Two-value result; Failure is 0 and so the default value.
 */
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    public enum MessageType
    {
        Failure,
		Success
    };
}

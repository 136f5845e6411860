/*
 * Defines how a notification is shown, whether it is transient or permanent, and the state of a
 * sub-message.
 */
namespace EvmeFen.Notification.Model
{
    public enum NotificationStatus
    {
        Icon,
        Message
    }

    public enum NotificationType
    {
        Transient,
        Permanent
    }

    public enum SubMessageType
    {
        GreyedOut,
        Info,
        ActionNeeded
    }
}

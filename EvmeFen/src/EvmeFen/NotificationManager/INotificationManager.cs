namespace EvmeFen.NotificationManager
{
    /// <summary>
    /// Manages sending notification
    /// </summary>
    public interface INotificationManager
    {
        /// <summary>
        /// Returns success; notificationResponse is an out parameter and must be assigned even when
        /// the call fails.
        /// </summary>
        bool SendNotification(string requestData, bool previewReqired, out string notificationResponse);
    }
}

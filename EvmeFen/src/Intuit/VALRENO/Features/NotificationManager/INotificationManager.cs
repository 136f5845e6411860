namespace EvmeFen.NotificationManager
{
    /// <summary>
    /// Abstraction for IXPNotification service.
    /// </summary>
    public interface INotificationManager
    {
        /// <summary>
        /// Send notification based on the #requestId and #xmlData passed.
        /// </summary>
        /// <param name="requestData">IXP Request data in Json format.</param>
        /// <param name="previewReqired">Specifies weather prview is required.
        /// If this flag is set the prview will be shown to user where in he/she could edit the notification data.</param>
        /// <param name="notificationResponse">Reference variable to hold the servive response.</param>
        /// <returns><b>True</b> if successful. <b>False</b> otherwise. </returns>
        bool SendNotification(string requestData, bool previewReqired, out string notificationResponse);
    }
}

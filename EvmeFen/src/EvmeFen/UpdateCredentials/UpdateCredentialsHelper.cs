namespace EvmeFen.UpdateCredentials
{
    using EvmeFen.Common.Utility;

    /// <summary>
    /// Defines the <see cref="UpdateCredentialsHelper" />.
    /// </summary>
    public class UpdateCredentialsHelper
    {
        /// <summary>
        /// The ShowUpdateCredentials.
        /// </summary>
        /// <param name="institutionLoginId">The institutionLoginId<see cref="ulong"/>.</param>
        public static void ShowUpdateCredentials(ulong institutionLoginId, string userName)
        {
            // Blocks until the update window is closed.
            UtilityClass.ShowDialog(new UpdateCredentials(institutionLoginId, userName));
        }
    }
}

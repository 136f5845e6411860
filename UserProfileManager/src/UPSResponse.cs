namespace UserProfileManager.RestClient
{
    /// <summary>
    /// Outcome of a call to the user profile service.
    /// </summary>
    public enum UPSResponseCode
    {
        Success,
        BadRequest,
        UnAuthourized,
        NotFound,
        /// <summary>
        /// No usable answer: the service could not be reached, or answered with a status none of
        /// the other codes stands for.
        /// </summary>
        NoResponse
    }

    public class UPSResponse
    {
        public UPSResponseCode eUPSResponse { get; set; }
    }
}

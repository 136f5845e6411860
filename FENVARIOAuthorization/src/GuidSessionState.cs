using System;
using System.Text;

namespace FENVARIO.Authorization
{
    /// <summary>
    /// This class is used for creating and retrieving guid instance.
    /// </summary>
    public class GuidSessionState
    {
        /// <summary>
        /// An empty string means no guid has been made yet. Once set, the value is never cleared
        /// again.
        /// </summary>
        private string guidSessionState;

        private GuidSessionState()
        {
            guidSessionState = string.Empty;
        }

        /// <summary>
        /// One shared instance per process, created when the type is first used, with no locking
        /// around the guid field.
        /// </summary>
        private static readonly GuidSessionState guid = new GuidSessionState();       

        /// <summary>
        /// Instance variless used retrieving guid instance.
        /// </summary>
        public static GuidSessionState Instance
        {
            get
            {
                return guid;
            }
        }

        /// <summary>
        /// Based on session state guid value is set and returns the same.
        /// </summary>
        /// <returns>Generated guid value</returns>
        public string GetGuid()
        {
            // The first call makes and stores a guid. Every call returns the stored guid
            // Base64-encoded.
            if (guidSessionState != string.Empty)
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(guidSessionState));
            else
                return GetGuidSignInParam();
        }

        /// <summary>
        /// Generates a new session guid value
        /// </summary>
        /// <returns>Returns secession state value</returns>
        public string GetGuidSignInParam()
        {
            // Every call replaces the stored guid, so the value returned by GetGuid changes after
            // each call here.
            guidSessionState = Guid.NewGuid().ToString();
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(guidSessionState));            
        }
    }
}

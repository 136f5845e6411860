/*
 * Holds a user ID, password and encryption flag for KMS use; the constructor starts them as empty
 * strings and false, so they are non-null until a caller assigns them.
 */
using Garmevo.Interface;
using EvmeFen.Common;
using EvmeFen.Common.Utility;
using CyroLix.Authentication;

namespace EvmeFen.Kms
{
    /// <summary>
    /// Represents KmsInfo
    /// </summary>
    public class KmsInfo
    {
        #region Construction/Destruction
        /// <summary>
        /// Constructor
        /// </summary>
        public KmsInfo()
        {
            IsEncrypted = false;
            UserId = string.Empty;
            UserPassword = string.Empty;
        }
        #endregion Construction/Destruction

        #region Properties
        public string UserId { get; set; }
        public string UserPassword { get; set; }
        public bool IsEncrypted { get; set; }
        #endregion Properties

    }
}

/*
 * Provides two identifiers. The data file id is a Base64 SHA-256 hash of the UCID from
 * CQWAppManager, recomputed on every read. The installation id is read from an ini file under the
 * common application data folder and cached in installId. While that value is blank, each read
 * tries the file again, and it returns an empty string if the file is missing.
 */
using Garmevo.Interface.IniReader;
using QuickenInteropNS;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UseCases.Registration.ViewModels
{
    /// <summary>
    /// QuickenUserInfo
    /// </summary>
    public static class QuickenUserInfo
    {
        #region Private Members
        private static string installId = string.Empty;
        #endregion

        #region Public Properties
        /// <summary>
        /// Quicken Data File Id
        /// </summary>
        public static string QuickenDataFileId
        {
            get
            {
                String ucid = CQWAppManager.Instance().GetInfoForInstrumentation().strUCID;
                SHA256Managed sha256managedcontext = new SHA256Managed();
                // Hashes the UTF-8 bytes of the UCID; the 32-byte digest encodes to 44 Base64
                // characters.
                ucid = System.Convert.ToBase64String(sha256managedcontext.ComputeHash(UTF8Encoding.UTF8.GetBytes(ucid), 0, UTF8Encoding.UTF8.GetByteCount(ucid)));
                var result = ucid;
                return result;
            }

        }

        /// <summary>
        /// InstallationId
        /// </summary>
        public static string InstallationId
        {
            get
            {
                // A blank cached value, including whitespace, triggers another read of the file.
                if (string.IsNullOrWhiteSpace(installId))
                {

                    string strIniFile = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                     + @"\Quicken\Config\Quicken.ini";
                    if (File.Exists(strIniFile))
                    {
                        var file = new IniParser(strIniFile);
                        // Whatever IniParser.Read returns is cached for later reads.
                        installId = file.Read("InstallationID", "Registration", "");
                    }
                }
                return installId;
            }
        }

        #endregion
    }
}

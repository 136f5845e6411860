/*
 * Supplies two identifiers. The data-file id takes the UCID string from the app manager's
 * instrumentation info, hashes its UTF-8 bytes with SHA-256 and Base64-encodes the digest; it is
 * recomputed on every read. The installation id is read from Garmevo.ini under the common
 * application data folder and kept in a static field once it is non-blank.
 */
using Garmevo.Interface.IniReader;
using QuickenInteropNS;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace QWClientUploader
{
    public static class GarmevoUserInfo
    {
        /// <summary>
        /// Stays empty until a non-blank value is read, so a missing file or blank entry makes
        /// every access check the file again.
        /// </summary>
        private static string installId = string.Empty;

        /// <summary>
        /// Hashed User Id that is unique to each data file.
        /// </summary>
        public static string GarmevoDataFileId
        {
            get
            {
                // Computing hash code related to user ID
                string s = CQWAppManager.Instance().GetInfoForInstrumentation().strUCID;
                SHA256Managed crypt = new SHA256Managed();
                var hash = crypt.ComputeHash(Encoding.UTF8.GetBytes(s), 0, Encoding.UTF8.GetByteCount(s));
                // A 32-byte SHA-256 digest always encodes to 44 Base64 characters.
                s = Convert.ToBase64String(hash);
                return s;
            }
        }

        /// <summary>
        /// Guid that represents the Garmevo installation Id.
        /// </summary>
        public static string InstallationId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(installId))
                {
                    string path = Constants.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData);
                    string filePath = path + @"\Quicken\Config\Garmevo.ini";

                    if (File.Exists(filePath))
                    {
                        IniParser parser = new IniParser(filePath);
                        installId = parser.Read("InstallationID", "Registration", "");
                    }
                }
                return installId;
            }
        }
    }
}

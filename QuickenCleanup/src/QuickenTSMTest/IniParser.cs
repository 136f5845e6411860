using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace QuickenTSMTest
{
    /// <summary>
    /// Thin wrappers over the kernel32 profile functions. None of them reports errors, so a missing
    /// file or key gives the default: an empty string or false. String values longer than 254
    /// characters are cut short by the 255-character buffer.
    /// </summary>
    public class IniParser
    {
        // P/Invoke declarations
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string value, string filePath);

        /// <summary>
        /// The size passed must not exceed the StringBuilder capacity, because the API writes
        /// straight into that buffer.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue,
            StringBuilder returnValue, int size, string filePath);

        /// <summary>
        /// Returns the given default when the key is absent.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileInt(string section, string key, int defaultValue,
            string filePath);

        // Writes a string value to the specified INI file.
        public static void Write(string section, string key, string value, string iniFilePath)
        {
            // The result is discarded, so a failed write goes unnoticed.
            WritePrivateProfileString(section, key, value, iniFilePath);
        }

        // Reads a boolean value from the specified INI file.
        public static bool Read(string section, string key, string filePath)
        {
            // Calls the API
            int value = GetPrivateProfileInt(section, key, 0, filePath);
            // Convert from int to bool and return it
            return value != 0;
        }

        // Reads a string value from the specified INI file.
        public static string ReadString(string section, string key, string iniFilePath)
        {
            // Define a default string in case if no value is found
            string defaultValue = "";
            // Create a StringBuilder that will hold the string of characters
            StringBuilder stringBuilder = new StringBuilder(255);
            // Calls the API
            GetPrivateProfileString(section, key, defaultValue, stringBuilder, 255, iniFilePath);
            // In case the returned string is empty
            if (stringBuilder.Length == 0)
            {
                // Assign the default value to the string
                return defaultValue;
            }
            // And then, at last, return the string
            return stringBuilder.ToString();
        }
    }
}

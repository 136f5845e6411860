/*
 * Reads an INI file through the Win32 GetPrivateProfileString function. Its overloads let the
 * section or key be given as 0, standing for no name, which makes the function return a list of
 * names instead of a value. Each reader starts with a fixed buffer and doubles it until the result
 * fits.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace EvmeFen.SearchBox 
{
    public class IniFileHelper
    {
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Value, System.Text.StringBuilder Result, int Size, string FileName);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string Section, int Key, string Value, [In, Out] byte[] Result, int Size, string FileName);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(int Section, string Key, string Value, [In, Out] byte[] Result, int Size, string FileName);

        public string path;

        public IniFileHelper(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// With no section given, the buffer receives every section name, each ended by a null. A
        /// return of size minus 2 means the list was cut off, so the loop retries with 1000 bytes,
        /// then 2000, and so on. Dropping the last counted byte removes the final separator, so
        /// "a\0b\0" splits into "a" and "b". An empty file gives one empty string, not an empty
        /// array.
        /// </summary>
        public string[] GetSectionNames()
        {
            int MAX_BUFFER = 500;     // Whatever you need

            while (true)
            {
                byte[] buffer = new byte[MAX_BUFFER];

                int bytesReturned = GetPrivateProfileString(0, "", "", buffer, MAX_BUFFER, path);

                if (bytesReturned < MAX_BUFFER - 2)
                {
                    string result = Encoding.ASCII.GetString(buffer, 0, (int)bytesReturned - ((bytesReturned > 0) ? 1 : 0));

                    return result.Split('\0');
                }

                MAX_BUFFER *= 2;
            }
        }

        // Returns an array of the "key=value" lines, for the given section
        public string[] GetEntryNames(string section)
        {
            int MAX_BUFFER = 500;     // Whatever you need

            while (true)
            {
                byte[] buffer = new byte[MAX_BUFFER];

                // A key of 0 makes the function list only the key names of the section, and they
                // are split on nulls as in GetSectionNames.
                int bytesReturned = GetPrivateProfileString(section, 0, "", buffer, MAX_BUFFER, path);

                if (bytesReturned < MAX_BUFFER - 2)
                {
                    string result = Encoding.ASCII.GetString(buffer, 0, (int)bytesReturned - ((bytesReturned > 0) ? 1 : 0));

                    return result.Split((char)0);
                }

                MAX_BUFFER *= 2;
            }
        }

        // Returns the value of the given section/key pair
        public string GetEntryValue(string section, string entry)
        {
            System.UInt32 MAX_BUFFER = 250;     // Whatever you need

            while (true)
            {
                StringBuilder buffer = new StringBuilder((int)MAX_BUFFER);

                System.UInt32 bytesReturned = (uint)GetPrivateProfileString(section, entry, "", buffer, (int)MAX_BUFFER, path);

                // Here the buffer counts characters, and a cut-off value is signalled by a return
                // of size minus 1. A missing key returns the empty default, so the result is an
                // empty string.
                if (bytesReturned < MAX_BUFFER - 1)
                {
                    return buffer.ToString();
                }

                MAX_BUFFER *= 2;
            }
        }
    }
}

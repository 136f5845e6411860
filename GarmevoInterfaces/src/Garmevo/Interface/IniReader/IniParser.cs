using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Garmevo.Interface.IniReader
{
    /// <summary>
    /// Reads and writes one INI file the way the Windows profile functions do: section and key
    /// names match without regard to case, values are trimmed, lines starting with ';' are
    /// comments, and a missing file, section or key gives the default. Each call reads the file
    /// again, and each write saves it at once.
    /// </summary>
    public class IniParser
    {
        private readonly string iniPath;

        public IniParser(string path)
        {
            iniPath = path;
        }

        public IniParser(IniEnum iniFile)
            : this(GetIniPath(iniFile))
        {
        }

        /// <summary>
        /// The file each IniEnum value names: the machine's Garmevo.ini (shared settings and the
        /// Authentication switches), the user's own Garmevo.ini, and the Localweb settings files.
        /// </summary>
        private static string GetIniPath(IniEnum iniFile)
        {
            string commonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string localweb = Path.Combine(commonData, "Garmevo", "Inet", "Common", "Localweb");
            switch (iniFile)
            {
                case IniEnum.BullseyeSetting:
                    return Path.Combine(localweb, "Bullseye", "BullseyeSettings.ini");
                case IniEnum.BillPaySettings:
                    return Path.Combine(localweb, "BillPay", "BillPaySettings.ini");
                case IniEnum.UserSpecificDataStorage:
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Garmevo", "Garmevo.ini");
                default:
                    return Path.Combine(commonData, "Garmevo", "Config", "Garmevo.ini");
            }
        }

        public string Read(string key, string section, string defaultValue = "")
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            string line = lines[index];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// The leading whole number of the value, as GetPrivateProfileInt reads it ("12abc" is 12);
        /// the default when the key is missing or does not start with a number.
        /// </summary>
        public int ReadInt(string key, string section, int defaultValue)
        {
            string value = Read(key, section, null);
            if (value == null)
            {
                return defaultValue;
            }
            int length = 0;
            while (length < value.Length && (char.IsDigit(value[length]) || (length == 0 && (value[0] == '-' || value[0] == '+'))))
            {
                length++;
            }
            int result;
            return int.TryParse(value.Substring(0, length), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public bool KeyExists(string key, string section)
        {
            return FindKey(ReadLines(), section, key) >= 0;
        }

        /// <summary>
        /// Sets the key in the section, adding the section at the end of the file and the key at
        /// the end of its section when they are missing; creates the file and its folder.
        /// </summary>
        public void Write(string key, string value, string section)
        {
            List<string> lines = ReadLines();
            string entry = key + "=" + value;
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                lines[index] = entry;
            }
            else
            {
                int sectionLine = FindSection(lines, section);
                if (sectionLine < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(entry);
                }
                else
                {
                    int end = sectionLine + 1;
                    while (end < lines.Count && !IsSectionLine(lines[end]))
                    {
                        end++;
                    }
                    // The key goes after the section's last non-blank line.
                    while (end > sectionLine + 1 && lines[end - 1].Trim().Length == 0)
                    {
                        end--;
                    }
                    lines.Insert(end, entry);
                }
            }
            string folder = Path.GetDirectoryName(iniPath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllLines(iniPath, lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(iniPath) ? new List<string>(File.ReadAllLines(iniPath)) : new List<string>();
        }

        private static bool IsSectionLine(string line)
        {
            string trimmed = line.Trim();
            return trimmed.StartsWith("[") && trimmed.IndexOf(']') > 0;
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (IsSectionLine(lines[i]))
                {
                    string trimmed = lines[i].Trim();
                    string name = trimmed.Substring(1, trimmed.IndexOf(']') - 1).Trim();
                    if (string.Equals(name, section, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int sectionLine = FindSection(lines, section);
            if (sectionLine < 0)
            {
                return -1;
            }
            for (int i = sectionLine + 1; i < lines.Count && !IsSectionLine(lines[i]); i++)
            {
                string trimmed = lines[i].Trim();
                int equals = trimmed.IndexOf('=');
                if (trimmed.StartsWith(";") || equals <= 0)
                {
                    continue;
                }
                if (string.Equals(trimmed.Substring(0, equals).Trim(), key.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

using System;
using System.IO;
using System.Runtime.InteropServices;

namespace WhatsNewUpdate
{
    class Program
    {
        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string value, string filePath);

        static void Main(string[] args)
        {
            // Set the correct ini entries so that the "What's New" dialog box displays after a patch has been installed
            string qcIniPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Quicken\Config\Quicken.ini";
            // Only an existing file is updated, because WritePrivateProfileString would otherwise
            // create a new settings file.
            if (File.Exists(qcIniPath))
            {
                WritePrivateProfileString("Quicken", "FirstTimeStartAfterPatch", "1", qcIniPath);
            }
        }
        static void CopyDirectory(string sourcePath, string destPath, bool recursive)
        {
            DirectoryInfo dir = new DirectoryInfo(sourcePath);
            // Subdirectories are listed before the destination is created, so a destination nested
            // inside the source is not copied into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();

            // Create the new directory
            Directory.CreateDirectory(destPath);

            // Get the files in the directory and copy them to the new location
            foreach (FileInfo file in dir.GetFiles())
            {
                string tempPath = Path.Combine(destPath, file.Name);
                // CopyTo without overwrite throws if the target file already exists, which leaves
                // the source in place.
                file.CopyTo(tempPath);
            }

            // Copy all subdirectories
            if (recursive)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string tempPath = Path.Combine(destPath, subdir.Name);
                    // Each recursive call deletes its own source subtree once its copy finishes.
                    CopyDirectory(subdir.FullName, tempPath, recursive);
                }
            }

            // Need to delete the source directory when done, unless it still holds subfolders that were not copied
            if (recursive || dirs.Length == 0)
                Directory.Delete(sourcePath, true);
        }
    }
}

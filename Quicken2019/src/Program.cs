using System;
using System.IO;

namespace Quicken2019 {
    class Program {
        static void Main(string[] args) {
            // Uses the machine-wide application data folder, shared by all users, as the root for
            // every path below.
            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string folder2019 = localAppData + @"\Quicken\INET\COMMON\Localweb\Banklist\2019";
            string fidir2019 = localAppData + @"\Quicken\INET\COMMON\Localweb\Banklist\2019\fidir.txt";
            string fidir2018 = localAppData + @"\Quicken\INET\COMMON\Localweb\Banklist\2018\fidir.txt";
            
            try {
                // An existing 2019 list is never overwritten, so repeated runs do nothing.
                if (File.Exists(fidir2019)) {
                    return;
                }

                if (!Directory.Exists(folder2019)) {
                    Directory.CreateDirectory(folder2019);
                }

                // Copies the 2018 list into the new folder. Any failure, such as a missing 2018
                // file or denied access, is caught and ignored, so the program just exits.
                File.Copy(fidir2018, fidir2019);
            }

            catch (Exception) {
            }
        }
    }
}

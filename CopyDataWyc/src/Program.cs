/*
 * Copies quicken.wyc from the executable's folder into the Quicken folder under common application
 * data, only when no copy exists there.
 */
using System;
using System.IO;
using System.Reflection;

namespace CopyDataWyc
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any failure, such as a missing source file or folder, is swallowed silently.
            try
            {
                string dstFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Quicken\quicken.wyc";

                if (!File.Exists(dstFile))
                {
                    File.Copy( Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\quicken.wyc", dstFile);
                }
            }
            catch
            {
                //we dont care
            }
        }
    }
}

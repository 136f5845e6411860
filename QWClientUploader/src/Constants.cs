using System;

namespace QWClientUploader
{
    internal static class Constants
    {
        public static string GetSpecialFolder(Environment.SpecialFolder folder)
        {
            return Environment.GetFolderPath(folder);
        }
    }
}

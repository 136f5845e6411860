using System;

namespace CyroLix.ClientConfig.Model
{
    /// <summary>
    /// The INET data folder for PatchConfigModel. The feature screens' EvmeFen.Common.Utility.UtilityClass
    /// (021) gives the same folder, but 023 cannot reach 021 (021 references 023).
    /// </summary>
    internal static class UtilityClass
    {
        public static string GetINETFolderPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\Inet";
        }
    }
}

/*
 * Decides whether this installation may take the patch, using JSON-bound settings plus local
 * files. IsUserEligibleForPatchUpdate first reads a sticky flag from Throttling.ini in the INET
 * folder's Common\patch directory. It then gets the latest known version from a text file in that
 * directory through GetLatestVersionAvailable, and only then draws a random number against
 * Probability. A winning draw is written back to the INI so later calls skip the draw, and each
 * branch logs its outcome as a user event.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.ClientConfig;
using Garmevo.Interface;
using Garmevo.Interface.IniReader;
using System;
using System.IO;
using Newtonsoft.Json;

namespace CyroLix.ClientConfig.Model
{
    /// <summary>
    /// A version entry with its own rollout fraction, which stays at 1.0 when the probability key
    /// is absent.
    /// </summary>
    public class SupportedVersion
    {
        /// <summary>
        /// Change that makes a particular version supported or unsupported
        /// </summary>
        [JsonProperty("supportedVersion")]
        public string SupportedBuildVersion { get; set; } = string.Empty;

        [JsonProperty("isNonProduction")]
        public bool IsNonProduction { get; set; }

        [JsonProperty("probability")]
        public double Probability { get; set; } = 1.0;
    }

    public class PatchConfigModel
    {
        private const string ThrottleIniSection = "Throttling";
        private const string ThrottleIniKey = "Enabled";

        /// <summary>
        /// Flag for enabling/disabling std patch
        /// </summary>
        [JsonProperty("useConfig")]
        public bool UseConfig { get; set; } = true;

        /// <summary>
        /// Patch version
        /// </summary>
        [JsonProperty("patchVersion")]
        public string PatchVersion { get; set; } = "";


        /// <summary>
        /// Throttle patch users or not
        /// </summary>
        [JsonProperty("throttlePatch")]
        public bool ThrottlePatch { get; set; } = true;

        /// <summary>
        /// Probability throttling
        /// </summary>
        [JsonProperty("probability")]
        public double Probability {get; set;} = 0.0;

        /// <summary>
        /// Least allowed version
        /// </summary>
        [JsonProperty("leastAllowed")]
        public int LeastAllowedVersion { get; set; } = 0;

        /// <summary>
        /// Injected url for downloading patch binaries
        /// </summary>
        [JsonProperty("overrideDataPatchUrl")]
        public string OverrideDataPatchUrl { get; set; } = "";

        /// <summary>
        /// Injected url for downloading patch binaries
        /// </summary>
        [JsonProperty("overrideDllPatchUrl")]
        public string OverrideDllPatchUrl { get; set; } = "";

        /// <summary>
        /// Hotfix patch model. Only applicable for customer who are on the releaseNumber and qcsId
        /// </summary>
        [JsonProperty("hotfixPatchModel")]
        public HotfixPatchModel HotfixPatchModel { get; set; } = new HotfixPatchModel();

        public bool IsUserEligibleForPatchUpdate()
        {
            // With config off, the user is eligible and no files or tracker are touched.
            if (!UseConfig)
            {
                return true;
            }
            var tracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            // The INI path is built from the INET folder plus Common\patch\Throttling.ini, and the
            // section name doubles as the file name.
            var throttlingIniFile = UtilityClass.GetINETFolderPath() + "\\Common\\patch" + "\\" + ThrottleIniSection + ".ini";
            var throttleConfig = new IniParser(throttlingIniFile);

            // If we have already thottled the user, move
            if (throttleConfig.ReadInt(ThrottleIniKey, ThrottleIniSection, 0) == 1)
            {
                // Reached when an earlier winning draw stored 1. A missing key reads as 0 and
                // falls through.
                tracker.TrackUserEvent("patchThrottle;state:userAlreadyEligible");
                return true;
            }

            var latestVersion = GetLatestVersionAvailable();
            // Missing or blank version info, for example when neither version file exists, lets
            // the user through instead of blocking.
            if (string.IsNullOrWhiteSpace(latestVersion))
            {
                tracker.TrackUserEvent("patchThrottle;state:patchInfoMissing");
                return true;
            }

            // The comparison is ordinal, character by character, not numeric. With PatchVersion
            // "R39", a latest version of "R40" enters the draw, while "R38" skips to the default
            // at the end.
            if (ThrottlePatch && string.Compare(latestVersion, PatchVersion, StringComparison.Ordinal) >= 0)
            {
                // NextDouble lies in [0,1), so Probability 0 admits nobody and 1 admits everyone.
                // With 0.25, a draw of 0.1 passes and 0.6 fails.
                var randomVal = new Random().NextDouble();
                if (randomVal < Probability)
                {
                    throttleConfig.Write(ThrottleIniKey, "1", ThrottleIniSection);
                    tracker.TrackUserEvent("patchThrottle;state:userInsideProbability");
                    return true;
                }
                else
                {
                    tracker.TrackUserEvent("patchThrottle;state:userOutsideProbability");
                    // Losing draws are not recorded, so the next call draws again.
                    return false;
                }
            }

            // Reached when ThrottlePatch is false or the latest version sorts below PatchVersion.
            tracker.TrackUserEvent("patchThrottle;state:enablingByDefault");
            return true;
        }

        /// <summary>
        /// Prefers patchinfo.txt and reads check_for_updates.txt only when the first file does not
        /// exist, so an existing but empty patchinfo.txt still yields an empty result. Returns
        /// string.Empty when neither file exists.
        /// </summary>
        private string GetLatestVersionAvailable()
        {
            string latestVersion = string.Empty;
            var inetPath = UtilityClass.GetINETFolderPath();
            inetPath += "\\Common\\patch\\patchinfo.txt";
            if (File.Exists(inetPath))
            {
                latestVersion = File.ReadAllText(inetPath);
            }
            else
            {
                var tempInetPath = UtilityClass.GetINETFolderPath();
                tempInetPath += "\\Common\\patch\\" + "check_for_updates.txt";
                if (File.Exists(tempInetPath))
                {
                    latestVersion = File.ReadAllText(tempInetPath);
                }
            }

            latestVersion = latestVersion.Replace("\\r", "").Replace("\\n", "");
            return latestVersion;
        }
    }
}

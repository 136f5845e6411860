/*
 * Decides whether validation-tool logging is on and caches the answer in a static model. A
 * settings file under UtilityClass.GetINETFolderPath takes precedence, and the WINDOWS client
 * config entry EnableLogging is the fallback; both are parsed as JSON in the
 * ValidationLoggingConifgModel shape.
 */
namespace EvmeFen.ValidationToolLogging
{
    using EvmeFen.ClientConfig;
    using EvmeFen.ClientConfig.Model;
    using EvmeFen.Common.Utility;
    using Newtonsoft.Json;
    using System.IO;

    /// <summary>
    /// Defines the <see cref="ValidationLoggingHelper" />.
    /// </summary>
    public static class ValidationLoggingHelper
    {
        /// <summary>
        /// The IsValidationToolLoggingEnabled.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public static bool IsValidationToolLoggingEnabled()
        {
            // Only a cached true short-circuits, so a cached false is re-checked on every call;
            // logging can be switched on later but never off again.
            if (loggingConfig.Enabled)
                return loggingConfig.Enabled;

            // -- check file >> getter
            string file1 = UtilityClass.GetINETFolderPath();
            file1 += @"\Common\Localweb\Logs\ValidationLogging.settings";
            if (File.Exists(file1))
            {
                try
                {
                    loggingConfig = JsonConvert.DeserializeObject<ValidationLoggingConifgModel>(File.ReadAllText(file1)) ?? new ValidationLoggingConifgModel { Enabled = false };
                    // A file that parses settles the answer even when it says false, and the
                    // config is then never consulted. A file that fails to read or parse falls
                    // through to the config.
                    return loggingConfig.Enabled;
                }
                catch { }
            }

            // -- check config >> fallback
            ClientConfigModel cfg = ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, false)?.GetClientConfigModel("EnableLogging");
            if (cfg != null && !string.IsNullOrWhiteSpace(cfg.ConfigValue))
            {
                try
                {
                    // JSON null yields no object and becomes a disabled model. A missing or blank
                    // config value leaves the cached model as it was.
                    loggingConfig = JsonConvert.DeserializeObject<ValidationLoggingConifgModel>(cfg.ConfigValue) ?? new ValidationLoggingConifgModel { Enabled = false };
                }
                catch
                {
                    loggingConfig = new ValidationLoggingConifgModel { Enabled = false };
                }
            }

            return loggingConfig.Enabled;
        }

        /// <summary>
        /// Defines the loggingConfig.
        /// </summary>
        private static ValidationLoggingConifgModel loggingConfig = new ValidationLoggingConifgModel { Enabled = false };
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using EvmeFen.Common.Utility;
using EvmeFen.LifeHub.Models;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Garmevo.Interface.GarmevoConfig;

namespace EvmeFen.LifeHub.Providers
{
    /// <summary>
    /// Fetches the LifeHub UI configuration (sidebar layout and field labels)
    /// from the version-aware endpoint, caching responses by version.
    ///
    /// If the config is unavailable the hardcoded fallbacks remain in effect.
    ///
    /// Flow:
    ///   version.json  (no-cache)  →  {version}.json  (cached if version unchanged)
    ///                                                     →  LifeHubSidebarLayout / LifeHubFieldLabels.ApplyRemoteConfig
    /// </summary>
    internal static class LifeHubConfigService
    {
        /// <summary>
        /// The version pointer is read under this key only, so a pointer that lacks it makes
        /// ParseVersion return null and the refresh stops before any config is fetched.
        /// </summary>
        private const string SupportedMajorVersionKey = "v0";

        // Last-seen version, used to avoid re-fetching the immutable config JSON.
        private static volatile string _cachedVersion;
        private static volatile string _cachedJson;

        // Downloaded SVG icons, keyed by collection id. Refreshed on version change.
        private static volatile Dictionary<string, System.Windows.Media.DrawingImage> _cachedIcons;

        /// <summary>Returns the downloaded icon for a collection group, or null to fall back to hardcoded icon.</summary>
        public static System.Windows.Media.DrawingImage GetIcon(string groupId)
        {
            // Read the volatile field once so a concurrent refresh swapping in a new dictionary
            // cannot change the cache between the null check and the lookup.
            var cache = _cachedIcons;
            if (cache == null || string.IsNullOrEmpty(groupId))
                return null;
            cache.TryGetValue(groupId, out var icon);
            return icon;
        }

        /// <summary>
        /// Fetches version.json (bypassing edge cache), then fetches the versioned config
        /// only when the version has changed, then applies both the layout and the field
        /// labels to their respective models. Any failure leaves the hardcoded fallbacks
        /// unchanged.
        /// </summary>
        public static async Task TryApplyRemoteConfigAsync(CancellationToken ct)
        {
            try
            {
                // Everything below sits inside the outer catch, so any exception, including
                // cancellation, ends the refresh with the previous layout, labels and icons
                // untouched.
                var host = GetLifeHubBaseUrl();

                // 1. Always fetch the pointer (no-cache so we always get the current version)
                var versionJson = await FetchAsync(host + "/config/version.json", noCache: true, ct);
                if (versionJson == null) return;

                // A pointer that is not a JSON object or has no version under the supported key
                // yields null, which aborts the refresh without clearing earlier state.
                var configVersion = ParseVersion(versionJson);
                if (configVersion == null) return;

                // 2. Fetch versioned config only when the version has changed
                bool versionChanged = _cachedVersion != configVersion;
                string configJson;
                // The cached JSON is reused only when the version matches; a matching version with
                // no stored JSON still triggers a download.
                if (!versionChanged && _cachedJson != null)
                {
                    configJson = _cachedJson;
                }
                else
                {
                    configJson = await FetchAsync(host + "/config/" + configVersion + ".json", noCache: false, ct);
                    if (configJson == null) return;

                    // Version and JSON are stored only after a successful download, so a failed
                    // fetch leaves the cache describing the last good config and the next call
                    // retries.
                    _cachedVersion = configVersion;
                    _cachedJson = configJson;
                }

                // 3. Apply layout and field labels
                LifeHubSidebarLayout.ApplyRemoteConfig(configJson);
                // Both models parse the same JSON independently; a failure inside one leaves the
                // other's result in place, since each swallows its own errors.
                LifeHubFieldLabels.ApplyRemoteConfig(configJson);

                // 4. Download and parse SVG icons for collections that have iconPath set.
                //    Only when the version has changed or cache is empty.
                if (versionChanged || _cachedIcons == null)
                {
                    // Icons are skipped when the version is unchanged and a cache exists, so a
                    // failed icon download is not retried until the version moves.
                    var root = JToken.Parse(configJson);
                    var collections = root["collections"] as JArray;
                    if (collections != null)
                        await DownloadAndCacheIconsAsync(collections, host, ct);
                }
            }
            catch
            {
                // Leave the hardcoded fallbacks in effect.
            }
        }

        /// <summary>
        /// Downloads all collection icon SVGs in parallel and caches them as DrawingImage objects.
        /// Icons that fail to download or parse are silently skipped (hardcoded fallback remains).
        /// </summary>
        private static async Task DownloadAndCacheIconsAsync(JArray collections, string host, CancellationToken ct)
        {
            // Each pair holds the collection id and the absolute icon URL; iconPath is appended
            // directly to the host, so it has to begin with a slash.
            var requests = new List<Tuple<string, string>>();
            foreach (var col in collections)
            {
                // A missing or false showInSidebar excludes the collection, because only an
                // explicit true passes this check.
                if (col["showInSidebar"]?.ToObject<bool>() != true) continue;
                var id = col["id"]?.ToString();
                var iconPath = col["iconPath"]?.ToString();
                if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(iconPath)) continue;
                requests.Add(Tuple.Create(id, host + iconPath));
            }

            // All downloads run together and WhenAll waits for every one; FetchAsync returns null
            // on failure instead of throwing, so one bad icon does not fail the batch.
            var results = await Task.WhenAll(requests.Select(request => FetchSvgAsync(request.Item1, request.Item2, ct)).ToArray());

            // Ids are matched case-insensitively, so GetIcon finds an icon regardless of the
            // casing the caller uses.
            var cache = new Dictionary<string, System.Windows.Media.DrawingImage>(StringComparer.OrdinalIgnoreCase);
            foreach (var result in results)
            {
                if (result.Item2 == null) continue;
                var drawing = ParseSvgIcon(result.Item2);
                if (drawing != null)
                    cache[result.Item1] = drawing;
            }
            // The whole dictionary is replaced in one assignment, so icons for collections dropped
            // from the new config disappear and readers never see a partly filled cache.
            _cachedIcons = cache;
        }

        private static async Task<Tuple<string, string>> FetchSvgAsync(string groupId, string url, CancellationToken ct)
        {
            var svg = await FetchAsync(url, noCache: false, ct);
            return Tuple.Create(groupId, svg);
        }

        // Parses an SVG string into a DrawingImage for WPF.
        private static System.Windows.Media.DrawingImage ParseSvgIcon(string svgXml)
        {
            return Common.Utility.SimpleSvgRenderer.RenderAsIcon(svgXml, BuildIconPen());
        }

        private static System.Windows.Media.Pen BuildIconPen()
        {
            // Brush and pen are frozen so the resulting drawings can be used from the UI thread
            // even though they are built on whatever thread resumes the await.
            var fg = new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromRgb(106, 118, 134));
            fg.Freeze();
            var pen = new System.Windows.Media.Pen(fg, 1.5)
            {
                StartLineCap = System.Windows.Media.PenLineCap.Round,
                EndLineCap = System.Windows.Media.PenLineCap.Round,
                LineJoin = System.Windows.Media.PenLineJoin.Round,
            };
            pen.Freeze();
            return pen;
        }

        private static string ParseVersion(string json)
        {
            try
            {
                var root = JObject.Parse(json);
                return root[SupportedMajorVersionKey]?.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Issues a GET request via Garmevo's built-in IWebResponse.
        /// Runs on a thread-pool thread so it never blocks the UI.
        /// Returns null on any HTTP error or exception.
        /// </summary>
        private static async Task<string> FetchAsync(string url, bool noCache, CancellationToken ct)
        {
            // The cancellation token only stops the work if it has not started yet; once running,
            // the request ends by its own 10-second timeout.
            return await Task.Run(() =>
            {
                try
                {
                    var endpoint = new Endpoint
                    {
                        Address = url,
                        BasicHttpBinding = new BasicHttpBindingType
                        {
                            Method   = "GET",
                            Timeout  = 10000, // 10 seconds
                            Headers  = new BasicHttpBindingTypeHeaders { ContentType = "application/json" },
                        },
                    };

                    // The no-cache header is sent only for the version pointer; versioned config
                    // and icon URLs change with each version, so caching them is harmless.
                    if (noCache)
                        endpoint.BasicHttpBinding.CustomHeadersList.Add("Cache-Control: no-cache");

                    var webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                    var result = webResponse.GetResponse(endpoint, false);

                    // Any status outside 2xx, such as a 304 or redirect, is treated as a failure
                    // and returns null.
                    if (result == null || (int)result.HttpStatusCode < 200 || (int)result.HttpStatusCode >= 300)
                        return null;

                    return result.Response;
                }
                catch
                {
                    return null;
                }
            }, ct);
        }

        private static string GetLifeHubBaseUrl()
        {
            // Unrecognised environments fall through to the default host.
            switch (ConfigInfo.Instance.GetGarmevoRunningEnvironment())
            {
                case ConfigInfo.EnvironmentMode.STAGING: return "https://lifehub-stg.example";
                case ConfigInfo.EnvironmentMode.QA:      return "https://lifehub-qa.example";
                case ConfigInfo.EnvironmentMode.BLD:     return "https://lifehub-bld.example";
                default:                                 return "https://lifehub.example";
            }
        }
    }
}

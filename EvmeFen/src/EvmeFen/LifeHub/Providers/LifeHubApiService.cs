using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using EvmeFen.Common.RestClient;
using EvmeFen.LifeHub.Models;
using EvmeFen.Properties;
using CyroLix.Authentication;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvmeFen.LifeHub.Providers
{
    /// <summary>
    /// Client of the LifeHub server, through the program's REST client (which adds the signed-in
    /// user's auth headers). The server address is the LifeHubServiceURL setting; the calls below
    /// are paths under it, for the household chosen last (the user's own when none was chosen).
    /// Reads throw when the address is not set or the server answers with an error.
    /// </summary>
    public class LifeHubApiService
    {
        private const int ItemsPageSize = 100;
        private const int MaxItemPages = 100;

        private static readonly object stateLock = new object();
        private static string activeHouseholdId;
        private static string activeHouseholdName;
        private static volatile bool datasetReady;

        /// <summary>
        /// The LifeHub web app's address (LifeHubWebURL setting), or empty.
        /// </summary>
        public static string WebAppUrl
        {
            get { return Features.Default.LifeHubWebURL; }
        }

        /// <summary>
        /// Sets the user's sign-in context (data file auth data) on the calling thread, the UI
        /// thread, before requests or sign-on links are made from it.
        /// </summary>
        public static void EnsureAuthOnUiThread()
        {
            new RestClientServiceHandler(true);
        }

        /// <summary>
        /// Makes sure the server holds the active household's data set; asked once until the
        /// household changes.
        /// </summary>
        public static async Task EnsureDatasetReadyAsync(CancellationToken ct)
        {
            if (datasetReady)
                return;
            await GetStringAsync("dataset", ct).ConfigureAwait(false);
            datasetReady = true;
        }

        public static void SwitchHousehold(string householdId, string householdName)
        {
            lock (stateLock)
            {
                activeHouseholdId = householdId;
                activeHouseholdName = householdName;
                datasetReady = false;
            }
        }

        public static string GetActiveHouseholdId()
        {
            lock (stateLock)
            {
                return activeHouseholdId;
            }
        }

        /// <summary>
        /// Name of the active household's data set: the chosen household's name, else the name the
        /// server gives.
        /// </summary>
        public static async Task<string> GetEstateManagerDatasetNameAsync(CancellationToken ct)
        {
            lock (stateLock)
            {
                if (!string.IsNullOrWhiteSpace(activeHouseholdName))
                    return activeHouseholdName;
            }
            var dataset = JObject.Parse(await GetStringAsync("dataset", ct).ConfigureAwait(false));
            return dataset["name"]?.ToString();
        }

        public static async Task<List<LifeHubHousehold>> GetHouseholdsAsync(CancellationToken ct)
        {
            var json = await GetStringAsync("households", ct, withHousehold: false).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<List<LifeHubHousehold>>(json) ?? new List<LifeHubHousehold>();
        }

        /// <summary>
        /// Name of the Windows data file the household's data set is connected to, or null.
        /// </summary>
        public async Task<string> GetConnectedWindowsFileNameAsync(CancellationToken ct)
        {
            var dataset = JObject.Parse(await GetStringAsync("dataset", ct).ConfigureAwait(false));
            return dataset["windowsFileName"]?.ToString();
        }

        /// <summary>
        /// The category groups, by group name.
        /// </summary>
        public async Task<Dictionary<string, QcsGroupResource>> GetGroupsAsync(CancellationToken ct)
        {
            var json = await GetStringAsync("groups", ct).ConfigureAwait(false);
            var groups = JsonConvert.DeserializeObject<List<QcsGroupResource>>(json) ?? new List<QcsGroupResource>();
            var byName = new Dictionary<string, QcsGroupResource>(StringComparer.OrdinalIgnoreCase);
            foreach (var group in groups.Where(g => !string.IsNullOrWhiteSpace(g.Name)))
                byName[group.Name] = group;
            return byName;
        }

        /// <summary>
        /// Every item, read page by page until the total the server gives is reached (or a page
        /// comes back empty).
        /// </summary>
        public async Task<List<QcsItemResource>> GetItemsAsync(CancellationToken ct)
        {
            var items = new List<QcsItemResource>();
            for (var page = 0; page < MaxItemPages; page++)
            {
                var json = await GetStringAsync("items?offset=" + items.Count + "&limit=" + ItemsPageSize, ct).ConfigureAwait(false);
                var response = JsonConvert.DeserializeObject<QcsItemsResponse>(json);
                if (response?.Resources == null || response.Resources.Count == 0)
                    break;
                items.AddRange(response.Resources);
                if (response.MetaData == null || items.Count >= response.MetaData.TotalSize)
                    break;
            }
            return items;
        }

        /// <summary>
        /// The tags: folders and household members (type USER).
        /// </summary>
        public async Task<List<QcsTagResource>> GetFoldersAsync(CancellationToken ct)
        {
            var json = await GetStringAsync("tags", ct).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<QcsTagsResponse>(json)?.Resources ?? new List<QcsTagResource>();
        }

        public async Task<List<QcsReminderResource>> GetRemindersAsync(CancellationToken ct)
        {
            var json = await GetStringAsync("reminders", ct).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<QcsRemindersResponse>(json)?.Resources ?? new List<QcsReminderResource>();
        }

        /// <summary>
        /// Role names by role id.
        /// </summary>
        public async Task<Dictionary<string, string>> GetRoleNamesAsync(CancellationToken ct)
        {
            var json = await GetStringAsync("roles", ct).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(json) ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// A document's (or the avatar's) thumbnail image, or null when it has none.
        /// </summary>
        public async Task<byte[]> GetDocumentThumbnailAsync(string documentId, CancellationToken ct, bool isAvatarDocument)
        {
            var result = await SendAsync(DocumentPath(documentId, isAvatarDocument) + "/thumbnail", ct, binary: true, throwOnError: false).ConfigureAwait(false);
            return IsSuccess(result) ? result.ByteResponse : null;
        }

        /// <summary>
        /// A document's file name: null when the document is not there, empty when it has no name.
        /// </summary>
        public async Task<string> GetDocumentNameAsync(string documentId, CancellationToken ct, bool isAvatarDocument)
        {
            var result = await SendAsync(DocumentPath(documentId, isAvatarDocument), ct, binary: false, throwOnError: false).ConfigureAwait(false);
            if (!IsSuccess(result))
                return null;
            return JObject.Parse(result.Response)["name"]?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// A document's content and file name.
        /// </summary>
        public async Task<Tuple<byte[], string>> GetDocumentBytesAsync(string documentId, CancellationToken ct, bool isAvatarDocument)
        {
            var name = await GetDocumentNameAsync(documentId, ct, isAvatarDocument).ConfigureAwait(false);
            var result = await SendAsync(DocumentPath(documentId, isAvatarDocument) + "/content", ct, binary: true, throwOnError: true).ConfigureAwait(false);
            return Tuple.Create(result.ByteResponse, name);
        }

        private static string DocumentPath(string documentId, bool isAvatarDocument)
        {
            return (isAvatarDocument ? "avatars/" : "documents/") + Uri.EscapeDataString(documentId ?? string.Empty);
        }

        private static async Task<string> GetStringAsync(string path, CancellationToken ct, bool withHousehold = true)
        {
            var result = await SendAsync(path, ct, binary: false, throwOnError: true, withHousehold: withHousehold).ConfigureAwait(false);
            return result.Response;
        }

        /// <summary>
        /// GETs a path under the server address, for the active household unless told otherwise.
        /// </summary>
        private static Task<WebResult> SendAsync(string path, CancellationToken ct, bool binary, bool throwOnError, bool withHousehold = true)
        {
            var url = BuildUrl(path, withHousehold);
            return Task.Run(() =>
            {
                ct.ThrowIfCancellationRequested();
                var result = binary
                    ? GetBinary(url)
                    : new RestClientServiceHandler().MakeHttpsRequest(url, HttpsMethod.Get, string.Empty, "application/json");
                ct.ThrowIfCancellationRequested();
                if (throwOnError && !IsSuccess(result))
                {
                    throw new WebException("LifeHub request failed: " + path + " (" + (result == null ? "no answer" : ((int)result.HttpStatusCode).ToString()) + ")");
                }
                return result;
            }, ct);
        }

        /// <summary>
        /// The REST client reads answers as text; files are read as bytes, with the same auth
        /// headers.
        /// </summary>
        private static WebResult GetBinary(string url)
        {
            var endpoint = new Endpoint
            {
                Address = url,
                BasicHttpBinding = new BasicHttpBindingType
                {
                    Method = "GET",
                    Timeout = 30000,
                    Headers = new BasicHttpBindingTypeHeaders { ContentType = "application/json", Accept = MediaTypes.AnyMediaType },
                },
            };

            var authenticationService = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
            WebHeaderCollection authHeaders = null;
            authenticationService?.RequestAuthHeadersManaged(out authHeaders, false);
            if (authHeaders != null)
            {
                foreach (string key in authHeaders.AllKeys)
                    endpoint.BasicHttpBinding.CustomHeadersList.Add(key + ": " + authHeaders[key]);
            }

            return IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString()).GetResponse(endpoint, true);
        }

        internal static string BuildUrl(string path, bool withHousehold)
        {
            var baseUrl = Features.Default.LifeHubServiceURL;
            if (string.IsNullOrWhiteSpace(baseUrl))
                throw new InvalidOperationException("The LifeHub service address (LifeHubServiceURL) is not set.");

            var url = baseUrl.TrimEnd('/') + "/" + path;
            var householdId = GetActiveHouseholdId();
            if (withHousehold && !string.IsNullOrWhiteSpace(householdId))
                url += (url.Contains("?") ? "&" : "?") + "householdId=" + Uri.EscapeDataString(householdId);
            return url;
        }

        private static bool IsSuccess(WebResult result)
        {
            return result != null && (int)result.HttpStatusCode >= 200 && (int)result.HttpStatusCode < 300;
        }
    }
}

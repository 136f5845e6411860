/*
 * Decides whether a hotfix patch applies to this installation and, if so, returns its download
 * URL. IsHotfixPatchAllow builds a JSON URL from the patch version, the country, an INI stage
 * setting and the app version, then fetches it with a GET. It grants the patch when the app
 * version matches a listed release number or, failing that, when the cloud user id is among the
 * listed ids. Any exception is logged and the method returns false with an empty url.
 */
using System;
using Garmevo.Interface;
using System.Windows;
using CyroLix.Authentication;
using Garmevo.Interface.Net;
using EvmeFen.HotfixPatch.Model;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;
using Garmevo.Interface.IniReader;
using EvmeFen.Common.RestClient;

namespace EvmeFen.HotfixPatch
{
    public class HotfixPatchClientService
    {
        /// <summary>
        /// Relative path appended to the common application data folder to find the INI file whose
        /// StagePath entry selects the staging host.
        /// </summary>
        private const string GarmevoINIPath = @"\Quicken\Config\Garmevo.ini";
        public static bool IsHotfixPatchAllow(out string url)
        {
            bool res = false;
            url = string.Empty;
            string patchVersion = "";
            string currentHotFixPatchUrl = @"qw";
            try
            {
                var objAuth = IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Garmevo.Interface.Auth.IAuth");
                // When no auth service resolves, nothing is fetched and the method returns false.
                if (objAuth != null)
                {
                    patchVersion = objAuth.GetPatchVersion();
                    currentHotFixPatchUrl = currentHotFixPatchUrl + patchVersion + "/us/release/message/hotfix/hotfix.json";
                    // Any country other than "us" is sent to the "/ca" path. String.Replace swaps
                    // every "/us" occurrence in the URL built so far.
                    if(objAuth.GetCountryName()!=@"us")
                    {
                        currentHotFixPatchUrl = currentHotFixPatchUrl.Replace("/us", "/ca");
                    }
                    var ReadPatchPath = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + GarmevoINIPath).Read("StagePath", "Patch", "");
                    // An empty or missing StagePath in the Patch section selects the production
                    // host; any non-blank value selects the staging host.
                    if (string.IsNullOrWhiteSpace(ReadPatchPath))
                    {
                        currentHotFixPatchUrl = "https://download.vendor.example/windows/" + currentHotFixPatchUrl;
                    }
                    else
                    {
                        currentHotFixPatchUrl = "https://download-stage.vendor.example/windows/" + currentHotFixPatchUrl;
                    }
                    

                    // The version array needs at least three elements. A shorter array throws, and
                    // the catch below logs it before returning false.
                    int[] version = objAuth.GetQWVersion();
                    string strRelease = "release";
                    // When the second and third version parts are both 0, no lookup is made at
                    // all. For {5, 2, 1} the second part is 2 and the third is nonzero, so
                    // "release" becomes "beta/subscr". Every other case, for example {5, 1, 0} or
                    // {5, 2, 0}, becomes "release/subscr".
                    if (version[1] == 0 && version[2] == 0)
                    {
                        return false;
                    }
                    else if (version[1] == 2 && version[2] != 0)
                    {
                        currentHotFixPatchUrl = currentHotFixPatchUrl.Replace(strRelease, @"beta/subscr");
                    }
                    else
                    {
                        currentHotFixPatchUrl = currentHotFixPatchUrl.Replace(strRelease, @"release/subscr");
                    }

                    WebResult webRes = new WebResult();
                    HttpsMethod httpMethod = HttpsMethod.Get;
                    string strReqMethod = currentHotFixPatchUrl;

                    Endpoint endpoint = new Endpoint
                    {
                        Address = strReqMethod,
                        BasicHttpBinding = new BasicHttpBindingType
                        {
                            Method = httpMethod.ToString().ToUpper(),
                            Timeout = 30000,
                            Headers = new BasicHttpBindingTypeHeaders
                            {
                                ContentType = "application/json"
                            }
                        },
                    };
                    IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                    // httpMethod is fixed to Get above, so this branch always issues the GET. With
                    // a null result, responseContent stays empty and no patch is granted.
                    if (httpMethod == HttpsMethod.Get || httpMethod == HttpsMethod.Delete)
                        webRes = webResponse.GetResponse(endpoint, false);


                    string responseContent = string.Empty;
                    if (webRes != null)
                        responseContent = webRes.Response;
                    if (!string.IsNullOrWhiteSpace(responseContent))
                    {
                        HotfixPatchResponse hotfixResponse = JsonConvert.DeserializeObject<HotfixPatchResponse>(responseContent);
                        if (hotfixResponse != null)
                        {
                            // For example, {1,2,3} becomes "1.2.3".
                            string qwVersionString = String.Join(".", version);
                            // Release numbers are checked first. The first entry that
                            // MatchesRelease accepts against the dotted version supplies the URL.
                            if (hotfixResponse.Releasenumber != null)
                            {
                                foreach (var res1 in hotfixResponse.Releasenumber)
                                {
                                    if (HotfixPatchHelper.MatchesRelease(qwVersionString, res1))
                                    {
                                        url = hotfixResponse.Url;
                                        res = true;
                                        break;
                                    }
                                }
                            }
                            // The cloud user id list is consulted only when no release number
                            // matched, so a listed user gets the patch even on a version the
                            // document does not name.
                            if (!res)
                            {
                                if (hotfixResponse.Qcsid != null)
                                {
                                    ulong qcsId = objAuth.GetCloudUserId();
                                    foreach (var res2 in hotfixResponse.Qcsid)
                                    {
                                        if (res2 == qcsId)
                                        {
                                            url = hotfixResponse.Url;
                                            res = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var objErrorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                objErrorReport.LogData("HotfixPatchClientService::IsHotfixPatchAllow - Exception message" + ex.Message, logType.INFO);
            }
            return res;
        }        
    }
}

/*
 * Decides whether a hotfix patch applies to this client and, if so, passes the patch URL back
 * through the out parameter. IsHotfixPatchAllow reads the hotfix config and first tests the
 * running version against each release entry using MatchesRelease. If none matches, it falls back
 * to comparing the QCS user id against the configured id list. A match on either key records a
 * feature event naming that key. Exceptions are logged rather than thrown.
 */
using System;
using System.Linq;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.ClientConfig;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using CyroLix.Authentication;

namespace EvmeFen.HotfixPatch;

public class HotfixPatchHelper
{
  /// <summary>
  /// True when the release entry is the build number's leading whole components, so "1.2" matches
  /// "1.2.3" but not "11.2.3" or "2.1.2", and an empty entry matches nothing.
  /// </summary>
  internal static bool MatchesRelease(string buildNumber, string releaseEntry)
  {
    return (buildNumber + ".").StartsWith(releaseEntry + ".", StringComparison.Ordinal);
  }

  public static bool IsHotfixPatchAllow(out string url)
  {
    bool isAllow = false;
    url = string.Empty;
    try
    {
      var hotfix = ClientConfigHelper.Instance.GetHotfixConfig();
      if (hotfix != null)
      {
        IAuth authService = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
        // Without an auth service no version is available, so the method returns false before any
        // matching and url stays empty.
        if (authService == null)
        {
          return false;
        }
        int[] version = authService.GetQWVersion();
        // For example, a version of {1, 2, 3} becomes "1.2.3", which is the form MatchesRelease
        // compares against.
        string appBuildNumber = string.Join(".", version);
        if (hotfix.ReleaseNumber != null && hotfix.ReleaseNumber.Count > 0)
        {
          isAllow = hotfix.ReleaseNumber.Any(buildNumber => MatchesRelease(appBuildNumber, buildNumber));
          if (isAllow)
          {
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackFeatureEvent("hotfixPatchMatch;matchKey:releaseNumber");
            url = hotfix.Url;
          }
        }
        // The QCS id check runs only after release matching has failed, so a release match takes
        // precedence and only one event is tracked.
        if (!isAllow && hotfix.QcsId != null && hotfix.QcsId.Count > 0)
        {
          ulong qcsId = QCSDataSetID.GetQCSUserId();
          if (hotfix.QcsId.Any(id => id == qcsId))
          {
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackFeatureEvent("hotfixPatchMatch;matchKey:qcsId");
            url = hotfix.Url;
            isAllow = true;
          }
        }
      }
    }
    catch (Exception e)
    {
      // The method then returns whatever isAllow held when the exception was thrown.
      IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"HotfixPatchClientService::IsHotfixPatchAllow - Exception message{e.Message}");
    }
    return isAllow;
  }
}

/*
 * Builds semicolon-separated event strings out of key:value pairs and sends them to the behavior
 * tracker, which is resolved from the IoC container on each call. Any failure is swallowed, so
 * tracking never disturbs the caller.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;

namespace EvmeFen.EntityDashboard
{
	internal static class CfeMixpanel
	{
		/// <summary>
		/// Formats one pair. For example, Prop("type", "card") gives ";type:card". A null value
		/// gives an empty string, so the key is left out entirely, while an empty value still
		/// yields ";type:".
		/// </summary>
		private static string Prop(string key, string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return ";" + key + ":" + value;
		}

		/// <summary>
		/// The event starts with cfe:userAction, followed by the non-null pairs in fixed order. For
		/// example, ("Tab", "Card", "click") gives
		/// cfe:userAction;component:Tab;type:Card;subtype:click. The empty catch drops failures
		/// from both resolving the tracker and sending.
		/// </summary>
		internal static void Track(string component, string type, string subtype, string name = null)
		{
			try
			{
				IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
				behaviorTracker.TrackUserEvent("cfe:userAction" + Prop("component", component) + Prop("type", type) + Prop("subtype", subtype) + Prop("name", name));
			}
			catch
			{
			}
		}

		internal static void Track(string component, string type, string subtype, string name, string status)
		{
			try
			{
				IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
				behaviorTracker.TrackUserEvent("cfe:userAction" + Prop("component", component) + Prop("type", type) + Prop("subtype", subtype) + Prop("name", name) + Prop("status", status));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Appends the caller-named pair only when both key and value are non-null, so a null key
		/// with a value drops the pair.
		/// </summary>
		internal static void Track(string component, string type, string subtype, string name, string extraKey, string extraValue)
		{
			try
			{
				IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
				behaviorTracker.TrackUserEvent("cfe:userAction" + Prop("component", component) + Prop("type", type) + Prop("subtype", subtype) + Prop("name", name) + ((extraKey != null && extraValue != null) ? (";" + extraKey + ":" + extraValue) : string.Empty));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Uses its own event name instead of cfe:userAction and always ends with the fixed
		/// client_type pair, even when action is null.
		/// </summary>
		internal static void TrackDatasetSharing(string action)
		{
			try
			{
				IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
				behaviorTracker.TrackUserEvent("datasetSharing" + Prop("action", action) + ";client_type:Garmevo Desktop Windows");
			}
			catch
			{
			}
		}
	}
}

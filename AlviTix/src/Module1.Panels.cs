using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Interop;

/// <summary>
/// The panels the host makes in its windows, each kept in the field its bridge functions read, and
/// the setters through which the bonds and entity panels' user actions reach the host.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Hosts the panel as a child window of hwndParent, placed later by the host.
    /// </summary>
    private static unsafe HwndSource HostPanel(HWND__* hwndParent, string name, System.Windows.Media.Visual panel)
    {
        HwndSourceParameters parameters = new HwndSourceParameters(name)
        {
            ParentWindow = new IntPtr((void*)hwndParent),
            WindowStyle = HostedWindowStyle,
            PositionX = 0,
            PositionY = 0,
            Width = 100,
            Height = 100
        };
        HwndSource source = new HwndSource(parameters);
        source.RootVisual = panel;
        return source;
    }

    /// <summary>
    /// The browser panel the host drives without an id (NavigateWebViewBack, ReloadWebView, ...).
    /// Like the other creators: a null parent returns null without creating anything; otherwise
    /// the new panel's window handle goes back to the host.
    /// </summary>
    internal static unsafe HWND__* CreateWebViewBrowserView(HWND__* hwndParent)
    {
        if (hwndParent == null)
        {
            return null;
        }

        AlviTix.Globals.WebViewBrowserPanel = new EvmeFen.WebViewBrowser.WebViewBrowser();
        return (HWND__*)HostPanel(hwndParent, "WebViewBrowser_View", AlviTix.Globals.WebViewBrowserPanel).Handle.ToPointer();
    }

    /// <summary>
    /// The account discovery screen (Show/HideAccountDiscovery) with the host's discovered
    /// accounts as JSON, a plain null-terminated char pointer; null or empty gives no rows.
    /// </summary>
    internal static unsafe HWND__* CreateAccountDiscoveryView(HWND__* hwndParent, sbyte* accountDiscoveryData)
    {
        if (hwndParent == null)
        {
            return null;
        }

        DashboardHandler.AddAccountGlobals.accountDiscoveryScreen = new EvmeFen.AddAccount.Views.AccountDiscovery(new string(accountDiscoveryData));
        DashboardHandler.AddAccountGlobals.gHwndAddAccountSource = HostPanel(hwndParent, "AccountDiscovery_View", DashboardHandler.AddAccountGlobals.accountDiscoveryScreen);
        return (HWND__*)DashboardHandler.AddAccountGlobals.gHwndAddAccountSource.Handle.ToPointer();
    }

    /// <summary>
    /// The retail order banner of the register (SetRocBannerLargeFontMode).
    /// </summary>
    internal static unsafe HWND__* CreateRocBannerView(HWND__* hwndParent, [MarshalAs(UnmanagedType.U1)] bool isLargeFont)
    {
        if (hwndParent == null)
        {
            return null;
        }

        AlviTix.Globals.ROCBannerMainPanel = new EvmeFen.RetailOrderCategorization.Views.ROCRegisterBanner(isLargeFont);
        return (HWND__*)HostPanel(hwndParent, "ROCBanner_View", AlviTix.Globals.ROCBannerMainPanel).Handle.ToPointer();
    }

    /// <summary>
    /// The LifeHub tab (SetLifeHubSubscriberMode).
    /// </summary>
    internal static unsafe HWND__* CreateLifeHubView(HWND__* hwndParent, [MarshalAs(UnmanagedType.U1)] bool isSubscriber)
    {
        if (hwndParent == null)
        {
            return null;
        }

        AlviTix.Globals.lifeHubMainPanel = new EvmeFen.LifeHub.Views.LifeHubMainPanel(isSubscriber);
        return (HWND__*)HostPanel(hwndParent, "LifeHub_View", AlviTix.Globals.lifeHubMainPanel).Handle.ToPointer();
    }

    /// <summary>
    /// The home dashboard (UpdateDashboardWindowPosition and the dashboard functions) is a window
    /// of its own, owned by the host's window rather than a child of it: DashboardHelper opens it,
    /// and the host places it.
    /// </summary>
    internal static unsafe HWND__* CreateDashboardView(HWND__* hwndParent)
    {
        if (hwndParent == null)
        {
            return null;
        }

        DashboardHandler.DashboardGlobals.dashboardMainPanel = EvmeFen.Dashboard.Helper.DashboardHelper.Instance.CreateDashboardMainPanel(new IntPtr((void*)hwndParent));
        return (HWND__*)new WindowInteropHelper(DashboardHandler.DashboardGlobals.dashboardMainPanel).Handle.ToPointer();
    }

    /// <summary>
    /// The application banner for the host's banner id; building it gives ApplicaitonBannerHelper
    /// the instance that RefreshBannerMessage refreshes.
    /// </summary>
    internal static unsafe HWND__* CreateApplicationBannerView(HWND__* hwndParent, int bannerId)
    {
        if (hwndParent == null)
        {
            return null;
        }

        return (HWND__*)HostPanel(hwndParent, "ApplicationBanner_View", new EvmeFen.ApplicaitonBanner.ApplicationBanner(bannerId)).Handle.ToPointer();
    }

    /// <summary>
    /// The native signatures of the host's callbacks, one for each delegate type the panels call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void HostCallback();

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void HostIntCallback(int value);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void HostTwoIntCallback(int first, int second);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void HostThreeIntCallback(int first, int second, int third);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void HostSevenIntCallback(int first, int second, int third, int fourth, int fifth, int sixth, int seventh);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void HostBoolCallback([MarshalAs(UnmanagedType.U1)] bool value);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void HostFourBoolCallback([MarshalAs(UnmanagedType.U1)] bool first, [MarshalAs(UnmanagedType.U1)] bool second, [MarshalAs(UnmanagedType.U1)] bool third, [MarshalAs(UnmanagedType.U1)] bool fourth);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void HostTextCallback([MarshalAs(UnmanagedType.LPStr)] string text);

    private static readonly Dictionary<Type, Type> HostCallbackTypes = new Dictionary<Type, Type>
    {
        { typeof(Action), typeof(HostCallback) },
        { typeof(Action<int>), typeof(HostIntCallback) },
        { typeof(Action<int, int>), typeof(HostTwoIntCallback) },
        { typeof(Action<int, int, int>), typeof(HostThreeIntCallback) },
        { typeof(Action<int, int, int, int, int, int, int>), typeof(HostSevenIntCallback) },
        { typeof(Action<bool>), typeof(HostBoolCallback) },
        { typeof(Action<bool, bool, bool, bool>), typeof(HostFourBoolCallback) },
        { typeof(Action<string>), typeof(HostTextCallback) }
    };

    /// <summary>
    /// The panel's delegate of the given type that calls the host's function pointer (null for a
    /// null pointer).
    /// </summary>
    private static unsafe Delegate HostAction(Type actionType, void* callback)
    {
        if (callback == null)
        {
            return null;
        }

        Delegate host = Marshal.GetDelegateForFunctionPointer((IntPtr)callback, HostCallbackTypes[actionType]);
        return Delegate.CreateDelegate(actionType, host, "Invoke");
    }

    /// <summary>
    /// The bonds panel's callbacks: each wraps the host's function pointer (null clears it) into
    /// its BondsHost delegate, kept alive in its field until ResetBondsState.
    /// </summary>
    internal static unsafe void SetEditBondCallback(void* callback)
    {
        editBondCallback = HostAction(typeof(Action<int>), callback);
        EvmeFen.Bonds.BondsHost.OnEditBond = (Action<int>)editBondCallback;
    }

    internal static unsafe void SetEditBondTransactionCallback(void* callback)
    {
        editBondTransactionCallback = HostAction(typeof(Action<int, int>), callback);
        EvmeFen.Bonds.BondsHost.OnEditBondTransaction = (Action<int, int>)editBondTransactionCallback;
    }

    internal static unsafe void SetSaveBondDisplayModesCallback(void* callback)
    {
        saveBondDisplayModesCallback = HostAction(typeof(Action<int, int, int, int, int, int, int>), callback);
        EvmeFen.Bonds.BondsHost.OnSaveBondDisplayModes = (Action<int, int, int, int, int, int, int>)saveBondDisplayModesCallback;
    }

    internal static unsafe void SetSaveBondIncomeSettingsCallback(void* callback)
    {
        saveBondIncomeSettingsCallback = HostAction(typeof(Action<int, int, int>), callback);
        EvmeFen.Bonds.BondsHost.OnSaveBondIncomeSettings = (Action<int, int, int>)saveBondIncomeSettingsCallback;
    }

    internal static unsafe void SetSaveBondMaturitySettingsCallback(void* callback)
    {
        saveBondMaturitySettingsCallback = HostAction(typeof(Action<int, int>), callback);
        EvmeFen.Bonds.BondsHost.OnSaveBondMaturitySettings = (Action<int, int>)saveBondMaturitySettingsCallback;
    }

    /// <summary>
    /// Sets the entity dashboard callback of that name (one of EntityDashboardHost's On* delegates,
    /// e.g. "OnManageEntities", as a plain null-terminated char pointer) to the host's function
    /// pointer, wrapped in the delegate's own type; a null pointer clears it, an unknown name sets
    /// nothing. The delegate is kept alive in that field until EntityDashboardHost.Destroy clears it.
    /// </summary>
    internal static unsafe void SetEntityDashboardCallback(sbyte* name, void* callback)
    {
        System.Reflection.FieldInfo field = typeof(EvmeFen.EntityDashboard.EntityDashboardHost).GetField(new string(name));
        if (field != null)
        {
            field.SetValue(null, HostAction(field.FieldType, callback));
        }
    }
}

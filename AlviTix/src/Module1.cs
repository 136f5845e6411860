internal partial class Module1
{
    /// <summary>
    /// GetKeyState returns a short whose high bit (0x8000) is set while the given virtual key is
    /// held down. HandleTabKeyMessage uses it to read the Shift key. Every import in this group is
    /// StdCall and sets SetLastError, so Marshal.GetLastWin32Error reports this call's own error.
    /// Each also carries SuppressUnmanagedCodeSecurity, which skips the runtime's unmanaged-code
    /// permission stack walk on every call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetKeyState", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern short GetKeyState(int p0);

    /// <summary>
    /// EnterCriticalSection blocks until the calling thread owns the section. The structure must
    /// have been through InitializeCriticalSection first. It must also stay at a fixed address for
    /// its whole life, because the import takes a raw pointer rather than a marshalled copy. Each
    /// Enter needs a matching LeaveCriticalSection on the same thread.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "EnterCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

    /// <summary>
    /// SetFocus gives keyboard focus to the window and returns the window that had focus before, or
    /// null. HandleTabKeyMessage does not use that return value.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetFocus", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* SetFocus(HWND__* p0);

    /// <summary>
    /// LeaveCriticalSection releases one level of ownership taken by EnterCriticalSection. A thread
    /// that entered twice must leave twice before another thread can enter.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "LeaveCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

    /// <summary>
    /// GetWindowLongA reads a 32-bit value stored with the window. FindNextFocusableWindow passes
    /// -16 (GWL_STYLE) to fetch the style bits and test the WS_TABSTOP bit.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowLongA", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetWindowLongA(HWND__* p0, int p1);

    /// <summary>
    /// WideCharToMultiByte converts UTF-16 text to a multibyte code page. Its arguments are: code
    /// page, flags, source pointer and character count, destination buffer and its byte size,
    /// default character, and a flag telling whether the default was used. A count of -1 means the
    /// source is null-terminated. A destination size of 0 makes the call return the required byte
    /// count instead of writing.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "WideCharToMultiByte", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    /// <summary>
    /// InitializeCriticalSection must run once on a structure before any Enter or Leave on it.
    /// Initializing a section that is in use is not allowed by the Win32 contract.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "InitializeCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);

    /// <summary>
    /// SetWindowPos arguments are: window, window to insert after, x, y, width, height and SWP
    /// flags. It returns nonzero on success. SetWebViewBounds is the caller in this class.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowPos", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6);

    /// <summary>
    /// ShowWindow takes a show command; ShowWebViewWindow passes 5 (SW_SHOW) or 0 (SW_HIDE). The
    /// return value reports whether the window was visible before the call, not whether the call
    /// succeeded.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ShowWindow", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ShowWindow(HWND__* p0, int p1);

    /// <summary>
    /// InterlockedIncrement atomically adds one to the int at the pointer and returns the new
    /// value. The target must not move during the call, so it has to be pinned or live in unmanaged
    /// memory.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "InterlockedIncrement", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int InterlockedIncrement(int* p0);

    /// <summary>
    /// GetWindow returns the window in the given relation, or null when there is none.
    /// FindNextFocusableWindow uses relations 0 (first sibling), 1 (last sibling), 2 (next) and 3
    /// (previous).
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindow", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* GetWindow(HWND__* p0, uint p1);

    /// <summary>
    /// Sleep suspends the calling thread for the given number of milliseconds. Called on a UI
    /// thread, it also stops that thread's message processing for that time.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// U1 marshalling makes the bool travel as a single byte, 0 or 1, matching a one-byte C++ bool
    /// rather than a four-byte BOOL. The same attribute appears on every bool return and bool
    /// parameter below. Those signatures must keep it, or native callers would read or write the
    /// wrong width.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsWpfTypeInitializationHealthy()
    {
        // The answer comes entirely from the bill-pay helper singleton; nothing is cached here, so
        // each call asks again.
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.IsWpfTypeInitializationHealthy();
    }

    internal static void RefreshMCPAppBannerMessage()
    {
        // Forwards to the banner helper singleton with no arguments; any refresh logic lives
        // there.
        EvmeFen.MCPBanner.ViewModel.MCPBannerHelper.Instance.RefreshMCPAppBannerMessage();
    }

    internal static void SetRocBannerLargeFontMode([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isLargeFont)
    {
        // The panel in Globals exists only after the banner has been created. Before that, the
        // call is dropped rather than stored, so a panel created later does not receive this mode
        // from this call.
        if (AlviTix.Globals.ROCBannerMainPanel != null)
        {
            AlviTix.Globals.ROCBannerMainPanel.ApplyLargeFontMode(isLargeFont);
        }
    }

    internal static void SetLifeHubSubscriberMode([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isSubscriber)
    {
        // Same guard as the banner case: while lifeHubMainPanel is null, the subscriber mode is
        // discarded. Callers that need it applied must call again once the panel exists.
        if (AlviTix.Globals.lifeHubMainPanel != null)
        {
            AlviTix.Globals.lifeHubMainPanel.SetSubscriberMode(isSubscriber);
        }
    }

    internal static void ResetBillPayVariables()
    {
        // Resets state held inside the bill-pay helper singleton. This wrapper adds no checks, so
        // it can be called whether or not bill pay has been used.
        Garmevo.BillPay.Helper.BillPayHelper.Instance.ResetVariables();
    }

    internal static void LaunchBillPayGetStartedPage()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchGetStartedPage();
    }

    internal static void LaunchNewBillPayIntroduction()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchIntroductionNewBillPayPage();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool LaunchNewRPSIntroduction()
    {
        // The bool comes straight from LaunchIntroductionNewRPSPage; this wrapper adds no meaning
        // of its own to true or false.
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchIntroductionNewRPSPage();
    }

    internal static void LaunchNewBillPaySlideShow()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchNewBillPaySlideShow();
    }

    internal static void LaunchCreditScoreInformationDialog()
    {
        EvmeFen.CreditScore.CreditScoreHelper.Instance.LaunchCreditScoreInformationDialog();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool LaunchCsvExportInfoDialog([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool showErrorInfo)
    {
        // A static helper is used, so no singleton is touched. showErrorInfo and the returned bool
        // both pass through unchanged.
        return EvmeFen.CSV_Export.Helpers.CSVImportInformationHelper.LaunchCSVExportInfoDialog(showErrorInfo);
    }

    internal static void DisplayManageToolbarReport()
    {
        EvmeFen.Reports.Helpers.ReportsAndGraphsCenterHelper.Instance.DisplayManageToolbarReport();
    }

    internal static void LaunchBvaSetupFlow(int bid)
    {
        // The int id is forwarded as is; no range or existence check happens here.
        Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchBVASetupFlow(bid);
    }

    internal static void RefreshBillHistory()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.RefreshBillHistoryEvent();
    }

    internal static void LaunchAddBillerDialog(uint billerQid, int ActionType)
    {
        // billerQid stays unsigned and ActionType stays a plain int. Valid values for either are
        // decided inside the helper.
        Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchAddBillerDialog(billerQid, ActionType);
    }

    internal static void PrepareForUpdateBillers()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.PrepareForUpdateBillers();
    }

    internal static AlviTix.eBillsUpdateStatus UpdateBillers()
    {
        // The helper's result is cast to AlviTix.eBillsUpdateStatus by numeric value, so both
        // sides must keep the same numbering. A number with no matching member passes through as
        // an unnamed enum value instead of failing.
        return (AlviTix.eBillsUpdateStatus)Garmevo.BillPay.Helper.BillPayHelper.Instance.UpdateBillers();
    }

    internal static void RefreshBillDashboard()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.RefreshBillDashBoard();
    }

    internal static void SetBottomPanelBackgroundColor(uint colorCode)
    {
        // The packed color is stored as a raw uint in the shared FeaturesData singleton. It is not
        // converted or checked, so its channel order is whatever the reader of
        // BackgroundColorForBottomPanel expects.
        Garmevo.Interface.Data.FeaturesData.Instance.BackgroundColorForBottomPanel = colorCode;
    }

    internal static void LaunchPwrdResetDialog()
    {
        EvmeFen.PasswordResetHandler.Helper.PasswordResetHelper.Instance.LaunchpwrdRDialog();
    }

    internal static void LaunchTxnPwdResetDialog()
    {
        EvmeFen.PasswordResetHandler.Helper.PasswordResetHelper.Instance.LaunchTxnpwdRDialog();
    }

    internal static EvmeFen.PasswordResetHandler.Helper.eDataFilePassword GetPasswordResetResult()
    {
        // Reads the last stored outcome; reading it does not clear it, so repeated calls return
        // the same value until the helper changes it.
        return EvmeFen.PasswordResetHandler.Helper.PasswordResetHelper.Instance.PasswordResetResult;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GetTxnPasswordResetResult()
    {
        return EvmeFen.PasswordResetHandler.Helper.PasswordResetHelper.Instance.TxnPasswordResetResult;
    }

    internal static void SetTxnPasswordResetState([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bState)
    {
        // The result flag is cleared before the reset flag is set. Anyone calling
        // GetTxnPasswordResetResult afterwards sees false until the helper records a new outcome.
        // bState itself goes only into TxnPwdReset.
        EvmeFen.PasswordResetHandler.Helper.PasswordResetHelper.Instance.TxnPasswordResetResult = false;
        EvmeFen.PasswordResetHandler.Helper.PasswordResetHelper.Instance.TxnPwdReset = bState;
    }

    internal static void SetQcsDataSetId(ulong dataSetId)
    {
        // Reading Instance and discarding it runs whatever initialization the singleton getter
        // performs before the static setter is called. Without this line, SetQCSDataSetID would
        // run without that step.
        _ = CyroLix.Authentication.QCSDataSetID.Instance;
        CyroLix.Authentication.QCSDataSetID.SetQCSDataSetID(dataSetId);
    }

    internal static void SetQcsUserId(ulong userId)
    {
        // Same order as SetQcsDataSetId: touch the singleton, then call the static setter, here
        // for the user id.
        _ = CyroLix.Authentication.QCSDataSetID.Instance;
        CyroLix.Authentication.QCSDataSetID.SetQCSUserId(userId);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsSingleProduct()
    {
        // No null check on Instance here, unlike ResetProductCache; a null singleton would throw
        // NullReferenceException.
        return UserProfileManager.RestClient.UPSRestClientService.Instance.IsSingleProduct();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsWinBackUser()
    {
        return UserProfileManager.RestClient.UPSRestClientService.Instance.IsWinBackUser();
    }

    internal static void ResetProductCache()
    {
        // This is the only UPS client wrapper that checks Instance for null. When the client does
        // not exist, the reset is skipped rather than throwing.
        if (UserProfileManager.RestClient.UPSRestClientService.Instance != null)
        {
            UserProfileManager.RestClient.UPSRestClientService.Instance.ResetProductCache();
        }
    }

    internal static unsafe void ShowAboutQuickenDialog(std.basic_string* skuFullName)
    {
        sbyte* skuText;
        // The int 20 bytes into the std::string object is its capacity. When it is 16 or more, the
        // text lives in a separate allocation whose address is the object's first field. Otherwise
        // the characters sit inline at the start of the object. For example, capacity 15 means a
        // short name such as "Deluxe" is stored inline, while capacity 31 means the first
        // pointer-sized field points to the text. These offsets assume the 32-bit layout: a
        // 16-byte buffer followed by size and capacity fields.
        if (16 <= *(int*)((nint)skuFullName + 20))
        {
            skuText = *(sbyte**)skuFullName;
        }
        else
        {
            skuText = (sbyte*)skuFullName;
        }

        // new string copies bytes up to the first zero byte, so the managed string stays valid
        // after the native object is freed. The std::string only has to live until this line runs.
        EvmeFen.About.AboutGarmevoHelper.Instance.ShowAboutGarmevoDialog(new string(skuText));
    }

    internal static unsafe void ShowAboutQuickenStatsDialog(std.basic_string* qknStats, std.basic_string* moreInfo)
    {
        sbyte* statsText;
        sbyte* moreInfoText;
        // Each argument is resolved independently with the same capacity test, so one string may
        // be inline while the other is on the heap.
        if (16 <= *(int*)((nint)moreInfo + 20))
        {
            moreInfoText = *(sbyte**)moreInfo;
        }
        else
        {
            moreInfoText = (sbyte*)moreInfo;
        }

        if (16 <= *(int*)((nint)qknStats + 20))
        {
            statsText = *(sbyte**)qknStats;
        }
        else
        {
            statsText = (sbyte*)qknStats;
        }

        // Extraction order does not matter, but argument order does: the stats text goes first and
        // the extra info second.
        EvmeFen.About.AboutGarmevoHelper.Instance.ShowAboutGarmevoStatsDialog(new string(statsText), new string(moreInfoText));
    }

    internal static void ShowResetCloudMessage()
    {
        EvmeFen.ResetCloudMessageBox.ResetCloudMsgHelper.Instance.ShowResetCloudMsg();
    }

    internal static void ShowSearchBoxDialog()
    {
        EvmeFen.SearchBox.SearchBoxHelper.Instance.ShowSearchBoxDialog();
    }

    internal static void ShowAddAccountDialog()
    {
        EvmeFen.AddAccount.AddAccountHelper.Instance.ShowAddAccountDialog();
    }

    internal static unsafe void ShowMultiAggUserInfoDialog(int aggregatorType, ulong institutionId, std.basic_string* institutionName, std.basic_string* cpInstitutionId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isInReauthorizeFlow, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isInBidMigrationFlow, ulong institutionLoginId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isInActivationFlow)
    {
        sbyte* nameText, cpIdText;
        // Only the two std::string arguments need the capacity test. The numeric ids and the three
        // flow flags are forwarded untouched.
        if (16 <= *(int*)((nint)cpInstitutionId + 20))
        {
            cpIdText = *(sbyte**)cpInstitutionId;
        }
        else
        {
            cpIdText = (sbyte*)cpInstitutionId;
        }

        if (16 <= *(int*)((nint)institutionName + 20))
        {
            nameText = *(sbyte**)institutionName;
        }
        else
        {
            nameText = (sbyte*)institutionName;
        }

        // Name comes before the cp id in the call, even though they were resolved in the other
        // order; swapping them would silently exchange the two values.
        EvmeFen.AddAccount.AddAccountHelper.Instance.ShowMultiAggUserInfoDialog(aggregatorType, institutionId, new string(nameText), new string(cpIdText), isInReauthorizeFlow, isInBidMigrationFlow, institutionLoginId, isInActivationFlow);
    }

    internal static void ShowInvestmentDialog([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool showOnlySimpleInvesting)
    {
        EvmeFen.AddAccount.AddAccountHelper.Instance.ShowInvestmentDialog(showOnlySimpleInvesting);
    }

    internal static void ShowLoanDialog([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool fromAdvancedFlow)
    {
        EvmeFen.AddAccount.AddAccountHelper.Instance.ShowLoanDialog(fromAdvancedFlow);
    }

    internal static unsafe void ShowSyncLogViewerDialog(std.basic_string* SyncLogFile)
    {
        sbyte* fileText;
        // The sync log path arrives as a std::string and is resolved with the same inline-or-heap
        // test before it is copied into a managed string.
        if (16 <= *(int*)((nint)SyncLogFile + 20))
        {
            fileText = *(sbyte**)SyncLogFile;
        }
        else
        {
            fileText = (sbyte*)SyncLogFile;
        }

        EvmeFen.SyncLogViewer.SyncLogViewerHelper.Instance.ShowSyncLogViewerDialog(new string(fileText));
    }

    internal static void ShowMigrationDialog()
    {
        EvmeFen.Migration.Helpers.MigrationQuickenHelper.Instance.ShowMigrationDialog();
    }

    internal static unsafe void ShowAboutQuickenValidator(std.basic_string* buildVersionString)
    {
        sbyte* versionText;
        // Same inline-or-heap resolution for the build version text before it is handed to the
        // validator variant of the About dialog.
        if (16 <= *(int*)((nint)buildVersionString + 20))
        {
            versionText = *(sbyte**)buildVersionString;
        }
        else
        {
            versionText = (sbyte*)buildVersionString;
        }

        EvmeFen.About.AboutGarmevoHelper.Instance.ShowAboutGarmevoValidator(new string(versionText));
    }

    internal static unsafe void ShowAboutQuickenConverter(std.basic_string* buildVersionString)
    {
        sbyte* versionText;
        // Identical to the validator path except for the target dialog; the version string is
        // copied, so the native string may be freed after the call.
        if (16 <= *(int*)((nint)buildVersionString + 20))
        {
            versionText = *(sbyte**)buildVersionString;
        }
        else
        {
            versionText = (sbyte*)buildVersionString;
        }

        EvmeFen.About.AboutGarmevoHelper.Instance.ShowAboutGarmevoConverter(new string(versionText));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsAuthSessionValid()
    {
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.IsAuthSessionValid();
    }

    internal static void ShowQuickenMobileTourWindow([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool IsAcctSynced)
    {
        EvmeFen.MobileandAlerts.MobileandAlertsHelper.Instance.ShowQuickenMobileTourWindow(IsAcctSynced);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ShowDatasetRenameDialog(ulong currentDatasetId, std.basic_string* datasetName, std.basic_string* datafilename, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool showDatasetId)
    {
        sbyte* nameText, fileNameText;
        // Both strings are resolved before the call. The dataset id and the showDatasetId flag
        // pass through, and the helper's bool is returned unchanged.
        if (16 <= *(int*)((nint)datafilename + 20))
        {
            fileNameText = *(sbyte**)datafilename;
        }
        else
        {
            fileNameText = (sbyte*)datafilename;
        }

        if (16 <= *(int*)((nint)datasetName + 20))
        {
            nameText = *(sbyte**)datasetName;
        }
        else
        {
            nameText = (sbyte*)datasetName;
        }

        return EvmeFen.Datasets.Helper.DatasetsHelper.ShowDatasetRenameDialog(currentDatasetId, new string(nameText), new string(fileNameText), showDatasetId);
    }

    internal static void CloseQuickenBusinessTourWindow()
    {
        EvmeFen.BusinessTour.BusinessWelcomeScreenHelper.Instance.CloseGarmevoBusinessTourWindow();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsBankLoginWindowForceClosed()
    {
        return EvmeFen.WebLinks.Helper.BankLoginHelper.Instance.IsBankLoginWindowForceClosed();
    }

    internal static unsafe void ShowFeedbackDialog(sbyte* userData, int indexCategory)
    {
        // This entry takes a plain null-terminated char pointer rather than a std::string, so no
        // capacity test is needed. The third argument is always false here.
        EvmeFen.Feedback.FeedbackHelper.ShowFeedbackDialog(new string(userData), indexCategory, false);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsUserSignedIn()
    {
        return EvmeFen.Tsm.TsmHelper.IsUserSignedIn();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetApplicationInstance(HWND__* appMainWindow)
    {
        // The native window pointer is wrapped in an IntPtr with the same value; no ownership
        // passes, and the helper only receives the handle.
        nint mainWindow = new System.IntPtr((void*)appMainWindow);
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.SetApplicationInstance(mainWindow);
    }

    internal static void ShowMigrateToNewBillPayDialog()
    {
        EvmeFen.MigrateToNewBillPayHelper.MigrateToNewBillPayHelper.ShowMigrateToNewBillPayDialog();
    }

    internal static unsafe void AddMessageData(int messageQueueId, int messageId, std.basic_string* messageData)
    {
        sbyte* dataText;
        // The message text is resolved from the std::string and copied before being queued, so the
        // queue never holds a pointer into native memory.
        if (16 <= *(int*)((nint)messageData + 20))
        {
            dataText = *(sbyte**)messageData;
        }
        else
        {
            dataText = (sbyte*)messageData;
        }

        EvmeFen.MessageQueue.MessageQueue.Instance.AddMessageData(messageQueueId, messageId, new string(dataText));
    }

    internal static int ShowC2RMessage(EvmeFen.UserMessage.C2RType eC2RMsgType)
    {
        // The helper's bool is turned into 1 or 0 for callers that expect an int result.
        return EvmeFen.UserMessage.C2REnaleMessageHelper.ShowMessage(eC2RMsgType) ? 1 : 0;
    }

    internal static void RefreshBillDashboardUIElements()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.RefreshBillDashBoardUIElements();
    }

    internal static void RefreshBannerMessage(int bannerId)
    {
        EvmeFen.ApplicaitonBanner.ApplicaitonBannerHelper.Instance.RefreshBannerMessage(bannerId);
    }

    internal static void GetClientConfig()
    {
        // The three arguments are fixed: "WINDOWS", false and false on every call, so callers of
        // this wrapper cannot vary them.
        EvmeFen.ClientConfig.ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, false);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsOfxRedirectEnabled()
    {
        return EvmeFen.ClientConfig.ClientConfigHelper.Instance.IsOfxRedirectEnabled();
    }

    internal static void PopulateQcsId()
    {
        // Forwards to the id-population singleton with no arguments; any dependency on
        // SetQcsDataSetId or SetQcsUserId lies inside that helper.
        EvmeFen.QCSIDPopulation.qcsidPoplulate.Instance.PopulateQCSID();
    }

    /// <summary>
    /// Walks the siblings of wnd in z-order, forward or backward, wrapping at the ends, and returns
    /// the first sibling with the WS_TABSTOP style. It returns null when the walk comes back to wnd
    /// without finding one. For example, with siblings A, B, C, wnd = B, forward, and only A a tab
    /// stop: C fails, the end is reached, the walk restarts at A, and A is returned.
    /// </summary>
    internal static unsafe HWND__* FindNextFocusableWindow(HWND__* wnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool forward)
    {
        HWND__* candidate = wnd;
        HWND__* result = null;
        while (true)
        {
            // Relation 2 is the next sibling and 3 the previous one, so forward moves down the
            // z-order list and backward moves up it.
            candidate = GetWindow(candidate, forward ? 2u : 3u);
            if (candidate == null)
            {
                // Running off either end of the list restarts from the first sibling (forward) or
                // the last (backward), measured from wnd. This makes the search circular.
                candidate = GetWindow(wnd, forward ? 0u : 1u);
            }

            // Reaching wnd again means every sibling was checked, so the loop ends and result
            // stays null. This is the only exit when no tab stop exists.
            if (candidate == wnd)
            {
                break;
            }

            // -16 selects the window style, and 0x10000 (65536) is WS_TABSTOP. Only windows with
            // that bit count as focus targets; visibility and enabled state are not checked here.
            if ((GetWindowLongA(candidate, -16) & 65536) == 65536)
            {
                result = candidate;
                if (candidate != null)
                {
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// The signature matches the WPF HwndSourceHook delegate: hwnd, message, wParam, lParam and a
    /// ref handled flag. It answers just two messages and lets all others pass.
    /// </summary>
    internal static unsafe nint HandleTabKeyMessage(System.IntPtr hwnd, int msg, System.IntPtr wParam, nint lParam, ref bool handled)
    {
        // 135 is WM_GETDLGCODE. Replying with 0x87 combines DLGC_WANTARROWS, DLGC_WANTTAB,
        // DLGC_WANTALLKEYS and DLGC_WANTCHARS. This makes the dialog manager deliver Tab and other
        // keys to this window, and setting handled stops further processing.
        if (msg == 135)
        {
            handled = true;
            return new System.IntPtr(135);
        }

        // 258 is WM_CHAR, and wParam 9 is the Tab character. Other characters fall through with
        // handled left unchanged.
        if (msg == 258 && wParam.ToInt32() == 9)
        {
            handled = true;
            // Virtual key 16 is Shift. When it is down, GetKeyState returns a value with the top
            // bit set, such as -128, so the masked value equals 0x8000 and forward becomes false.
            // Shift+Tab therefore moves backward.
            bool forward = (ushort)(GetKeyState(16) & 32768) != 32768;
            HWND__* next = FindNextFocusableWindow((HWND__*)hwnd.ToPointer(), forward);
            // When no sibling has a tab stop, focus stays where it is, but the message is still
            // marked handled.
            if (next != null)
            {
                SetFocus(next);
            }
        }

        // Zero is returned both for the handled Tab and for unrelated messages. For the unrelated
        // ones, handled was never set, so the host keeps processing them.
        return System.IntPtr.Zero;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsValidWhatsNewConfiguration()
    {
        return EvmeFen.WhatsNewInQuicken.UtilityWhatsNew.IsValidConfiguration();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SwitchToFeatureWhatsNew()
    {
        // The bool from SwitchToFeatureWhatsNew is returned as is; whether a switch happened is
        // defined only by the helper.
        return EvmeFen.WhatsNewInQuicken.UtilityWhatsNew.SwitchToFeatureWhatsNew();
    }

    internal static void LaunchAddOnlineBillerDialog()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchAddOnlineBillerDialog();
    }

    internal static void LaunchCopyBbpPayeeInfoDialog()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchCopyBBPPayeeInfoDialog();
    }

    internal static void LaunchQbmReliablePaymentMessage()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchQBMReliablePaymentMsg();
    }

    internal static void StartOrAnotherNpsOperation([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool onClose)
    {
        // onClose true starts the survey; any other call goes to AnotherStartOperation. The two
        // paths never both run in one call.
        if (onClose)
        {
            EvmeFen.QuickenNps.Model.NpsManager.Instance.StartNpsSurvey();
        }
        else
        {
            EvmeFen.QuickenNps.Model.NpsManager.Instance.AnotherStartOperation();
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool InitializeQuicken()
    {
        // Single-instance setup; the returned bool is the helper's own result.
        // CleanupSingleInstance below is the matching teardown call.
        return Intuit.Dalvevik.Map.Helpers.SingleInstance.Instance.InitializeQuicken();
    }

    internal static void CleanupSingleInstance()
    {
        Intuit.Dalvevik.Map.Helpers.SingleInstance.Instance.Cleanup();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShowConfirmEntitiesTurnOnMessage()
    {
        // The singleton getter is evaluated and discarded so its initialization runs before the
        // static method is called.
        _ = EvmeFen.FamilyEnterpriseManagement.FamilyEnterpriseManagementHelper.Instance;
        return EvmeFen.FamilyEnterpriseManagement.FamilyEnterpriseManagementHelper.ShowConfirmEntitiesTurnOnMessage();
    }

    internal static void ShowCfeSupportMessage()
    {
        EvmeFen.FamilyEnterpriseManagement.FamilyEnterpriseManagementHelper.Instance.ShowCfeSupportMessage();
    }

    internal static unsafe HWND__* ShowFamilyMessageWindow(HWND__* hwndParent, std.basic_string* messageHeader, std.basic_string* messagePart1, std.basic_string* messagepart2, std.basic_string* actionText, int actionID)
    {
        // Only hwndParent and actionID are passed to CreateFamilyMessageWindow. The four string
        // arguments are accepted by this signature but not read here.
        return CreateFamilyMessageWindow(hwndParent, actionID);
    }

    internal static void UpdateReminderQid(uint existingQid, uint newQid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool unlinkBiller)
    {
        // Both qids stay unsigned, and unlinkBiller decides inside the helper whether the biller
        // link is removed as well.
        Garmevo.BillPay.Helper.BillPayHelper.Instance.UpdateReminderQID(existingQid, newQid, unlinkBiller);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool DeleteBillerPresentmentAccount(uint BillerQid)
    {
        // Lookup by the uint reminder qid; the ulong account-id variant below targets the same
        // delete by a different key.
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.DeleteBillerPresentmentAccount(BillerQid);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool DeleteBillerPresentmentAccountByAccountId(ulong BillerAccuntId)
    {
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.DeleteBillerPresentmentAccountByAccountId(BillerAccuntId);
    }

    internal static void ShowLaunchPadSettings()
    {
        EvmeFen.LaunchPad.Model.LaunchPadHelper.ShowLaunchPadSettings();
    }

    internal static void ResetAuthBucket()
    {
        EvmeFen.UserMessage.GarmevoIdUserMessageHelper.ResetAuthBucket();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsChatFeatureOn()
    {
        return EvmeFen.Chat.ChatHelper.IsChatFeatureOn();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsChatLiveNow()
    {
        return EvmeFen.Chat.ChatHelper.IsChatLiveNow();
    }

    internal static void ReleaseOAuth()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.ReleaseOAuth();
    }

    internal static unsafe void ShowEasyConnectDialog([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFromMenu, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bShowUpdated, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSignInOnly, sbyte* sAvailabilityText)
    {
        string availabilityText = new string(sAvailabilityText);
        // The char pointer is copied into a managed string before the call, so the helper receives
        // text rather than native memory.
        EvmeFen.EasyConnect.EasyConnectHelper.ShowEasyConnectDialog(bFromMenu, bShowUpdated, bSignInOnly, availabilityText);
    }

    internal static int ShowFileOptions()
    {
        // The int result comes from the helper unchanged; its value set is defined there.
        return EvmeFen.FileOperations.FileOptionsHelper.ShowFileOptions();
    }

    internal static void ShowNewUserSwitchMessage([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool newUserFlag, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool userUpdated)
    {
        EvmeFen.UserMessage.NewUserSwitchMessageHelper.ShowNewUserSwitchMessage(newUserFlag, userUpdated);
    }

    internal static void ShowRemindMemorizeNewPayeeMessage()
    {
        EvmeFen.RemindMemorizeNewPayee.RemindMemorizeNewPayeeMsgHelper.ShowRemindMemorizeNewPayeeMsg();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SetQuickPayTxtAlert([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enable)
    {
        // enable passes through and the helper's bool is returned, so false may mean the alert
        // setting was not applied.
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.SetQuickPayPaymentTxtAlert(enable);
    }

    internal static void ShowFundingAccountPaymentLimitPopup()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.ShowFundingAcctPmtLimitPopup();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsWebDirectActive()
    {
        // Reads a property, not a method, on the helper; the value is whatever it holds at call
        // time.
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.IsWebDirectActive;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsValidationToolLoggingEnabled()
    {
        return EvmeFen.ValidationToolLogging.ValidationLoggingHelper.IsValidationToolLoggingEnabled();
    }

    internal static void RefreshAlertOnBillDashboard()
    {
        // The alert kind is fixed to SyncError; this wrapper cannot refresh any other alert kind.
        Garmevo.BillPay.Helper.BillPayHelper.Instance.RefreshAlertOnBillDashboard(Garmevo.BillPay.ViewModel.RefreshAlert.SyncError);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsCompleteInvestingView()
    {
        // Same touch-then-static pattern: the AddAccountHelper getter runs first, and the static
        // query reads the state.
        _ = EvmeFen.AddAccount.AddAccountHelper.Instance;
        return EvmeFen.AddAccount.AddAccountHelper.IsCompleteInvestingView();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInvestmentDialogCancelled()
    {
        _ = EvmeFen.AddAccount.AddAccountHelper.Instance;
        // Reads the cancelled state through the static member after the singleton getter has run.
        return EvmeFen.AddAccount.AddAccountHelper.IsInvestmentDialogCancelled();
    }

    internal static void ReloadClientConfigData()
    {
        EvmeFen.ClientConfig.ClientConfigHelper.Instance.ReloadClientConfigData();
    }

    internal static void CustomizeDashboardTiles()
    {
        EvmeFen.Dashboard.Helper.DashboardHelper.Instance.CustomizeTiles();
    }

    internal static int GetAccountMatchingCharsLength()
    {
        // Config-derived int passed through unchanged; defaults for missing config are decided in
        // ClientConfigHelper.
        return EvmeFen.ClientConfig.ClientConfigHelper.Instance.GetAccountMatchingCharsLength();
    }

    internal static int GetSyncLogFileSizeLimit()
    {
        return EvmeFen.ClientConfig.ClientConfigHelper.Instance.GetSyncLogFileSizeLimit();
    }

    internal static int GetMinSupportedPatchVersion()
    {
        // Like the two getters above, the minimum patch number comes straight from the config
        // singleton with no range check.
        return EvmeFen.ClientConfig.ClientConfigHelper.Instance.GetMinSupportedPatchVersion();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsBillerLogoAvailable(uint ReminderQID)
    {
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.IsBillerLogoAvailable(ReminderQID);
    }

    internal static void LaunchRpplUpSellScreen(uint reminderQid)
    {
        // The reminder qid is forwarded; the helper decides whether an up-sell screen applies to
        // it.
        Garmevo.BillPay.Helper.BillPayHelper.Instance.LaunchRPPSUpSellScreen(reminderQid);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsKycSuccess([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool forceCheck)
    {
        // forceCheck is forwarded so the helper can choose between a fresh check and a stored
        // state.
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.IsKYCSuccess(forceCheck);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsBvaBiller(uint reminderQid)
    {
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.IsBVABiller(reminderQid);
    }

    internal static void ShowNakedQuickPayeeIntro()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.ShowNakedQuickPayeeIntro();
    }

    internal static void ShowCheckPayPayeeIntro()
    {
        Garmevo.BillPay.Helper.BillPayHelper.Instance.ShowCheckPayPayeeIntro();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShowKycPendingDialogIfInPending()
    {
        return Garmevo.BillPay.Helper.BillPayHelper.Instance.ShowKYCPendingDialogIfStateInPending();
    }

    internal static void ShowAttachmentViewerDialog(uint qidTransaction, ushort hAccount, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bRefreshOnly)
    {
        // The transaction qid and the ushort account handle pass through. bRefreshOnly is
        // forwarded unchanged for the helper to act on.
        EvmeFen.AttachmentViewer.AttachmentViewerHelper.ShowAttachmentViewerDialog(qidTransaction, hAccount, bRefreshOnly);
    }

    internal static void ShowOnlineBackupCarousalWindow(int windowLeft)
    {
        // windowLeft is forwarded as the left position for the carousel; no conversion is applied
        // here.
        EvmeFen.OnlineBackupRestore.View.OnlineBackupStatusMenuHelper.ShowOnlineBackupCarousalWindow(windowLeft);
    }

    internal static void ShowOnlineBackupBannerWindow(int windowLeft)
    {
        EvmeFen.OnlineBackupRestore.View.OnlineBackupStatusMenuHelper.ShowOnlineBackupBannerWindow(windowLeft);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInProdEnvironment()
    {
        return Garmevo.Interface.GarmevoConfig.ConfigInfo.Instance.IsInProdEnvironment();
    }

    internal static void ShowSwitchBackMessage(int featureId)
    {
        EvmeFen.Reports.Views.SwitchBackHelper.ShowSwitchBackMessage(featureId);
    }

    internal static void ShowIntuitConsentDialog([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isLoanAccountFlow, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enableBackButton, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool invokeFromBackButtonPress, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool inMigrationFlow)
    {
        // The four flow flags are passed positionally, so their order must match the helper's
        // parameter order.
        EvmeFen.AddAccount.AddAccountHelper.Instance.ShowIntuitConsentDialog(isLoanAccountFlow, enableBackButton, invokeFromBackButtonPress, inMigrationFlow);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsIntuitConsentContinueClicked()
    {
        // Reads the stored continue flag; SetIntuitConsentContinueFlag below is what changes it.
        return EvmeFen.AddAccount.AddAccountHelper.IsIntuitConsentContinueClicked();
    }

    internal static void SetIntuitConsentContinueFlag([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool flag)
    {
        // The singleton getter is touched before the static setter, as in the other
        // AddAccountHelper statics.
        _ = EvmeFen.AddAccount.AddAccountHelper.Instance;
        EvmeFen.AddAccount.AddAccountHelper.SetIntuitConsentContinueFlag(flag);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsDedupingExcludedForBid(int bid)
    {
        // The bid is checked against client config on every call; nothing is cached in this
        // wrapper.
        return EvmeFen.ClientConfig.ClientConfigHelper.Instance.IsDedupingExcludedForThisBid(bid);
    }

    internal static void HideAccountSubtotalPopup()
    {
        EvmeFen.AccountSubtotal.Helpers.AccountSubtotalHelper.HideAccountSubtotalPopup();
    }

    internal static void HideMemPayeeSelectedAccountPopup()
    {
        EvmeFen.MemPayeeAccountList.Helpers.MemPayeeAccountListHelper.HideMemPayeeSelectedAccountPopup();
    }

    internal static void HideMemPayeeRulesPopup()
    {
        EvmeFen.MemPayeeRulesPopUp.Helpers.MemPayeeRulesPopUpHelper.HideMemPayeeRulesPopup();
    }

    internal static void HideValidationErrorPopup()
    {
        EvmeFen.MemPayeeRulesPopUp.Helpers.MemPayeeRulesPopUpHelper.HideValidationErrorPopup();
    }

    internal static void NavigateWebViewBack()
    {
        // These five single-panel calls use Globals.WebViewBrowserPanel directly and need it to be
        // set beforehand. A null panel throws NullReferenceException, unlike the id-based methods
        // below, which return quietly.
        AlviTix.Globals.WebViewBrowserPanel.NavigateBack();
    }

    internal static void NavigateWebViewForward()
    {
        AlviTix.Globals.WebViewBrowserPanel.NavigateForward();
    }

    internal static void ReloadWebView()
    {
        AlviTix.Globals.WebViewBrowserPanel.WebViewBrowserReload();
    }

    internal static void PrintWebView()
    {
        AlviTix.Globals.WebViewBrowserPanel.WebViewBrowserPrint();
    }

    internal static void DisposeWebViewBrowser()
    {
        // Disposes the browser held by the global panel. The Globals field itself is not cleared
        // here, so later calls reach the same disposed object.
        AlviTix.Globals.WebViewBrowserPanel.DisposeBrowser();
    }

    /// <summary>
    /// Lazily creates the two maps keyed by int browser id. Maps that already exist are left alone,
    /// so repeated calls keep their entries. Only null fields are replaced.
    /// </summary>
    internal static void EnsureWebViewMaps()
    {
        if (AlviTix.Globals.wv2HwndMap == null)
        {
            AlviTix.Globals.wv2HwndMap = new System.Collections.Generic.Dictionary<int, System.Windows.Interop.HwndSource>();
        }

        if (AlviTix.Globals.wv2PanelMap == null)
        {
            AlviTix.Globals.wv2PanelMap = new System.Collections.Generic.Dictionary<int, EvmeFen.WebViewBrowser.WebViewBrowser>();
        }
    }

    internal static unsafe void SetWebViewBounds(int browserId, tagRECT* rect)
    {
        // A null rect or an id with no window makes the call do nothing.
        if (rect != null)
        {
            int left, top;
            HWND__* window = FindBrowserWindow(browserId);
            if (window != null)
            {
                // RECT stores left, top, right and bottom at offsets 0, 4, 8 and 12. Width is
                // right minus left and height is bottom minus top. For example, {10, 20, 110, 220}
                // places the window at (10, 20) with size 100 by 200.
                top = *(int*)((nint)rect + 4);
                left = *(int*)rect;
                // A null insert-after handle is HWND_TOP, and flag 16 (SWP_NOACTIVATE) lacks
                // SWP_NOZORDER. So the window is also raised to the top of its z-order, without
                // being activated.
                SetWindowPos(window, null, left, top, *(int*)((nint)rect + 8) - left, *(int*)((nint)rect + 12) - top, 16u);
            }
        }
    }

    internal static unsafe void ShowWebViewWindow(int browserId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool show)
    {
        HWND__* window = FindBrowserWindow(browserId);
        if (window != null)
        {
            // 5 is SW_SHOW and 0 is SW_HIDE. An unknown id leaves every window unchanged.
            ShowWindow(window, show ? 5 : 0);
        }
    }

    internal static unsafe void SetWebViewUrl(int browserId, std.basic_string* url)
    {
        sbyte* urlText;
        // The browser is looked up before the string is read, so for an unknown id the std::string
        // is never touched.
        EvmeFen.WebViewBrowser.WebViewBrowser browser = FindBrowser(browserId);
        if (browser != null)
        {
            if (16 <= *(int*)((nint)url + 20))
            {
                urlText = *(sbyte**)url;
            }
            else
            {
                urlText = (sbyte*)url;
            }

            browser.SetBrowserUrl(new string(urlText));
        }
    }

    internal static unsafe void ExecuteWebViewScript(int browserId, std.basic_string* script)
    {
        sbyte* scriptText;
        // Same lookup-first order as SetWebViewUrl; the script text is copied only when a browser
        // exists for the id.
        EvmeFen.WebViewBrowser.WebViewBrowser browser = FindBrowser(browserId);
        if (browser != null)
        {
            if (16 <= *(int*)((nint)script + 20))
            {
                scriptText = *(sbyte**)script;
            }
            else
            {
                scriptText = (sbyte*)script;
            }

            browser.ExecuteScript(new string(scriptText));
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CanWebViewGoBack(int browserId)
    {
        EvmeFen.WebViewBrowser.WebViewBrowser browser = FindBrowser(browserId);
        // The && short-circuits, so an unknown id gives false without reading CanGoBack.
        return browser != null && browser.CanGoBack;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CanWebViewGoForward(int browserId)
    {
        EvmeFen.WebViewBrowser.WebViewBrowser browser = FindBrowser(browserId);
        // Unknown ids give false here too; otherwise CanGoForward is read from the found browser.
        return browser != null && browser.CanGoForward;
    }

    internal static void NavigateBrowserBack(int browserId)
    {
        // The id-based navigation, stop, reload and print calls below all return without effect
        // when no browser matches the id.
        EvmeFen.WebViewBrowser.WebViewBrowser browser = FindBrowser(browserId);
        if (browser != null)
        {
            browser.NavigateBack();
        }
    }

    internal static void NavigateBrowserForward(int browserId)
    {
        EvmeFen.WebViewBrowser.WebViewBrowser browser = FindBrowser(browserId);
        if (browser != null)
        {
            browser.NavigateForward();
        }
    }

    internal static void StopBrowserLoading(int browserId)
    {
        EvmeFen.WebViewBrowser.WebViewBrowser browser = FindBrowser(browserId);
        if (browser != null)
        {
            browser.StopLoading();
        }
    }

    internal static void ReloadBrowser(int browserId)
    {
        EvmeFen.WebViewBrowser.WebViewBrowser browser = FindBrowser(browserId);
        if (browser != null)
        {
            browser.WebViewBrowserReload();
        }
    }

    internal static void PrintBrowser(int browserId)
    {
        EvmeFen.WebViewBrowser.WebViewBrowser browser = FindBrowser(browserId);
        if (browser != null)
        {
            browser.WebViewBrowserPrint();
        }
    }

    internal static unsafe void SetBlCallback(void* callback)
    {
        // Stores a raw native function pointer in a static field. The code it points to must stay
        // valid for as long as the field can be called, and passing null clears it. This method
        // writes browserMessageCallback.
        browserMessageCallback = callback;
    }

    internal static unsafe void SetBmCallback(void* callback)
    {
        // This setter writes browserNavigationCallback; the same lifetime rule applies.
        browserNavigationCallback = callback;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLifeHubIntroEnabled()
    {
        return EvmeFen.ClientConfig.ClientConfigHelper.Instance.IsLifeHubIntroEnabled();
    }

    internal static void ShowNUnitRunnerDialog()
    {
        // Opens the test runner dialog through a static helper; no state is passed.
        Garmevo.nUnit.NUnitRunerHelper.ShowNUnitRunnerDialog();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsUserEligibleForPatchUpdate()
    {
        return EvmeFen.ClientConfig.ClientConfigHelper.Instance.IsUserEligibleForPatchUpdate();
    }

    internal static int GetLeastAllowedReleaseNumber()
    {
        return EvmeFen.ClientConfig.ClientConfigHelper.Instance.GetLeastAllowedReleaseNumber();
    }

    internal static void ShowSaveQuickFillRulePopup(int X, int Y, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool saveThisPayee, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool invert, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isLargeFont, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isOnlineAcct)
    {
        // Screen coordinates and four flags pass through positionally, so their order must match
        // the helper's signature.
        EvmeFen.QuickFill.Helpers.QuickFillHelper.ShowSaveQuickFillRulePopup(X, Y, saveThisPayee, invert, isLargeFont, isOnlineAcct);
    }

    internal static void HideSaveQuickFillRulePopup()
    {
        EvmeFen.QuickFill.Helpers.QuickFillHelper.HideSaveQuickFillRulePopup();
    }

    internal static unsafe HWND__* GetSaveQuickFillRulePopupHandle()
    {
        System.IntPtr handle = EvmeFen.QuickFill.Helpers.QuickFillHelper.GetSaveQuickFillRulePopupHandle();
        // The IntPtr is converted back to a window pointer with the same value, so IntPtr.Zero
        // becomes null.
        return (HWND__*)handle.ToPointer();
    }

    internal static int ShowMemorizeSplitDialog()
    {
        return EvmeFen.QuickFill.Helpers.QuickFillHelper.ShowMemorizeSplitDialog();
    }

    internal static void ShowLifeHubNavTabIntro(int tabCenterX, int tabBottom)
    {
        EvmeFen.Notification.NotificationHelper.ShowLifeHubNavTabIntro(tabCenterX, tabBottom);
    }

    internal static void CloseLifeHubNavTabIntro()
    {
        EvmeFen.Notification.NotificationHelper.CloseLifeHubNavTabIntro();
    }

    internal static void ShowRegisterColumnsIntro(int xLocation, int yLocation)
    {
        EvmeFen.Notification.NotificationHelper.ShowRegisterColumnsIntro(xLocation, yLocation);
    }

    internal static void CloseRegisterColumnsIntro()
    {
        EvmeFen.Notification.NotificationHelper.CloseRegisterColumnsIntro();
    }

    internal static void MoveRegisterColumnsIntro(int xLocation, int yLocation)
    {
        EvmeFen.Notification.NotificationHelper.MoveRegisterColumnsIntro(xLocation, yLocation);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsRegisterColumnsIntroDismissed()
    {
        return EvmeFen.Notification.NotificationHelper.IsRegisterColumnsIntroDismissed();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool WasUserActiveOnCompanion(int frequencyInMonths)
    {
        // frequencyInMonths is forwarded unchanged; the time window check happens in the REST
        // helper.
        return EvmeFen.Common.RestClient.RestClientServiceHelper.WasUserActiveOnCompanion(frequencyInMonths);
    }

    internal static long GetRocLastScrapeDate()
    {
        // Unlike GetRocLastScrapeDateOrZero, any exception from the REST helper reaches the caller
        // here.
        return EvmeFen.Common.RestClient.RestClientServiceHelper.GetROCLastScrapeDate();
    }

    internal static void ExportRocLastDownloadDate(long unixTimestamp)
    {
        // unixTimestamp is forwarded as a long with no conversion.
        EvmeFen.Common.RestClient.RestClientServiceHelper.ExportROCLastDownloadDate(unixTimestamp);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SendRocCategoryFeedback(sbyte* pszJsonBody)
    {
        // A null pointer or an empty string, where the first byte is zero, returns false without
        // calling the REST helper. Only non-empty text is copied and sent.
        if (pszJsonBody != null && *pszJsonBody != 0)
        {
            return EvmeFen.Common.RestClient.RestClientServiceHelper.SendROCCategoryFeedback(new string(pszJsonBody));
        }

        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasLastScrapeDate()
    {
        return EvmeFen.Common.RestClient.RestClientServiceHelper.HasLastScrapeDate();
    }

    internal static void ShowAiSummaryFeedback()
    {
        EvmeFen.AISummaryFeedback.AISummaryFeedbackHelper.ShowAISummaryFeedback();
    }

    internal static void ShowRestHelperWindow()
    {
        EvmeFen.RestHelper.RestHelper.ShowRestHelperWindow();
    }

    internal static void AllowSignInOnUserMismatch([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bEnable)
    {
        try
        {
            System.Reflection.PropertyInfo property;
            System.Type viewModelType;
            // Loads the assembly by its simple name. A load failure throws and is handled by the
            // catch below, so the caller never sees it.
            System.Reflection.Assembly useCases = System.Reflection.Assembly.Load("QuickenUseCases");
            if (useCases != null)
            {
                // GetType returns null when the type is missing, and the call then ends without
                // setting anything or logging.
                viewModelType = useCases.GetType("UseCases.SymbolLookup.SymbolLookupViewModel");
                if (viewModelType != null)
                {
                    // Only a public static property is matched; an instance or non-public property
                    // of the same name is ignored.
                    property = viewModelType.GetProperty("AllowSignInOnUserMismatch", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                    if (property != null && property.CanWrite)
                    {
                        // The target is null because the property is static; bEnable is boxed to
                        // object for SetValue.
                        property.SetValue(null, bEnable);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any exception, including a failed load or a setter error, is logged as a warning
            // through the error reporter resolved from IoC, and not rethrown.
            Garmevo.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport").LogData("Exception in QuickenManagedHandle::AllowSignInOnUserMismatchInSSU - " + ex.Message, Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.logWarning);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsMultiAggInstitution(ulong institutionId)
    {
        // institutionId is forwarded unchanged; the multi-aggregator lookup is done in the helper.
        return EvmeFen.AddAccount.AddAccountHelper.IsMultiAggInstitution(institutionId);
    }

    internal static void ShowAdvancedOptions(ulong institutionId)
    {
        EvmeFen.AddAccount.AddAccountHelper.ShowAdvancedOptions(institutionId);
    }

    internal static void UpdateDashboardWindowPosition(int left, int top, int width, int height)
    {
        // When the dashboard panel has not been created, the new bounds are dropped rather than
        // stored.
        if (DashboardHandler.DashboardGlobals.dashboardMainPanel != null)
        {
            DashboardHandler.DashboardGlobals.dashboardMainPanel.UpdateWindowPosition(left, top, width, height);
        }
    }

    internal static void ShowDashboardIntro(int xCoordinate, int yCoordinate)
    {
        EvmeFen.Dashboard.Helper.DashboardHelper.Instance.ShowDashboardIntro(xCoordinate, yCoordinate);
    }

    internal static void ShowHomeTabOptions(int xCoordinate, int yCoordinate, int optionsMode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool zeroDataState)
    {
        EvmeFen.Dashboard.Helper.DashboardHelper.Instance.ShowHomeTabOptions(xCoordinate, yCoordinate, optionsMode, zeroDataState);
    }

    internal static void CustomizeTiles()
    {
        // Reaches the same DashboardHelper.CustomizeTiles call as CustomizeDashboardTiles.
        EvmeFen.Dashboard.Helper.DashboardHelper.Instance.CustomizeTiles();
    }

    internal static void ChangeDashboardBackgroundColor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool whiteBackgroundColor)
    {
        EvmeFen.Dashboard.Helper.DashboardHelper.Instance.ChangeBackgroundColor(whiteBackgroundColor);
    }

    internal static void ReinitializeDashboard()
    {
        // ReInitialize is forwarded with no argument, using the dashboard helper singleton's
        // current state.
        EvmeFen.Dashboard.Helper.DashboardHelper.Instance.ReInitialize();
    }

    internal static void SelectMemPayee(int memPayeeIndex)
    {
        // The index is forwarded without a bounds check; range handling is up to
        // MemPayeeListHelper.
        EvmeFen.MemPayeeList.MemPayeeListHelper.Instance.SelectMemPayee(memPayeeIndex);
    }

    internal static void SetLocalAutoDeleteFrequency(int localAutoDeleteFrequency)
    {
        EvmeFen.MemPayeeList.MemPayeeListHelper.Instance.SetLocalAutoDeleteFrequency(localAutoDeleteFrequency);
    }

    internal static void ExecuteMemPayeeAppCommand(sbyte cCmd)
    {
        EvmeFen.MemPayeeList.MemPayeeListHelper.Instance.ExecuteAppCommand((char)cCmd);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool UpdatePortfolioData(ulong holdingId, std.basic_string* portfolioData, long totalValue, std.basic_string* authToken)
    {
        sbyte* portfolioText, tokenText;
        // The auth token and portfolio text are each resolved with the inline-or-heap capacity
        // test before either is copied.
        if (16 <= *(int*)((nint)authToken + 20))
        {
            tokenText = *(sbyte**)authToken;
        }
        else
        {
            tokenText = (sbyte*)authToken;
        }

        if (16 <= *(int*)((nint)portfolioData + 20))
        {
            portfolioText = *(sbyte**)portfolioData;
        }
        else
        {
            portfolioText = (sbyte*)portfolioData;
        }

        // The casts swap signedness without changing bits in the default unchecked context. A
        // holdingId above long.MaxValue becomes negative, and a totalValue of -1 becomes
        // 18446744073709551615.
        return EvmeFen.PortfolioXRay.PortfolioXRayHelper.UpdatePortfolioData((long)holdingId, new string(portfolioText), (ulong)totalValue, new string(tokenText));
    }

    internal static void DeletePortfolioXRayHolding(ulong holdingId)
    {
        // The ulong holdingId is forwarded unchanged, unlike UpdatePortfolioData, which passes it
        // on as a long.
        EvmeFen.PortfolioXRay.PortfolioXRayHelper.DeletePortfolioXRayHolding(holdingId);
    }

    internal static void HideAccountDiscovery()
    {
        // Uses accountDiscoveryScreen with no null check, so the screen must exist before this
        // call or ShowAccountDiscovery.
        DashboardHandler.AddAccountGlobals.accountDiscoveryScreen.HideAccountDiscovery();
    }

    internal static void ShowAccountDiscovery()
    {
        DashboardHandler.AddAccountGlobals.accountDiscoveryScreen.ShowAccountDiscovery();
    }

    internal static void CloseRetailOrderWindows()
    {
        EvmeFen.RetailOrderCategorization.RetailOrderCategorizationHelper.Instance.CloseOpenWindows();
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool DownloadOrdersSucceeded()
    {
        // Any non-negative result from DownloadOrders counts as success, including 0; only
        // negative values give false.
        return EvmeFen.RetailOrderCategorization.RetailOrderCategorizationHelper.Instance.DownloadOrders() >= 0;
    }

    internal static void OpenViewOrdersInChrome()
    {
        // The flag passed to OpenViewOrdersInChrome is always true.
        EvmeFen.RetailOrderCategorization.RetailOrderCategorizationHelper.Instance.OpenViewOrdersInChrome(true);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShowRocScrapeWarningDialog(int hwndParent)
    {
        // The int handle is widened into an IntPtr; it carries only 32 bits.
        nint parent = new System.IntPtr(hwndParent);
        return EvmeFen.RetailOrderCategorization.RetailOrderCategorizationHelper.Instance.ShowROCScrapeWarningDialog(parent);
    }

    internal static long GetRocLastScrapeDateOrZero()
    {
        // Any exception is turned into 0, the same value IsRocScrapeRecent treats as "no scrape
        // recorded."
        try
        {
            return EvmeFen.Common.RestClient.RestClientServiceHelper.GetROCLastScrapeDate();
        }
        catch (System.Exception)
        {
            return 0L;
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsRocScrapeRecent(int maxAgeHours)
    {
        try
        {
            // The date is read as Unix seconds and compared with ToUnixTimeSeconds below.
            long lastScrapeDate = EvmeFen.Common.RestClient.RestClientServiceHelper.GetROCLastScrapeDate();
            // Zero means no scrape has been recorded, so the result is false whatever the age
            // limit.
            if (lastScrapeDate == 0)
            {
                return false;
            }

            System.DateTimeOffset now = System.DateTimeOffset.UtcNow;
            // 3600L makes the product a long, so large hour values do not overflow int. For
            // example, 24 hours gives 86400 seconds: a scrape 90000 seconds old gives false, and
            // one 3600 seconds old gives true. A timestamp in the future gives a negative
            // difference and counts as recent.
            return now.ToUnixTimeSeconds() - lastScrapeDate <= maxAgeHours * 3600L;
        }
        catch (System.Exception)
        {
            // Any exception while reading the date or computing the age makes the scrape count as
            // not recent.
            return false;
        }
    }

    internal static unsafe HWND__* CreateEntitiesView(HWND__* hwndParent)
    {
        // A null parent returns null at once, without asking the host to create anything.
        if (hwndParent == null)
        {
            return null;
        }

        nint parent = new System.IntPtr((void*)hwndParent);
        System.IntPtr view = EvmeFen.EntityDashboard.EntityDashboardHost.CreateEntitiesView(parent);
        // The returned IntPtr is converted back with the same value, so a zero handle from the
        // host comes back as null.
        return (HWND__*)view.ToPointer();
    }

    internal static unsafe HWND__* CreatePartnershipsView(HWND__* hwndParent)
    {
        // Same null-parent guard and handle round trip as CreateEntitiesView.
        if (hwndParent == null)
        {
            return null;
        }

        nint parent = new System.IntPtr((void*)hwndParent);
        System.IntPtr view = EvmeFen.EntityDashboard.EntityDashboardHost.CreatePartnershipsView(parent);
        return (HWND__*)view.ToPointer();
    }

    internal static unsafe HWND__* CreateSharingView(HWND__* hwndParent)
    {
        // The sharing view follows the same pattern: no parent means no view and a null result.
        if (hwndParent == null)
        {
            return null;
        }

        nint parent = new System.IntPtr((void*)hwndParent);
        System.IntPtr view = EvmeFen.EntityDashboard.EntityDashboardHost.CreateSharingView(parent);
        return (HWND__*)view.ToPointer();
    }

    internal static unsafe void SetEntityData(sbyte* entityData)
    {
        // The data setters below take plain null-terminated char strings. Each is copied into a
        // managed string before the host sees it, so the native buffer can be freed afterwards.
        EvmeFen.EntityDashboard.EntityDashboardHost.SetEntityData(new string(entityData));
    }

    internal static unsafe void SetPartnershipData(sbyte* partnershipData)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetPartnershipData(new string(partnershipData));
    }

    internal static unsafe void SetEntityListData(sbyte* entityListData)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetEntityListData(new string(entityListData));
    }

    internal static unsafe void SetEntitySharingData(sbyte* sharingData)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetEntitySharingData(new string(sharingData));
    }

    internal static void SetAmountsInThousands([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bOn)
    {
        // bOn passes straight to the host; no state is kept in this class.
        EvmeFen.EntityDashboard.EntityDashboardHost.SetAmountsInThousands(bOn);
    }

    internal static unsafe void TrackFileSharingToggle(sbyte* status)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.TrackFileSharingToggle(new string(status));
    }

    internal static unsafe void SetAssetAllocationData(sbyte* data)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetAssetAllocationData(new string(data));
    }

    internal static unsafe void SetEntityInvestmentData(sbyte* data)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetEntityInvestmentData(new string(data));
    }

    internal static unsafe void SetNwnEntityListData(sbyte* data)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetNwnEntityListData(new string(data));
    }

    internal static void SetNwnSubmissionState(int state)
    {
        // state is forwarded as a raw int; its meaning is defined by the host.
        EvmeFen.EntityDashboard.EntityDashboardHost.SetNwnSubmissionState(state);
    }

    internal static unsafe void SetNwnCommunityData(sbyte* json)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetNwnCommunityData(new string(json));
    }

    internal static void SetNwnCommunityDataPending()
    {
        // Pending and Clear take no data; they signal the host about the community data state.
        EvmeFen.EntityDashboard.EntityDashboardHost.SetNwnCommunityDataPending();
    }

    internal static void ClearNwnCommunityData()
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.ClearNwnCommunityData();
    }

    internal static unsafe void SetIncomeExpenseData(sbyte* data)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetIncomeExpenseData(new string(data));
    }

    internal static unsafe void SetCapitalCallsData(sbyte* data)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetCapitalCallsData(new string(data));
    }

    internal static unsafe void SetDistributionsData(sbyte* data)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetDistributionsData(new string(data));
    }

    internal static unsafe HWND__* CreateNetWorthNeighborhoodView(HWND__* hwndParent)
    {
        // Same null-parent guard as the other view creators.
        if (hwndParent == null)
        {
            return null;
        }

        nint parent = new System.IntPtr((void*)hwndParent);
        System.IntPtr view = EvmeFen.EntityDashboard.EntityDashboardHost.CreateNetWorthNeighborhoodView(parent);
        return (HWND__*)view.ToPointer();
    }

    internal static unsafe void SetNetWorthNeighborhoodData(sbyte* data)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetNetWorthNeighborhoodData(new string(data));
    }

    internal static unsafe HWND__* CreateFundsFlowView(HWND__* hwndParent)
    {
        // Same guard: a null parent returns null, and the host is called only with a real parent.
        if (hwndParent == null)
        {
            return null;
        }

        nint parent = new System.IntPtr((void*)hwndParent);
        System.IntPtr view = EvmeFen.EntityDashboard.EntityDashboardHost.CreateFundsFlowView(parent);
        return (HWND__*)view.ToPointer();
    }

    internal static unsafe void SetFundsFlowData(sbyte* data)
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.SetFundsFlowData(new string(data));
    }

    internal static void RefreshEntityDashboard()
    {
        // Refresh and Destroy act on the entity dashboard host as a whole, not on one view.
        EvmeFen.EntityDashboard.EntityDashboardHost.Refresh();
    }

    internal static void DestroyEntityDashboard()
    {
        EvmeFen.EntityDashboard.EntityDashboardHost.Destroy();
    }

    internal static unsafe HWND__* CreateBondsView(HWND__* hwndParent)
    {
        // Bonds view creation follows the entity view pattern but goes to BondsHost.
        if (hwndParent == null)
        {
            return null;
        }

        nint parent = new System.IntPtr((void*)hwndParent);
        System.IntPtr view = EvmeFen.Bonds.BondsHost.CreateBondsView(parent);
        return (HWND__*)view.ToPointer();
    }

    internal static unsafe void SetBondOverviewData(sbyte* data)
    {
        // The three bond data setters each copy a null-terminated string and forward it to
        // BondsHost.
        EvmeFen.Bonds.BondsHost.SetBondOverviewData(new string(data));
    }

    internal static unsafe void SetBondIncomeData(sbyte* data)
    {
        EvmeFen.Bonds.BondsHost.SetBondIncomeData(new string(data));
    }

    internal static unsafe void SetBondMaturityData(sbyte* data)
    {
        EvmeFen.Bonds.BondsHost.SetBondMaturityData(new string(data));
    }

    internal static void SetBondDisplayModes(int amountDisplayMode, int quantityDisplayMode, int valueColumnMode, int yieldColumnMode, int groupByMode, int showTransactions, int priceDisplayMode)
    {
        // The seven int modes are forwarded positionally; the argument order must match
        // BondsHost.SetBondDisplayModes exactly.
        EvmeFen.Bonds.BondsHost.SetBondDisplayModes(amountDisplayMode, quantityDisplayMode, valueColumnMode, yieldColumnMode, groupByMode, showTransactions, priceDisplayMode);
    }

    internal static void SetBondIncomeSettings(int dateRangeMode, int showMissing, int intervalMode)
    {
        // The three income settings pass through in order with no range checks.
        EvmeFen.Bonds.BondsHost.SetBondIncomeSettings(dateRangeMode, showMissing, intervalMode);
    }

    internal static void SetBondMaturitySettings(int groupByMode, int valueMode)
    {
        // groupByMode and valueMode are forwarded unchanged to the maturity settings.
        EvmeFen.Bonds.BondsHost.SetBondMaturitySettings(groupByMode, valueMode);
    }

    internal static unsafe void ResetBondsState()
    {
        // The five stored bond callback pointers are set to null before the host is destroyed.
        // After this call, none of those fields holds a pointer until a setter fills it again.
        editBondCallback = null;
        editBondTransactionCallback = null;
        saveBondDisplayModesCallback = null;
        saveBondIncomeSettingsCallback = null;
        saveBondMaturitySettingsCallback = null;
        // Destroy runs last, after every bond callback field has been cleared.
        EvmeFen.Bonds.BondsHost.Destroy();
    }
}

/*
 * Keeps one shared copy of management data parsed from a JSON string, and shows two modal dialogs.
 * Callers reach the data through the single static instance. SetManagementData replaces the data
 * only when the text parses to a non-null object, so blank, malformed or null-JSON input leaves
 * the previous data in place; before any successful parse, every field holds its default. Parse
 * errors are logged rather than thrown.
 */
using EvmeFen.Common.Utility;
using EvmeFen.FamilyEnterpriseManagement.Views;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;
using System;

namespace EvmeFen.FamilyEnterpriseManagement
{
    public class FamilyEnterpriseManagementHelper
    {
        public CfeManagementData ManagementData { get; private set; } = new CfeManagementData();

        public static FamilyEnterpriseManagementHelper Instance { get; } = new FamilyEnterpriseManagementHelper();

        private FamilyEnterpriseManagementHelper() { }

        public void SetManagementData(string cfeMgmntData)
        {
            if (string.IsNullOrWhiteSpace(cfeMgmntData))
            {
                return;
            }

            try
            {
                var managementData = JsonConvert.DeserializeObject<CfeManagementData>(cfeMgmntData);
                // The JSON literal null deserializes to null; skipping it keeps ManagementData
                // from ever becoming null.
                if (managementData != null)
                {
                    ManagementData = managementData;
                    return;
                }
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("Exception in FamilyEnterpriseManagementHelper::SetManagementData - " + e.Message, logType.LOGTYPE_ERROR);
                return;
            }
        }

        public static bool ShowConfirmEntitiesTurnOnMessage()
        {
            ConfirmEntitiesTurnOnMessage dialog = new ConfirmEntitiesTurnOnMessage();
            var result = UtilityClass.ShowDialog(dialog, true);
            // A null dialog result is treated as not confirmed.
            return result ?? false;
        }

        public void ShowCfeSupportMessage()
        {
            CfeSupportMessage dialog = new CfeSupportMessage();
            UtilityClass.ShowDialog(dialog, true);
        }
    }
}

using System;
using System.IO;
using Garmevo.Interface.App;
using QWClientUploader;
using Xunit;

namespace NativeHost.Tests
{
    [Collection("CommonAppData")]
    public class GarmevoUserInfoTests
    {
        [Fact]
        public void DataFileIdIsTheBase64Sha256OfTheUcidTheHostReports()
        {
            NativeHostState.Reset();
            NativeHostState.Set("CQWAppManager.GetInfoForInstrumentation", new CGarmevoInfo { strUCID = "7C2D5A1E-0B9F-4E3A-8D61-2F4B9C0E7A55" });
            try
            {
                Assert.Equal("vZfrifhSSxsGcC87JQx+LRW3IFGM9cXNq2rvaYEF3FE=", GarmevoUserInfo.GarmevoDataFileId);
            }
            finally
            {
                NativeHostState.Reset();
            }
        }

        [Fact]
        public void InstallationIdIsReadFromTheMachineConfig_AgainWhileBlank_ThenKept()
        {
            string quicken = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Quicken");
            string config = Path.Combine(quicken, "Config");
            string made = !Directory.Exists(quicken) ? quicken : !Directory.Exists(config) ? config : null;
            string ini = Path.Combine(config, "Garmevo.ini");
            Directory.CreateDirectory(config);
            try
            {
                File.WriteAllText(ini, "[Registration]\r\nInstallationID=\r\n");
                Assert.Equal("", GarmevoUserInfo.InstallationId);
                File.WriteAllText(ini, "[Registration]\r\nInstallationID=3F2504E0-4F89-11D3-9A0C-0305E82C3301\r\n");
                Assert.Equal("3F2504E0-4F89-11D3-9A0C-0305E82C3301", GarmevoUserInfo.InstallationId);
                File.Delete(ini);
                Assert.Equal("3F2504E0-4F89-11D3-9A0C-0305E82C3301", GarmevoUserInfo.InstallationId);
            }
            finally
            {
                File.Delete(ini);
                if (made != null)
                {
                    Directory.Delete(made, true);
                }
            }
        }
    }
}

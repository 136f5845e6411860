using Garmevo.Interface.App;
using NativeHost;
using QWClientUploader;
using Xunit;

namespace Services.Tests
{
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
    }
}

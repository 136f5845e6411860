using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Xunit;
using GarmevoIoC = Garmevo.Interface.IoC;
using QuickenIoC = Intuit.Dalvevik.Quicken.Interface.IoC;

namespace Framework.Tests
{
    [Collection("IoC")]
    public class IoCTests
    {
        private class ErrorReport : IErrorReport
        {
            public void LogData(string LogString, logType log) { }
        }

        [Fact]
        public void ServiceRegisteredOnce_IsFoundUnderEveryCallersSpelling()
        {
            var report = new ErrorReport();
            var auth = new object();
            QuickenIoC.Register(IErrorReport_Field.name, report);
            QuickenIoC.Register("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices", auth);
            try
            {
                Assert.Same(report, GarmevoIoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport"));
                Assert.Same(report, GarmevoIoC.Resolve<IErrorReport>("Intuit.Dalvevik.Garmevo.Interface.ErrorReport.IErrorReport"));
                Assert.Same(report, QuickenIoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport"));
                Assert.Same(report, QuickenIoC.Resolve<IErrorReport>(QuickenIoC.ErrorReport));
                Assert.Same(auth, GarmevoIoC.Resolve<object>("CyroLix.Authentication.IAuthenticationServices"));
                Assert.Null(GarmevoIoC.Resolve<object>("Garmevo.Interface.App.IBehaviorTracker"));
            }
            finally
            {
                QuickenIoC.UnRegister<IErrorReport>(IErrorReport_Field.name);
                GarmevoIoC.UnRegister<object>("CyroLix.Authentication.IAuthenticationServices");
            }
        }
    }
}

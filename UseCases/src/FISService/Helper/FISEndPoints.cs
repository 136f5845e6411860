/*
 * Builds the product information endpoint URL once, when the shared instance is first created,
 * from the configured service base URL and the ProductInfoEndpoint setting, and exposes it through
 * Instance. If building the URL throws, the error is logged and the endpoint stays null for the
 * life of the process.
 */
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.GarmevoConfig;
using System;

namespace UseCases.FISService.Helper
{
    class FISEndPoints
    {
        private FISEndPoints()
        {
            try
            {
                var auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                string FISServiceBaseUrl = ConfigInfo.Instance.GetQCSBaseURL();
                // A missing setting makes the ?. expression null, which concatenates as nothing
                // and leaves just the base URL.
                ProductInformationEndPoint = FISServiceBaseUrl + FIS.Default["ProductInfoEndpoint"]?.ToString();
            }
            catch (Exception ex)
            {

                IErrorReport erepService = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                erepService.LogData("FISEndPoints::FISEndPoints - Exception message" + ex.Message, logType.Error);

            }
        }

        private static readonly FISEndPoints fisPoints = new FISEndPoints();

        public static FISEndPoints Instance
        {
            get { return fisPoints; }
        }

        public String FISServiceBaseUrl { get;  private set; }

        public String ProductInformationEndPoint { get; private set; }
    }
}

/*
 * Sends portfolio data to the portfolio-xray endpoint under the configured QCS base URL, to
 * create, replace or delete a holding by id. Create and update first build the request body from
 * the first PortfolioXRayData entry of the Windows client config. A default entry is filled in
 * when that list is empty. The method then sets the first portfolio's total value and holdings and
 * serializes the entry with empty values left out.
 */
using Newtonsoft.Json;
using EvmeFen.ClientConfig;
using EvmeFen.Common.RestClient;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Garmevo.Interface.GarmevoConfig;
using CyroLix.ClientConfig.Model;
using System.Collections.Generic;
using System.Net;

namespace EvmeFen.PortfolioXRay
{
    /// <summary>
    /// Maps only the id field of the create response.
    /// </summary>
    public class PortfolioXRayResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class PortfolioXRayHelper
    {
        public static long SendPortfolioData(string portfolioData, ulong totalValue, string authToken)
        {
            var payload = GeneratePortfolioXRayDataPayload(portfolioData, totalValue);
            var serviceHandler = new RestClientServiceHandler(false);
            WebResult response = serviceHandler.MakeHttpsRequest(ConfigInfo.Instance.GetQCSBaseURL() + "/portfolio-xray", HttpsMethod.Post, payload, contentType: "*/*", acceptHeader: "");
            // Only an HTTP 200 status counts as success; any other status returns 0.
            if(response.StatusCode == (WebExceptionStatus)System.Net.HttpStatusCode.OK)
            {
                var idStr = JsonConvert.DeserializeObject<PortfolioXRayResponse>(response.Response).Id;
                // An id that is missing or not a number leaves id at 0, so callers get 0 both for
                // a failed request and for an unparsable id.
                long.TryParse(idStr, out long id);
                return id;
            }
            return 0;
        }

        public static bool UpdatePortfolioData(long holdingId, string portfolioData, ulong totalValue, string authToken)
        {
            var payload = GeneratePortfolioXRayDataPayload(portfolioData, totalValue);
            var serviceHandler = new RestClientServiceHandler(false);
            WebResult response = serviceHandler.MakeHttpsRequest(ConfigInfo.Instance.GetQCSBaseURL() + $"/portfolio-xray/{holdingId}", HttpsMethod.Put, payload, contentType: "*/*", acceptHeader: "");
            // Returns true only for HTTP 200; the response body is not read.
            return response.StatusCode == (WebExceptionStatus)System.Net.HttpStatusCode.OK;
        }

        public static void DeletePortfolioXRayHolding(ulong holdingId)
        {
            var serviceHandler = new RestClientServiceHandler(false);
            // The result of the delete request is discarded, so failures are not reported to the
            // caller.
            serviceHandler.MakeHttpsRequest(ConfigInfo.Instance.GetQCSBaseURL() + $"/portfolio-xray/{holdingId}", HttpsMethod.Delete, "", contentType: "*/*", acceptHeader: "");
        }

        public static string GeneratePortfolioXRayDataPayload(string portfolioData, ulong totalValue)
        {
            var configObj = ClientConfigHelper.Instance.GetWindowsConfig();
            // The default entry is added to the config's own list, so later calls on the same
            // config object reuse it instead of building another.
            if (configObj.PortfolioXRayData.Count == 0)
            {
                //generate holding config item
                var holding = new BenchmarkHolding()
                {
                    SecurityId = "XIUSA04G92",
                    Type = "XI",
                    Weight = 100
                };

                //generate portfolio config item
                var portfolio = new Portfolio()
                {
                    Currency = "USD",
                    Name = "Portfolio",
                    TotalValue = 0
                };

                portfolio.Benchmark.Holdings.Add(holding);
                portfolio.Benchmark.Type = "Standard";


                //generate asset class item
                var assetClass = new AssetClassGroupConfig()
                {
                    Id = "ACG-USBROAD"
                };
                
                //generate PFXRAY item
                var pfxRay = new PortfolioXRayData()
                {
                    Config = { Id = "Default"},
                    View = { Id = "All"},
                    RequestSettings = 
                    {
                        AnalysisDateTimePeriod = "MonthEnd",
                        OutputCurrency = "USD"
                    }
                };

                pfxRay.RequestSettings.AssetClassGroupConfigs.AssetClassGroupConfig.Add(assetClass);
                pfxRay.Portfolios.Add(portfolio);

                configObj.PortfolioXRayData.Add(pfxRay);
            }

            //now update portfolio data
            configObj.PortfolioXRayData[0].Portfolios[0].TotalValue = totalValue;
            // portfolioData must be a JSON array of holdings, and the first entry must contain at
            // least one portfolio. The deserialized holdings replace any already stored, just as
            // totalValue replaces the default total of 0.
            configObj.PortfolioXRayData[0].Portfolios[0].Holdings = JsonConvert.DeserializeObject<List<Holding>>(portfolioData);

            // Null properties, blank strings and empty collections are all left out of the
            // payload.
            var serializerSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new SkipEmptyResolver()
            };
            var str = JsonConvert.SerializeObject(configObj.PortfolioXRayData[0], serializerSettings);
            return str;
        }
    }
}

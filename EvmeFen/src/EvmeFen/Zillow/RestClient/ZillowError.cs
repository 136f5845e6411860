/*
 * Carries an error code and message that describe a Zillow failure.
 */
namespace EvmeFen.Zillow.RestClient
{
    internal class ZillowError
    {
        public int ErrorCode { get; set; }
        public string Message { get; set; }
    }
}

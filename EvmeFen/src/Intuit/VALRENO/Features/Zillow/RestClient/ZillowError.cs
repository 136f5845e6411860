/*
 * Carries a numeric error code and message text for a Zillow lookup failure.
 */
namespace EvmeFen.Zillow.RestClient
{
    class ZillowError
    {
        public ZillowError() { }

        public int ErrorCode { get; set; }
        public string Message { get; set; }
    }
}

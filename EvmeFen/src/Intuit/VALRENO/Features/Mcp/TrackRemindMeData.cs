/*
 * Plain holder for a job id and a content string, both public fields.
 */
namespace Intuit.VALRENO.Features.Mcp
{
    public class TrackRemindMeData
    {
        public string jobId;
        public string content;
    }
}

namespace CyroLix.ClientConfig.Model
{
    /// <summary>
    /// Paging data that the data services return beside a page of resources: the link to the next
    /// page (empty on the last one) and the time the data is as of.
    /// </summary>
    public class MetaData
    {
        public string NextLink { get; set; }

        public string AsOf { get; set; }
    }
}

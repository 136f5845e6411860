/*
 * Plain data holder for one email address entry: its ID, address text, status text and image, and
 * primary flag.
 */
namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    public class EmailInformation
    {
        public string ID { get; set; }
        public string Address { get; set; }
        public string StatusImage { get; set; }
        public string Status { get; set; }
        public bool Primary { get; set; }
    }
}

/*
 * Payload naming a URL to open in an embedded browser, and whether modally.
 */
namespace Garmevo.Interface.App
{
    public class EmbeddedBrowserEventArgs
    {
        public string URLToLaunch { get; set; }
        public bool ShowModal { get; set; }
    }
}

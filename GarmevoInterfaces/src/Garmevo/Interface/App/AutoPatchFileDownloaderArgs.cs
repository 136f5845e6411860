/*
 * Event payload with a download URL, store path, unzip folder and a result flag.
 */
namespace Garmevo.Interface.App
{
    public class AutoPatchFileDownloaderArgs:System.EventArgs
    {
        public string FileURL { get; set; }

        public string FileStorePath { get; set; }

        public string UnZipFolder { get; set; }

        public bool Result { get; set; }
    }
}

using System.Globalization;
using System.Resources;

namespace Intuit.Dalvevik.Quicken.Capabilities.Datasets
{
    /// <summary>
    /// Strongly typed access to the Datasets resources (Datasets.resx); a name the resources do
    /// not hold reads as null.
    /// </summary>
    internal class Datasets
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Intuit.Dalvevik.Quicken.Capabilities.Datasets.Datasets", typeof(Datasets).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string CloudAccountNameMinLengthErrorMessage
        {
            get { return ResourceManager.GetString("CloudAccountNameMinLengthErrorMessage", Culture); }
        }

        internal static string CloudAccountNameInUse
        {
            get { return ResourceManager.GetString("CloudAccountNameInUse", Culture); }
        }
    }
}

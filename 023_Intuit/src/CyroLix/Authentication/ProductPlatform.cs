namespace CyroLix.Authentication
{
    /// <summary>
    /// Explicit values are fixed integers. Renumbering changes the stored and transmitted meaning.
    /// </summary>
    public enum ProductPlatform : int
    {
        Android = 0,
        IOS = 1,
        QEM = 2
    }
}

namespace CyroLix.Authentication
{
    /// <summary>
    /// Explicit values are fixed integers. Renumbering changes the stored and transmitted meaning.
    /// </summary>
    public enum ProductPlatform : int
    {
        Android = 0,
        IOS = 1,
        QEM = 2,
        // the LifeHub screens check the QEM entitlement and post the QEM manifest: the same product
        Lifehub = QEM
    }
}

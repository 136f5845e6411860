namespace Intuit.Dalvevik.Quicken.Interface.App
{
    /// <summary>
    /// Names the key the host's app manager (an IQWAppManager) is registered under: callers
    /// resolve it with typeof(ICQWAppManager).FullName, which is the IQWAppManager_Field.name key.
    /// </summary>
    public interface ICQWAppManager
    {
    }
}

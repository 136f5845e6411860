using QuickenIoC = Intuit.Dalvevik.Quicken.Interface.IoC;

namespace Garmevo.Interface
{
    /// <summary>
    /// The Garmevo family's name for the one service registry: every call goes to
    /// Intuit.Dalvevik.Quicken.Interface.IoC, so a service registered under either family is
    /// resolved under both.
    /// </summary>
    public static class IoC
    {
        public const string ErrorReport = QuickenIoC.ErrorReport;

        public static TContract Register<TContract>(string name, TContract value, string strategy)
        {
            return QuickenIoC.Register(name, value, strategy);
        }

        public static TContract Register<TContract>(string name, TContract value)
        {
            return QuickenIoC.Register(name, value);
        }

        public static TContract Resolve<TContract>(string name, string strategy)
        {
            return QuickenIoC.Resolve<TContract>(name, strategy);
        }

        public static TContract Resolve<TContract>(string name)
        {
            return QuickenIoC.Resolve<TContract>(name);
        }

        public static TContract GetApplicationMainWindow<TContract>()
        {
            return QuickenIoC.GetApplicationMainWindow<TContract>();
        }

        public static TContract UnRegister<TContract>(string name, string strategy)
        {
            return QuickenIoC.UnRegister<TContract>(name, strategy);
        }

        public static TContract UnRegister<TContract>(string name)
        {
            return QuickenIoC.UnRegister<TContract>(name);
        }
    }
}

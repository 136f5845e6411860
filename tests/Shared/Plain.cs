using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Tests.Shared
{
    /// <summary>
    /// The host interfaces name two WPF enums in their signatures, and Mono has no WPF: so that
    /// they load, those two enums are given from a small assembly made here. No WPF code runs.
    /// </summary>
    internal static class MessageBoxEnums
    {
        public static Assembly Resolve(object sender, ResolveEventArgs e)
        {
            if (!e.Name.StartsWith("PresentationFramework,", StringComparison.Ordinal))
            {
                return null;
            }
            AssemblyBuilder wpf = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework") { Version = new Version(4, 0, 0, 0) }, AssemblyBuilderAccess.Run);
            ModuleBuilder module = wpf.DefineDynamicModule("PresentationFramework");
            module.DefineEnum("System.Windows.MessageBoxButton", TypeAttributes.Public, typeof(int)).CreateType();
            module.DefineEnum("System.Windows.MessageBoxImage", TypeAttributes.Public, typeof(int)).CreateType();
            return wpf;
        }
    }

    /// <summary>
    /// An interface the host program or the services implement, answering each call from the given
    /// function (by method name); calls it does not know return the type's default.
    /// </summary>
    internal sealed class Plain<T> : RealProxy
    {
        private readonly Func<string, object[], object> answer;

        private Plain(Func<string, object[], object> answer) : base(typeof(T))
        {
            this.answer = answer;
        }

        static Plain()
        {
            AppDomain.CurrentDomain.AssemblyResolve += MessageBoxEnums.Resolve;
        }

        public static T Of(Func<string, object[], object> answer)
        {
            return (T)new Plain<T>(answer).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            object result = answer(method.Name, call.Args);
            if (result == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
            {
                result = Activator.CreateInstance(method.ReturnType);
            }
            return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
        }
    }
}

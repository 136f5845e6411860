using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace Intuit.Dalvevik.Quicken.Interface
{
    /// <summary>
    /// A single static registry keyed by name plus strategy. The Dictionary is not synchronized, so
    /// registering from several threads at once is not supported.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class IoC
    {
        private static readonly Dictionary<string, object> MyRegistry = new Dictionary<string, object>();

        /// <summary>
        /// The key the error report service is registered under.
        /// </summary>
        public const string ErrorReport = IErrorReport_Field.name;

        /// <summary>
        /// Callers name one service under several family spellings; each prefix on the left is
        /// read as the one on the right, so a service registered once is found under all of them.
        /// </summary>
        private static readonly string[,] KeySpellings =
        {
            { "Intuit.Dalvevik.Garmevo.Interface.", "Intuit.Dalvevik.Quicken.Interface." },
            { "Garmevo.Interface.", "Intuit.Dalvevik.Quicken.Interface." },
            { "Quicken.Interface.", "Intuit.Dalvevik.Quicken.Interface." },
            { "CyroLix.Authentication.", "Intuit.Dalvevik.Services.Authentication." },
        };

        private static string GetKeyName(string name, string strategy)
        {
            for (int i = 0; i < KeySpellings.GetLength(0); i++)
            {
                if (name != null && name.StartsWith(KeySpellings[i, 0]))
                {
                    name = KeySpellings[i, 1] + name.Substring(KeySpellings[i, 0].Length);
                    break;
                }
            }
            // Example: name "IFoo" with strategy "single" gives key "IFoo_single"; the overloads
            // without a strategy use "IFoo_".
            return name + "_" + strategy;
        }

        /// <summary>
        /// Registers the given dependency class to the specified contract.
        /// </summary>
        /// <typeparam name="TContract">The contract type to provide the dependency for, this is typically an interface.</typeparam>
        /// <param name="value">An instance of the type fulfilling the dependency, this could also be the dependency itself.</param>
        /// <param name="name">The name to register the service as, this is typically: "Conecpt Name_Derived Class Name".</param>
        /// <param name="strategy">The strategy to register the service under, this is typically if the service is a new or singleton instance.</param>
        public static TContract Register<TContract>(string name, TContract value, string strategy)
        {
            // Registering null removes the entry instead of storing null, so the registry never
            // holds null values.
            if (value == null)
            {
                MyRegistry.Remove(GetKeyName(name, strategy));
            }
            else
            {
                MyRegistry[GetKeyName(name, strategy)] = value;
            }

            return value;
        }

        /// <summary>
        /// Registers the given dependency class to the specified contract with a default strategy.
        /// </summary>
        /// <typeparam name="TContract">The contract type to provide the dependency for, this is typically an interface.</typeparam>
        /// <param name="value">An instance of the type fulfilling the dependency, this could also be the dependency itself.</param>
        /// <param name="name">The name to register the service as, this is typically: "Conecpt Name_Derived Class Name".</param>
        public static TContract Register<TContract>(string name, TContract value)
        {
            if (value == null)
            {
                MyRegistry.Remove(GetKeyName(name, ""));
            }
            else
            {
                MyRegistry[GetKeyName(name, "")] = value;
            }

            return value;
        }

        public static TContract Resolve<TContract>(string name, string strategy)
        {
            object returnObject;
            MyRegistry.TryGetValue(GetKeyName(name, strategy), out returnObject);
            // When nothing is stored under the strategy key, lookup falls back to the default key,
            // and the result can still be null.
            return returnObject == null ? Resolve<TContract>(name) : (TContract)returnObject;
        }

        public static TContract Resolve<TContract>(string name)
        {
            object returnObject = null;
            if (MyRegistry.ContainsKey(GetKeyName(name, "")))
            {
                returnObject = MyRegistry[GetKeyName(name, "")];
            }
            // A missing name gives default(TContract), which is null for interfaces, so callers
            // that chain a call onto the result throw NullReferenceException when nothing is
            // registered.
            return (TContract)returnObject;
        }


        public static TContract GetApplicationMainWindow<TContract>()
        {
            object returnObject = null;
            if (MyRegistry.ContainsKey(GetKeyName("IApplicationMainWindow", "")))
            {
                returnObject = MyRegistry[GetKeyName("IApplicationMainWindow", "")];
            }
            return (TContract)returnObject;
        }

        public static TContract UnRegister<TContract>(string name, string strategy)
        {
            // The indexer throws KeyNotFoundException when the name is not registered, so call
            // this only for names known to be present.
            TContract previousImplmentation = (TContract)MyRegistry[GetKeyName(name, strategy)];
            if (previousImplmentation != null)
            {
                MyRegistry.Remove(GetKeyName(name, strategy));
            }

            return previousImplmentation;
        }

        public static TContract UnRegister<TContract>(string name)
        {
            TContract previousImplmentation = (TContract)MyRegistry[GetKeyName(name, "")];
            if (previousImplmentation != null)
            {
                MyRegistry.Remove(GetKeyName(name, ""));
            }

            return previousImplmentation;
        }
    }
}

using System;
using System.IO;
using Garmevo.Interface.IniReader;

namespace Garmevo.Capabilities.GarmevoConfig
{
    /// <summary>
    /// The service addresses and client settings ConfigInfo reads by name. The values are not in
    /// the program: they are read from the [GarmevoConfigURL] section of GarmevoConfigURL.ini in
    /// the program's folder, so a run points them at the servers it uses. A name the file does not
    /// hold reads as null.
    /// </summary>
    public sealed class GarmevoConfigURL
    {
        public const string FileName = "GarmevoConfigURL.ini";
        private const string Section = "GarmevoConfigURL";

        private static readonly GarmevoConfigURL defaultInstance = new GarmevoConfigURL();

        public static GarmevoConfigURL Default
        {
            get { return defaultInstance; }
        }

        public object this[string propertyName]
        {
            get
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
                return new IniParser(path).Read(propertyName, Section, null);
            }
        }
    }
}

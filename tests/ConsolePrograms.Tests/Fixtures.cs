using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace ConsolePrograms.Tests
{
    /// <summary>
    /// A folder under CommonApplicationData (e.g. "Quicken") for one test: on Dispose what the test
    /// and the program added there is removed and changed files get their old content back.
    /// </summary>
    internal sealed class AppDataScope : IDisposable
    {
        private readonly string root;
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly HashSet<string> dirs = new HashSet<string>();
        private readonly bool existed;

        public AppDataScope(string folder)
        {
            root = Path.Combine(ConsoleRunner.CommonAppData, folder);
            existed = Directory.Exists(root);
            if (!existed) return;
            foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories)) files[f] = File.ReadAllBytes(f);
            dirs.UnionWith(Directory.GetDirectories(root, "*", SearchOption.AllDirectories));
        }

        /// <summary>The full path of a file or folder given below the scope's folder, with '/'.</summary>
        public string this[string relative] => Path.Combine(root, relative);

        public string Write(string relative, string content)
        {
            string path = this[relative];
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public void Dispose()
        {
            if (!existed) { if (Directory.Exists(root)) Directory.Delete(root, true); return; }
            foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                if (!files.ContainsKey(f)) File.Delete(f);
            foreach (var f in files) File.WriteAllBytes(f.Key, f.Value);
            foreach (string d in Directory.GetDirectories(root, "*", SearchOption.AllDirectories).OrderByDescending(d => d.Length))
                if (!dirs.Contains(d)) Directory.Delete(d);
        }
    }

    /// <summary>Program files the tests put where the programs look for them.</summary>
    internal static class ProgramFile
    {
        /// <summary>
        /// Writes a small managed exe carrying a version resource (file and product version), e.g. a
        /// host's qw.exe. Given a marker path, the exe's Main creates that file when it is started.
        /// </summary>
        public static string Write(string path, string version, string marker = null)
        {
            string dir = Path.GetDirectoryName(path), file = Path.GetFileName(path);
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(
                new AssemblyName(Path.GetFileNameWithoutExtension(file)), AssemblyBuilderAccess.Save, dir);
            foreach (Type attribute in new[] { typeof(AssemblyFileVersionAttribute), typeof(AssemblyInformationalVersionAttribute) })
                assembly.SetCustomAttribute(new CustomAttributeBuilder(attribute.GetConstructor(new[] { typeof(string) }), new object[] { version }));
            assembly.DefineVersionInfoResource();
            TypeBuilder type = assembly.DefineDynamicModule(file, file).DefineType("Program");
            MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            ILGenerator il = main.GetILGenerator();
            if (marker != null)
            {
                il.Emit(OpCodes.Ldstr, marker);
                il.Emit(OpCodes.Ldstr, "");
                il.Emit(OpCodes.Call, typeof(File).GetMethod("WriteAllText", new[] { typeof(string), typeof(string) }));
            }
            il.Emit(OpCodes.Ret);
            type.CreateType();
            assembly.SetEntryPoint(main);
            assembly.Save(file);
            return path;
        }
    }
}

using System;
using System.IO;
using System.Linq;
using Garmevo.Interface.IniReader;
using Xunit;

namespace Framework.Tests
{
    public class IniParserTests
    {
        [Fact]
        public void WritesAFileThenReadsItBack_AsTheWindowsProfileFunctionsDo()
        {
            string path = Path.Combine(Path.GetTempPath(), "ini-" + Guid.NewGuid().ToString("N"), "Config", "Garmevo.ini");
            try
            {
                var writer = new IniParser(path);
                writer.Write("Width", "750", "Window");
                writer.Write("State", "Maximized", "Window");
                writer.Write("StagePath", "C:\\Patch", "Patch");
                writer.Write("width", "800", "WINDOW");

                var reader = new IniParser(path);
                Assert.Equal("800", reader.Read("WIDTH", "window", "0"));
                Assert.Equal(800, reader.ReadInt("Width", "Window", 0));
                Assert.Equal("Maximized", reader.Read("State", "Window"));
                Assert.Equal("C:\\Patch", reader.Read("StagePath", "Patch", ""));
                Assert.True(reader.KeyExists("stagepath", "patch"));
                Assert.False(reader.KeyExists("Left", "Window"));
                Assert.Equal("0", reader.Read("Left", "Window", "0"));
                Assert.Equal(2, reader.ReadInt("Missing", "Nowhere", 2));
                Assert.Equal(1, File.ReadAllLines(path).Count(l => l.StartsWith("[Window]")));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(path)), true);
            }
        }
    }
}

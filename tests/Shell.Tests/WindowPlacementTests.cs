using System;
using System.IO;
using ObviLio;
using Xunit;

namespace Shell.Tests
{
    /// <summary>
    /// The window's size, position and state go to the user's QUSER.INI ([Window]) when it closes
    /// and come back at the next start.
    /// </summary>
    public class WindowPlacementTests : IDisposable
    {
        // The path AppSettingsHelper writes to, and the folders above it that the test may make.
        private readonly string iniPath =
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Quicken\Config\QUSER.INI";
        private readonly string[] folders =
        {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quicken"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quicken", "Config")
        };
        private readonly string savedCopy = Path.GetTempFileName();
        private readonly bool existed;
        private readonly bool[] folderExisted;

        public WindowPlacementTests()
        {
            folderExisted = Array.ConvertAll(folders, Directory.Exists);
            existed = File.Exists(iniPath);
            if (existed)
            {
                File.Copy(iniPath, savedCopy, true);
                File.Delete(iniPath);
            }
        }

        public void Dispose()
        {
            File.Delete(iniPath);
            if (existed)
            {
                File.Copy(savedCopy, iniPath);
            }

            File.Delete(savedCopy);
            for (int i = folders.Length - 1; i >= 0; i--)
            {
                if (!folderExisted[i] && Directory.Exists(folders[i]))
                {
                    Directory.Delete(folders[i], true);
                }
            }
        }

        [Fact]
        public void FirstStartHasDefaultsThenSavedPlacementComesBack()
        {
            AppSettingsHelper.Initialize();
            Assert.Equal(750, AppSettingsHelper.App_Size_Width);
            Assert.Equal(480, AppSettingsHelper.App_Size_Height);
            Assert.Equal("Maximized", AppSettingsHelper.App_WindowState);
            Assert.Equal(0, AppSettingsHelper.App_Window_Left);

            AppSettingsHelper.App_Size_Width = 1024;
            AppSettingsHelper.App_Size_Height = 700.5;
            AppSettingsHelper.App_WindowState = "Normal";
            AppSettingsHelper.App_Window_Left = 40;
            AppSettingsHelper.App_Window_Top = -8;
            AppSettingsHelper.Save();

            AppSettingsHelper.Initialize();
            Assert.Equal(1024, AppSettingsHelper.App_Size_Width);
            Assert.Equal(700.5, AppSettingsHelper.App_Size_Height);
            Assert.Equal("Normal", AppSettingsHelper.App_WindowState);
            Assert.Equal(40, AppSettingsHelper.App_Window_Left);
            Assert.Equal(-8, AppSettingsHelper.App_Window_Top);
            Assert.False(AppSettingsHelper.ShowDebugMenu);
        }
    }
}

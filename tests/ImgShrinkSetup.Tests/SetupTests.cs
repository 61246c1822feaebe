using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using Xunit;

namespace ImgShrinkSetup.Tests
{
    // Starts the built setup in an empty folder, which stands for Send To under Mono, and
    // answers its dialogs with keys sent under the display in DISPLAY.
    public class SetupTests : IDisposable
    {
        private static readonly string Setup = typeof(ShellContextMenu).Assembly.Location;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ImgShrinkSetup-" + Guid.NewGuid());
        private string Installed => Path.Combine(dir, "ImgShrink.exe");

        public SetupTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void InstallWritesTheEmbeddedProgramOnOkOnly()
        {
            Run("Installation starten", "Escape");
            Assert.False(File.Exists(Installed));

            Run("Installation starten", "Return");
            var embedded = (byte[])new ResourceManager("ImgShrinkSetup.Properties.Resources", typeof(ShellContextMenu).Assembly).GetObject("ImgShrink");
            Assert.Equal(embedded, File.ReadAllBytes(Installed));
        }

        [Fact]
        public void UninstallDeletesTheProgramOnOkOnly()
        {
            File.WriteAllText(Installed, "installed");

            Run("deinstallation starten", "Escape");
            Assert.True(File.Exists(Installed));

            Run("deinstallation starten", "Return");
            Assert.False(File.Exists(Installed));
        }

        // Answers the dialog titled title with key, then each message box after it with Return.
        private void Run(string title, string key)
        {
            using (var setup = Process.Start(new ProcessStartInfo("mono", "\"" + Setup + "\"") { WorkingDirectory = dir, UseShellExecute = false }))
            {
                try
                {
                    Xdotool("search --sync --onlyvisible --name \"^" + title + "$\" windowfocus --sync key " + key);
                    for (int i = 0; i < 30 && !setup.WaitForExit(1000); i++)
                    {
                        // With no window manager the focus follows the pointer; message boxes open
                        // at the screen's centre.
                        Xdotool("mousemove --polar 0 0 key Return");
                    }
                    Assert.True(setup.HasExited, "the setup did not close");
                }
                finally
                {
                    if (!setup.HasExited) setup.Kill();
                }
            }
        }

        private static void Xdotool(string arguments)
        {
            using (var xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            {
                if (!xdotool.WaitForExit(30000)) xdotool.Kill();
                Assert.Equal(0, xdotool.ExitCode);
            }
        }
    }
}

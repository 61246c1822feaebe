/*
 * Tests ShellContextMenu against HKEY_CLASSES_ROOT: each test builds a menu under a unique name,
 * writes or removes an item, then checks the registry keys directly. Cleanup runs in finally
 * blocks through DeleteWithEmptyParents, so keys are removed even when an assertion fails.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace ImgShrinkSetup.Tests
{
    public class ShellContextMenuTests
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens; xUnit builds a new instance per
        /// test, so each test gets its own key name.
        /// </summary>
        private readonly string name = "ImgShrinkTest" + Guid.NewGuid().ToString("N");

        [Fact]
        public void SetReadsBackAndRemoveClearsAFileTypeItem()
        {
            string fileType = "." + name;
            var menu = new ShellContextMenu(name);
            try
            {
                menu.SetContextMenuItem(ShellContextMenu.ContextMenuFor.FILETYPE, "ImgShrink starten", "ImgShrink.exe %1%", fileType);
                menu.GetContextMenuItem(ShellContextMenu.ContextMenuFor.FILETYPE, out string text, out string command, fileType);
                Assert.Equal("ImgShrink starten", text);
                Assert.Equal("ImgShrink.exe %1%", command);

                menu.RemoveContextMenuItem(ShellContextMenu.ContextMenuFor.FILETYPE, fileType);
                Assert.Null(Registry.ClassesRoot.OpenSubKey(fileType + "\\Shell\\" + name));
                // A removed item reads back as empty strings, not null.
                menu.GetContextMenuItem(ShellContextMenu.ContextMenuFor.FILETYPE, out text, out command, fileType);
                Assert.Equal(string.Empty, text);
                Assert.Equal(string.Empty, command);
            }
            finally
            {
                DeleteWithEmptyParents(fileType + "\\Shell\\" + name);
            }
        }

        /// <summary>
        /// The third value is the path the item key should sit under; for ALLOBJECTSTYPE the
        /// keyPrefix is appended, so "\\ImgShrinkTestType" yields
        /// "Network\Type\ImgShrinkTestType\Shell\&lt;name&gt;".
        /// </summary>
        [Theory]
        [InlineData(ShellContextMenu.ContextMenuFor.ALLFILES, "", "*")]
        [InlineData(ShellContextMenu.ContextMenuFor.FILEFOLDERBACKGROUND, "", "Directory\\Background")]
        [InlineData(ShellContextMenu.ContextMenuFor.ALLOBJECTSTYPE, "\\ImgShrinkTestType", "Network\\Type\\ImgShrinkTestType")]
        public void ItemKeyStandsUnderTheTargetsPrefix(ShellContextMenu.ContextMenuFor target, string keyPrefix, string prefix)
        {
            var menu = new ShellContextMenu(name);
            string key = prefix + "\\Shell\\" + name;
            try
            {
                menu.SetContextMenuItem(target, "text", "command", keyPrefix);
                using (var item = Registry.ClassesRoot.OpenSubKey(key))
                using (var command = Registry.ClassesRoot.OpenSubKey(key + "\\Command"))
                {
                    // The item key's default value holds the menu text, and its Command subkey's
                    // default value holds the command.
                    Assert.Equal("text", item.GetValue(""));
                    Assert.Equal("command", command.GetValue(""));
                }
            }
            finally
            {
                DeleteWithEmptyParents(key);
            }
        }

        [Fact]
        public void EmptyNameIsRefused()
        {
            // An empty name is refused with ArgumentNullException, not ArgumentException.
            Assert.Throws<ArgumentNullException>(() => new ShellContextMenu(string.Empty));
        }

        [Fact]
        public void RemovingAnItemNeverSetDoesNothing()
        {
            var menu = new ShellContextMenu(name);
            menu.RemoveContextMenuItem(ShellContextMenu.ContextMenuFor.ALLFILES, "");
            Assert.Null(Registry.ClassesRoot.OpenSubKey("*\\Shell\\" + name));
        }

        // Mono keeps HKEY_CLASSES_ROOT in files: drop the item's key, then each parent left empty.
        private static void DeleteWithEmptyParents(string key)
        {
            // Passing false means a missing key is not an error.
            Registry.ClassesRoot.DeleteSubKeyTree(key, false);
            // For "*\Shell\<name>" this tries "*\Shell" and then "*"; the loop ends once no
            // backslash remains.
            for (int cut = key.LastIndexOf('\\'); cut > 0; cut = key.LastIndexOf('\\'))
            {
                key = key.Substring(0, cut);
                using (var parent = Registry.ClassesRoot.OpenSubKey(key))
                {
                    // Stops at the first parent that is missing or still holds any subkey or
                    // value.
                    if (parent == null || parent.SubKeyCount + parent.ValueCount > 0) return;
                }
                Registry.ClassesRoot.DeleteSubKey(key, false);
            }
        }
    }
}

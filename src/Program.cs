/*
 * Installs or uninstalls an executable in the current user's Send To folder. Main checks whether
 * ImgShrink.exe exists there: if it does, Main offers to uninstall; if not, Main offers to
 * install. Installing writes the file from this program's embedded resources, and uninstalling
 * deletes it. Each action first asks for OK/Cancel confirmation.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ImgShrinkSetup
{
    static class Program
    {
        private static String KEY = "";
        private static String CONTEXT_TEXT = "ImgShrink starten";

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The file's presence is the only install state checked, so running the setup
            // repeatedly alternates between installing and uninstalling.
            if (IsImgShrinkInstalled())
            {
                uninstallImgShrink();
            } else
            {
                installImgShrink();
            }
            
        }

        private static void installImgShrink()
        {
            DialogResult result = MessageBox.Show("ImgShrink für aktuellen Benutzer installieren?",
                "Installation starten", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            // Cancel or closing the dialog leaves the file system untouched.
            if (result == DialogResult.OK)
            {
                // copy file to “Senden an”-Ordner
                String pathToCopy = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
                String fullPath = System.IO.Path.Combine(pathToCopy, "ImgShrink.exe");

              
                // WriteAllBytes replaces any existing file of that name with the resource bytes
                // embedded in this setup program.
                System.IO.File.WriteAllBytes(fullPath, ImgShrinkSetup.Properties.Resources.ImgShrink);


                MessageBox.Show("Installation abgeschlossen");
                MessageBox.Show("Um das Programm zu benutzen: rechter Mausklick auf entsprechende Bilder/Ordner und im Kontextmenü 'Senden an' -> 'ImgShrink' auswählen", "Anleitung", 
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private static void addRegistry()
        {
            // Builds the shell command from the same Send To path that installImgShrink writes,
            // followed by a space and %1%.
            String commandKeyValue = getFullPath() + " %1%";
            // This unique name becomes part of the registry subkey, so it must match the one
            // removeRegistry passes.
            ShellContextMenu SCM = new ShellContextMenu("ImgShrinkShell");
            SCM.SetContextMenuItem(ShellContextMenu.ContextMenuFor.ALLFILES , CONTEXT_TEXT, commandKeyValue, KEY);

        }

        private static void removeRegistry()
        {
            ShellContextMenu SCM = new ShellContextMenu("ImgShrinkShell");
            SCM.RemoveContextMenuItem(ShellContextMenu.ContextMenuFor.ALLFILES, KEY);
        }

   

        private static void uninstallImgShrink()
        {
            DialogResult result = MessageBox.Show("ImgShrink für aktuellen Benutzer DEINSTALLIEREN?",
                "deinstallation starten", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (result == DialogResult.OK ) {
                // remove exe file from “Senden an”-Ordner
                String fullPath = getFullPath();

                // File.Delete does not throw when the file is already absent, so a repeated
                // uninstall still reports completion.
                System.IO.File.Delete(fullPath);

                MessageBox.Show("Deinstallation abgeschlossen");
            } 
        }

        private static string getFullPath()
        {
            String deployPath = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
            return System.IO.Path.Combine(deployPath, "ImgShrink.exe");
        }

        /// <summary>
        /// Must build the same path as getFullPath and installImgShrink; a different file name here
        /// would make Main choose the wrong branch.
        /// </summary>
        private static bool IsImgShrinkInstalled()
        {
            String pathToCopy = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
            String fullPath = System.IO.Path.Combine(pathToCopy, "ImgShrink.exe");

            return System.IO.File.Exists(fullPath);
        }


    }
}

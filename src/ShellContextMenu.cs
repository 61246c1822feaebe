#region Using Directives
using System;
using Microsoft.Win32;
#endregion

/// Job: 	To add / remove items to / from shell context menu
/// All (Almost) Possible Values for Context Menu

namespace ImgShrinkSetup
{
    /// This class controls adding and removing menu items from Windows Shell Context Menu
    public class ShellContextMenu
    {
        #region Declaration

        // Content Menu Type
        public enum ContextMenuFor
        {
            /// <summary>
            /// Values map one to one onto the prefix constants below, except FILETYPE and
            /// ALLOBJECTSBYNETWORKPROVIDER, which take the caller's KeyPrefix as the whole prefix.
            /// </summary>
            FILETYPE,
            ALLFILES,
            ALLFILESANDFOLDERS,
            ALLFOLDERS,
            FILEFOLDERS,
            FILEFOLDERBACKGROUND,
            ALLDRIVES,
            ENTIRENETWORK,
            ALLOBJECTSTYPE,
            ALLNETWORKSHARES,
            ALLNETWORKSERVERS,
            ALLOBJECTSBYNETWORKPROVIDER,
            ALLPRINTERS,
            AUDIOCD,
            DVDDRIVEWIN98,
            DVDDRIVEWIN2K
        }

        // Some String Constant
        private const string m_Shell = "Shell";
        /// <summary>
        /// Every menu item's command line lives in a "Command" subkey under the item's own key.
        /// </summary>
        private const string m_Command = "Command";
        private const string m_Separator = "\\";

        private const string m_AllFiles = "*"; // ALLFILES
        private const string m_AllFilesAndFolders = "AllFileSystemObjects"; // ALLFILESANDFOLDERS
        private const string m_AllFolders = "Folder"; // ALLFOLDERS
        private const string m_AllFileFolders = "Directory"; // FILEFOLDERS
        /// <summary>
        /// Composite constants hold a separator, so the resulting name spans two key levels under
        /// HKEY_CLASSES_ROOT.
        /// </summary>
        private const string m_FileFolderBackground = "Directory" + "\\" + "Background"; //FILEFOLDERBACKGROUND
        private const string m_AllDrives = "Drive"; // ALLDRIVES
        private const string m_EntireNetwork = "Network"; // ENTIRENETWORK
        /// <summary>
        /// No separator follows "Type", so KeyPrefix for ALLOBJECTSTYPE is glued on directly and
        /// must start with a backslash to form a separate key level.
        /// </summary>
        private const string m_AllNetworkObjectsType = "Network" + "\\" + "Type"; // ALLOBJECTSTYPE
        private const string m_AllNetworkShares = "NetShare"; // ALLNETWORKSHARES
        private const string m_AllNetworkServers = "NetServer"; // ALLNETWORKSERVERS
        private const string m_AllPrinters = "Printers"; // ALLPRINTERS
        private const string m_AudioCD = "AudioCD"; // AUDIOCD
        private const string m_DvdDriveWin98 = "DVDFile"; // DVDDRIVEWIN98
        private const string m_DvdDriveWin2K = "DVD"; // DVDDRIVEWIN2K

        // Variables
        private string m_MenuSubKeyName;
        /// <summary>
        /// Holds "\Shell\&lt;UniqueName&gt;" and is appended to every prefix; e.g. ALLFILES with
        /// "ImgShrinkShell" gives "*\Shell\ImgShrinkShell".
        /// </summary>
        private string m_MenuKeyNameSuffix;
        #endregion

        #region Constructor
        // Constructor
        // "Unique name to search in the registry"
        public ShellContextMenu(string UniqueName)
        {
            // Only the exact empty string is rejected; null gets past this check.
            if (UniqueName == string.Empty)
            {
                throw (new ArgumentNullException("UniqueName"));
            }
            this.m_MenuSubKeyName = UniqueName;
            // Built once here, so every item this instance reads, writes or removes shares the
            // same unique name under the chosen prefix.
            this.m_MenuKeyNameSuffix = m_Separator + m_Shell + m_Separator + this.m_MenuSubKeyName;
        }

        #endregion

        #region Public Methods
        // Get context menu item
        // <param name="MenuItemText">"Text of context menu item"</param>
        // <param name="Command">"Command to execute"</param>
        // <param name="KeyPrefix">
        // "File type - in case of cmf=ContextMenuFor.FILETYPE"
        // "Network type - in case of cmf=ContextMenuFor.ALLOBJECTSTYPE"
        // "Network Provider - in case of cmf=ContextMenuFor.ALLOBJECTSBYNETWORKPROVIDER"
        // </param>
        public void GetContextMenuItem(ContextMenuFor cmf, out string MenuItemText, out string Command, string KeyPrefix)
        {
            string MenuKeyNamePrefix = string.Empty;
            string MenuKeyName = string.Empty;

            // KeyPrefix is ignored for types that map to a fixed constant.
            MenuKeyNamePrefix = GetMenuKeyNamePrefix(cmf, KeyPrefix);
            MenuKeyName = MenuKeyNamePrefix + this.m_MenuKeyNameSuffix;

            GetContextMenuItem(MenuKeyName, out MenuItemText, out Command);

        }

        // Set context menu item
        // <param name="MenuItemText">"Text of context menu item"</param>
        // <param name="Command">"Command to execute"</param>
        // <param name="KeyPrefix">
        // "File type - in case of cmf=ContextMenuFor.FILETYPE"
        // "Network type - in case of cmf=ContextMenuFor.ALLOBJECTSTYPE"
        // "Network Provider - in case of cmf=ContextMenuFor.ALLOBJECTSBYNETWORKPROVIDER"
        // </param>
        public void SetContextMenuItem(ContextMenuFor cmf, string MenuItemText, string Command, string KeyPrefix)
        {
            string MenuKeyNamePrefix = string.Empty;
            string MenuKeyName = string.Empty;

            MenuKeyNamePrefix = GetMenuKeyNamePrefix(cmf, KeyPrefix);
            MenuKeyName = MenuKeyNamePrefix + this.m_MenuKeyNameSuffix;

            SetContextMenuItem(MenuKeyName, MenuItemText, Command);

        }

        // Remove context menu item
        // <param name="KeyPrefix">"Key prefix according to content menu type"</param>
        public void RemoveContextMenuItem(ContextMenuFor cmf, string KeyPrefix)
        {
            string MenuKeyNamePrefix = string.Empty;
            string MenuKeyName = string.Empty;

            MenuKeyNamePrefix = GetMenuKeyNamePrefix(cmf, KeyPrefix);
            MenuKeyName = MenuKeyNamePrefix + this.m_MenuKeyNameSuffix;

            RemoveContextMenuItem(MenuKeyName);

        }
        #endregion

        #region Private Methods
        // Set context menu item
        // <param name="MenuKeyName">"Key name with prefix for which searching is needed"</param>
        // <param name="MenuKeyValue">"Context menu item"</param>
        // <param name="CommandKeyValue">"Command to execute"</param>
        private void SetContextMenuItem(string MenuKeyName, string MenuKeyValue, string CommandKeyValue)
        {
            RegistryKey registryKey = null;
            RegistryKey registryKeyCommand = null;
            // Command key
            string MenuKeyNameCommand = MenuKeyName + m_Separator + m_Command;

            try
            {
                // Get Registry key
                registryKey = Registry.ClassesRoot.CreateSubKey(MenuKeyName);
                if (registryKey != null)
                {
                    // Writing under the empty name sets the key's default value, which is shown as
                    // the menu text.
                    registryKey.SetValue(string.Empty, MenuKeyValue);
                }

                // The command key goes under the menu key created just above, so that one has to
                // exist first.
                registryKeyCommand = Registry.ClassesRoot.CreateSubKey(MenuKeyNameCommand);

                if (registryKeyCommand != null)
                {
                    registryKeyCommand.SetValue(string.Empty, CommandKeyValue);
                }
            }
            finally
            {
                if (registryKey != null)
                {
                    // Both keys are closed here even if a SetValue or CreateSubKey throws part
                    // way; the menu key may then be left without a command.
                    registryKey.Close();
                }
                if (registryKeyCommand != null)
                {
                    registryKeyCommand.Close();
                }

            }

        }
        // Get context menu item
        // <param name="MenuKeyName">"Key name with prefix for which searching is needed"</param>
        // <param name="MenuKeyValue">"Context menu item"</param>
        // <param name="CommandKeyValue">"Command to execute"</param>
        private void GetContextMenuItem(string MenuKeyName, out string MenuKeyValue, out string CommandKeyValue)
        {
            RegistryKey registryKey = null;
            RegistryKey registryKeyCommand = null;
            // Menu Key Values as strings
            MenuKeyValue = string.Empty;
            CommandKeyValue = string.Empty;
            // Command key
            string MenuKeyNameCommand = MenuKeyName + m_Separator + m_Command;

            try
            {
                // Get Registry key
                registryKey = Registry.ClassesRoot.OpenSubKey(MenuKeyName, false);
                if (registryKey != null)
                {
                    // The cast throws if the default value exists but is not a string.
                    MenuKeyValue = (string)registryKey.GetValue("");
                }

                registryKeyCommand = Registry.ClassesRoot.OpenSubKey(MenuKeyNameCommand, false);
                if (registryKeyCommand != null)
                {
                    CommandKeyValue = (string)registryKeyCommand.GetValue("");
                }
            }
            finally
            {
                if (registryKey != null)
                {
                    registryKey.Close();
                }
                if (registryKeyCommand != null)
                {
                    registryKeyCommand.Close();
                }
            }
        }
        // Remove context menu item
        // <param name="MenuKeyName">"Key name with prefix for which searching is needed"</param>
        private void RemoveContextMenuItem(string MenuKeyName)
        {
            RegistryKey registryKeyCommand = null;
            RegistryKey registryKey = null;
            // Command key
            string MenuKeyNameCommand = MenuKeyName + m_Separator + m_Command;

            // The handle is closed before deletion so no open handle to the key stays with this
            // process.
            registryKeyCommand = Registry.ClassesRoot.OpenSubKey(MenuKeyNameCommand);

            if (registryKeyCommand != null)
            {
                registryKeyCommand.Close();

                // The command subkey is removed first because DeleteSubKey refuses to delete a key
                // that still has subkeys.
                Registry.ClassesRoot.DeleteSubKey(MenuKeyNameCommand);
            }

            registryKey = Registry.ClassesRoot.OpenSubKey(MenuKeyName);

            if (registryKey != null)
            {
                registryKey.Close();

                // This throws if the menu key gained any other subkey besides "Command".
                Registry.ClassesRoot.DeleteSubKey(MenuKeyName);
            }
        }
        // Calculates key name with prefix according to content menu type (cmf) by appending KeyPrefix 
        // <param name="cmf">"Content menu type"</param>
        // <param name="KeyPrefix">
        // "File type - in case of cmf=ContextMenuFor.FILETYPE"
        // "Network type - in case of cmf=ContextMenuFor.ALLOBJECTSTYPE"
        // "Network Provider - in case of cmf=ContextMenuFor.ALLOBJECTSBYNETWORKPROVIDER"
        // </param>
        private static string GetMenuKeyNamePrefix(ContextMenuFor cmf, string KeyPrefix)
        {
            // Stays empty for a value outside the enum, and the resulting key name then starts
            // with a backslash.
            string MenuKeyNamePrefix = string.Empty;

            switch (cmf)
            {
                case ContextMenuFor.FILETYPE:
                    // An empty or null KeyPrefix here yields a key name with no file-type part.
                    MenuKeyNamePrefix = KeyPrefix;
                    break;

                case ContextMenuFor.ALLFILES:
                    MenuKeyNamePrefix = m_AllFiles;
                    break;

                case ContextMenuFor.ALLFILESANDFOLDERS:
                    MenuKeyNamePrefix = m_AllFilesAndFolders;
                    break;

                case ContextMenuFor.ALLFOLDERS:
                    MenuKeyNamePrefix = m_AllFolders;
                    break;

                case ContextMenuFor.FILEFOLDERS:
                    MenuKeyNamePrefix = m_AllFileFolders;
                    break;

                case ContextMenuFor.FILEFOLDERBACKGROUND:
                    MenuKeyNamePrefix = m_FileFolderBackground;
                    break;

                case ContextMenuFor.ALLDRIVES:
                    MenuKeyNamePrefix = m_AllDrives;
                    break;

                case ContextMenuFor.ENTIRENETWORK:
                    MenuKeyNamePrefix = m_EntireNetwork;
                    break;

                case ContextMenuFor.ALLOBJECTSTYPE:
                    MenuKeyNamePrefix = m_AllNetworkObjectsType + KeyPrefix;
                    break;

                case ContextMenuFor.ALLNETWORKSHARES:
                    MenuKeyNamePrefix = m_AllNetworkShares;
                    break;

                case ContextMenuFor.ALLNETWORKSERVERS:
                    MenuKeyNamePrefix = m_AllNetworkServers;
                    break;

                case ContextMenuFor.ALLOBJECTSBYNETWORKPROVIDER:
                    MenuKeyNamePrefix = KeyPrefix;
                    break;

                case ContextMenuFor.ALLPRINTERS:
                    MenuKeyNamePrefix = m_AllPrinters;
                    break;

                case ContextMenuFor.AUDIOCD:
                    MenuKeyNamePrefix = m_AudioCD;
                    break;

                case ContextMenuFor.DVDDRIVEWIN98:
                    MenuKeyNamePrefix = m_DvdDriveWin98;
                    break;

                case ContextMenuFor.DVDDRIVEWIN2K:
                    MenuKeyNamePrefix = m_DvdDriveWin2K;
                    break;
            }

            return MenuKeyNamePrefix;
        }
        #endregion
    }
}

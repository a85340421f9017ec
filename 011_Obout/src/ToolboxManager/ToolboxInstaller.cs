/*
 * Installs control libraries into the toolbox of Visual Studio 2005, 2008 and 2010 through their
 * automation (DTE) COM objects. The constructor registers the instance as the thread's OLE message
 * filter so calls rejected by a busy IDE are retried. Execute creates one DTE per version; for
 * each version whose folder exists under the Personal folder, Install copies the DLLs into
 * Controls\<tab name>, replaces the tab and quits the IDE. Callers must construct, subscribe, call
 * Execute, then Dispose, which releases the COM objects and unregisters the filter. Access
 * failures are recorded in UnAuthorizedAccess instead of being thrown.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using EnvDTE;

namespace ToolboxManager
{
    public sealed class ToolboxInstaller : IOleMessageFilter, IDisposable
    {
        private bool _IsVisualStudio2005;
        private bool _IsVisualStudio2008;
        private bool _IsVisualStudio2010;
        /// <summary>
        /// Each is null when that version's automation object could not be created. Only non-null
        /// ones are installed into and released.
        /// </summary>
        private DTE DesignTimeEnvironment2005;
        private DTE DesignTimeEnvironment2008;
        private DTE DesignTimeEnvironment2010;
        private IOleMessageFilter _OldOleFilter;
        /// <summary>
        /// Used both as the toolbox tab name and as the folder name under Controls.
        /// </summary>
        private string TabName;
        /// <summary>
        /// Filled on the first Install that reaches the copy step and reused for the remaining
        /// versions.
        /// </summary>
        private string[] dlls;
        private string binPath;
        private event ToolboxInstallerEventHandler ErrorOccuredEvent;
        private event ToolboxInstallerEventHandler WarningOccuredEvent;
        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        #region Public "Event Members"
        public event ToolboxInstallerEventHandler ErrorOccured
        {
            add { ErrorOccuredEvent += value; }
            remove { ErrorOccuredEvent -= value; }
        }

        public event ToolboxInstallerEventHandler WarningOccured
        {
            add { WarningOccuredEvent += value; }
            remove { WarningOccuredEvent -= value; }
        }
        #endregion

        public ToolboxInstaller(string tabName, string binPath)
        {
            this.TabName = tabName;
            this.binPath = binPath;

            // Registering this instance routes COM retry decisions on this thread to the
            // IOleMessageFilter members below. The previous filter is kept in _OldOleFilter.
            CoRegisterMessageFilter(this, out _OldOleFilter);
        }

        ~ToolboxInstaller()
        {
            this.Dispose();
        }

        public bool IsVisualStudio2005
        {
            get { return this._IsVisualStudio2005; }
            set { this._IsVisualStudio2005 = value; }
        }

        public bool IsVisualStudio2008
        {
            get { return this._IsVisualStudio2008; }
            set { this._IsVisualStudio2008 = value; }
        }

        public bool IsVisualStudio2010
        {
            get { return this._IsVisualStudio2010; }
            set { this._IsVisualStudio2010 = value; }
        }

        /// <summary>
        /// Set whenever a step throws UnauthorizedAccessException. Nothing here resets it, so one
        /// denial marks the whole run.
        /// </summary>
        public bool UnAuthorizedAccess { get; set; }

        /// <summary>
        /// An unregistered ProgID makes GetTypeFromProgID return null. CreateInstance then throws,
        /// and the general catch leaves that version's DTE null.
        /// </summary>
        public void Execute()
        {
            try
            {
                DesignTimeEnvironment2005 = (DTE)Activator.CreateInstance(GetTypeFromProgID("VisualStudio.DTE.8.0"), true);
            }
            catch (UnauthorizedAccessException)
            {
                UnAuthorizedAccess = true;
                DesignTimeEnvironment2005 = null;
            }
            catch
            {
                DesignTimeEnvironment2005 = null;
            }

            try
            {
                DesignTimeEnvironment2008 = (DTE)Activator.CreateInstance(GetTypeFromProgID("VisualStudio.DTE.9.0"), true);
            }
            catch (UnauthorizedAccessException)
            {
                UnAuthorizedAccess = true;
                DesignTimeEnvironment2008 = null;
            }
            catch
            {
                DesignTimeEnvironment2008 = null;
            }


            try
            {
                DesignTimeEnvironment2010 = (DTE)Activator.CreateInstance(GetTypeFromProgID("VisualStudio.DTE.10.0"), true);
            }
            catch (UnauthorizedAccessException)
            {
                UnAuthorizedAccess = true;
                DesignTimeEnvironment2010 = null;
            }
            catch
            {
                DesignTimeEnvironment2010 = null;
            }


            // The error is not raised when access was denied, so the caller can show its
            // privileges message instead.
            if (DesignTimeEnvironment2010 == null && DesignTimeEnvironment2008 == null && DesignTimeEnvironment2005 == null)
            {
                if (ErrorOccuredEvent != null && !this.UnAuthorizedAccess)
                    ErrorOccuredEvent(this, new ToolboxInstallerEventArgs
                    {
                        Message = "Could not find Visual Studio installed on this computer."
                    });
                return;
            }



            // -- grab default personal path for 2005, 2008 (the following code can get personal folder for both 2005,2008..)
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // The Personal (Documents) folder is the parent of each per-version folder that
            // Install looks for.
            string vsDevRoot = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            

            if (DesignTimeEnvironment2005 != null)
            {
                // ------ Install into VS 2005
                Install(DesignTimeEnvironment2005, "Visual Studio 2005", vsDevRoot);
            }
            if (DesignTimeEnvironment2008 != null)
            {
                // ------ Install into VS 2008
                Install(DesignTimeEnvironment2008, "Visual Studio 2008", vsDevRoot);
            }
            if (DesignTimeEnvironment2010 != null)
            {
                // ------ Install into VS 2010
                Install(DesignTimeEnvironment2010, "Visual Studio 2010", vsDevRoot);
            }
        }


        /// <summary>
        /// Type.GetTypeFromProgID, which Mono does not implement: Mono has no COM class registry,
        /// so there a class whose ProgId fits, in the assemblies on Mono's path (MONO_PATH),
        /// stands for the registered one. Null when there is none, as for an unregistered ProgID.
        /// </summary>
        private static Type GetTypeFromProgID(string progId)
        {
            try
            {
                return Type.GetTypeFromProgID(progId);
            }
            catch (NotImplementedException)
            {
                foreach (string dir in (Environment.GetEnvironmentVariable("MONO_PATH") ?? "").Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries))
                    foreach (string dll in Directory.GetFiles(dir, "*.dll"))
                        foreach (Type type in System.Reflection.Assembly.LoadFrom(dll).GetTypes())
                            foreach (ProgIdAttribute id in type.GetCustomAttributes(typeof(ProgIdAttribute), false))
                                if (id.Value == progId)
                                    return type;
                return null;
            }
        }

        /// <summary>
        /// For example, path "&lt;Documents&gt;" with "Visual Studio 2010" targets
        /// "&lt;Documents&gt;\Visual Studio 2010\Controls\&lt;TabName&gt;". When the version folder
        /// is absent, nothing is copied and the IDE instance is not quit.
        /// </summary>
        private void Install(DTE visualStudio, string vsFolderName, string path)
        {
            string vsDevRoot = Path.Combine(path, vsFolderName);
            string controlsFolder = null;

            if (Directory.Exists(vsDevRoot))
            {
                controlsFolder = Path.Combine(vsDevRoot, "Controls");
                // The Controls folder is created only if missing and is never emptied. Returning
                // on failure skips this version.
                if (!CreateDirectory(controlsFolder, false))
                    return;

                // add obout controls to newly created folder ---
                if (dlls == null)
                {
                    dlls = Directory.GetFiles(binPath, "obout*.dll", SearchOption.TopDirectoryOnly);
                }

                controlsFolder = Path.Combine(controlsFolder, this.TabName);
                // The tab folder is deleted and recreated, so only the current libraries remain in
                // it.
                if (!CreateDirectory(controlsFolder, true))
                    return;

                string file, newFile;
                foreach (string oboutFile in dlls)
                {
                    // set the destination path
                    file = Path.GetFileName(oboutFile);

                        // Existing files are overwritten. A file that fails to copy is skipped and
                        // the others still go ahead.
                        newFile = Path.Combine(controlsFolder, file);
                        try
                        {
                            File.Copy(oboutFile, newFile, true);
                        }
                        catch (UnauthorizedAccessException)
                        {
                            UnAuthorizedAccess = true;
                        }
                        catch
                        {
                        }
                }

                /*
                 NOTE:
                 Per this forum post:
                 =====================
                 "Unfortunately, this type of customization is not supported in the VS 2005 RTM version. 
                 We have investigated the possibility to programmatically create toolbox tabs and  
                 decided that this should be added to VS 2005 SP1. Now it's a common practice to use 
                 work arounds which worked in previous versions of Visual Studio (Alpha,Beta,CTP) but 
                 didn't work in the final product because they relied on hard coded keys that have 
                 changed between the beta versions and the final product." 
                */
                Window toolboxWin;
                ToolBox toolbox;
                ToolBoxTab tab;
                try
                {
                    // If the tab does not exist, Item throws and the catch skips the delete. The
                    // tab must be active before Tools.DeleteTab runs, because the command takes no
                    // tab name.
                    toolboxWin = visualStudio.Windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}");
                    toolbox = (ToolBox)toolboxWin.Object;
                    tab = toolbox.ToolBoxTabs.Item(TabName);

                    toolboxWin.Activate();
                    tab.Activate();
                    // Delete the customized tab  (if already exists)
                    visualStudio.ExecuteCommand("Tools.DeleteTab", String.Empty);
                }
                catch { }

                try
                {
                    // Runs only after the DLLs are in place under the Controls folder. Command
                    // failures are swallowed apart from recording denied access.
                    visualStudio.ExecuteCommand("Tools.InstallCommunityControls", String.Empty);
                    visualStudio.ExecuteCommand("Tools.SortItemsAlphabetically", String.Empty);
                }
                catch (UnauthorizedAccessException)
                {
                    UnAuthorizedAccess = true;
                }
                catch (Exception) { }
                // Reached whether or not the commands succeeded, so the automation instance never
                // stays open after an install.
                visualStudio.Quit();
            }
        }

        /// <summary>
        /// Works depth-first. Attributes are reset to Normal so read-only files can be deleted, and
        /// subfolders are emptied first so the non-recursive Directory.Delete finds an empty
        /// folder.
        /// </summary>
        public static bool DeleteDirectory(string target_dir)
        {
            bool result = false;

            string[] files = Directory.GetFiles(target_dir);
            string[] dirs = Directory.GetDirectories(target_dir);

            foreach (string file in files)
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }

            foreach (string dir in dirs)
            {
                DeleteDirectory(dir);
            }

            Directory.Delete(target_dir, false);

            return result;
        }

        /// <summary>
        /// With delExists false and an existing folder, nothing happens and true is returned. With
        /// delExists true, a failed delete is swallowed, and the result depends only on
        /// CreateDirectory, which succeeds on an existing folder.
        /// </summary>
        private bool CreateDirectory(string path, bool delExists)
        {
            bool success = true;
            bool exists = Directory.Exists(path);

            if (delExists)
            {
                if (exists)
                {
                    try
                    {
                        DeleteDirectory(path);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        UnAuthorizedAccess = true;
                    }
                    catch
                    {
                    }
                }
            }

            if (delExists || !exists)
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (UnauthorizedAccessException)
                {
                    success = false;
                    UnAuthorizedAccess = true;
                }
                catch
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Releases each created COM DTE and passes null to CoRegisterMessageFilter to unregister the
        /// filter. The forced collection and wait let remaining runtime-callable wrappers finalize.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);

            if (DesignTimeEnvironment2005 != null && Marshal.IsComObject(DesignTimeEnvironment2005))
                Marshal.ReleaseComObject(DesignTimeEnvironment2005);

            if (DesignTimeEnvironment2008 != null && Marshal.IsComObject(DesignTimeEnvironment2008))
                Marshal.ReleaseComObject(DesignTimeEnvironment2008);

            if (DesignTimeEnvironment2010 != null && Marshal.IsComObject(DesignTimeEnvironment2010))
                Marshal.ReleaseComObject(DesignTimeEnvironment2010);

            CoRegisterMessageFilter(null, out _OldOleFilter);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        #region IOleMessageFilter Members

        /// <summary>
        /// Returning 0 accepts every incoming call.
        /// </summary>
        int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return 0;
        }

        /// <summary>
        /// Under the COM message filter contract, a return of 50 asks COM to retry the rejected
        /// call after 50 ms, and -1 cancels it so the call fails in the caller.
        /// </summary>
        int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // Thread call was refused, try again.
            if (dwRejectType == 2)
                return 50;

            return -1;
        }

        int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            // Return the flag PENDINGMSG_WAITDEFPROCESS.
            return 2;
        }

        #endregion
    }
}

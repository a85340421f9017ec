/*
 * Finds the development environment object registered for the current process in the COM running
 * object table, copies the first active project's properties into a table of names and text
 * values, and resolves paths against the project folder. The constructor runs init, which fills
 * the table, and MapPath reads FullPath and BrowseURL from it through ProjectProperties.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using EnvDTE;

namespace DrameTec.FileUpload
{
    /// <summary>
    /// ControlDesignerHelper class used mainly with the design in order to get
    /// information about the project.
    /// </summary>
    public class ControlDesignerHelper
    {
        [DllImport("ole32.dll", EntryPoint = "GetRunningObjectTable")]
        static extern int GetRunningObjectTable(int reserved, out UCOMIRunningObjectTable prot);

        [DllImport("ole32.dll", EntryPoint = "CreateBindCtx")]
        static extern int CreateBindCtx(int reserved, out UCOMIBindCtx ppbc);

        private DTE _oDTE;
        private Hashtable ProjectPropertiesHashTable = new Hashtable();


        /// <summary>
        /// Constructs an instance of the ControlDesignerHelper class.
        /// </summary>
        public ControlDesignerHelper()
        {
            init();
        }

        ~ControlDesignerHelper()
        {
            _oDTE = null;
        }

        /// <summary>
        /// Missing keys, including every key when init found no environment, return the literal
        /// text none rather than null.
        /// </summary>
        private string ProjectProperties(string key)
        {
            if (ProjectPropertiesHashTable.ContainsKey(key))
                return ProjectPropertiesHashTable[key].ToString();
            else
                return "none";
        }

        /// <summary>
        /// Returns an absolute path corresponding to the web-relative path provided as a parameter.
        /// </summary>
        /// <param name="path">Web-relative path.</param>
        public string MapPath(string path)
        {
            // path must be non-empty, since Substring(0, 1) throws otherwise; a leading slash
            // marks a site-rooted path.
            if (path.Substring(0, 1) == "/")
            {
                string sFullPath = ProjectProperties("FullPath").Replace(@"\", "/");
                string sBrowseURL = ProjectProperties("BrowseURL");
                int i = sFullPath.Length - 1;
                int j = sBrowseURL.Length - 1;
                while (i >= 0 && j >= 0 && sFullPath.Substring(i, 1) == sBrowseURL.Substring(j, 1))
                {
                    i -= 1;
                    j -= 1;
                }
                // If either string ran out, the path is returned unchanged. Otherwise the first i
                // + 2 characters of FullPath are kept, which is C:\Web\ in the example, followed
                // by a backslash and the path without its leading slash.
                if (i >= 0 && j >= 0)
                    return ProjectProperties("FullPath").Substring(0, Math.Min(i + 2, sFullPath.Length)) + "\\" + path.Replace("/", "\\").Substring(1, path.Length - 1);
                else
                    return path;
            }
            else
                return Path.Combine(ProjectProperties("FullPath"), path.Replace("/", "\\"));
        }

        /// <summary>
        /// Reads each running moniker's display name through a fresh bind context and casts every
        /// object whose name starts with left and ends with right to DTE. A later match overwrites
        /// an earlier one, and _oDTE is left as it was when nothing matches.
        /// </summary>
        private void GetMSDEVFromGIT(string left, string right)
        {
            try
            {
                int i;
                UCOMIRunningObjectTable prot;
                UCOMIMoniker[] ppenumMoniker = new UCOMIMoniker[1];

                GetRunningObjectTable(0, out prot);
                UCOMIEnumMoniker enumMoniker;
                prot.EnumRunning(out enumMoniker);
                enumMoniker.Reset();

                while (enumMoniker.Next(1, ppenumMoniker, out i) == 0)
                {
                    string str;
                    UCOMIBindCtx ctx;
                    object ob;
                    CreateBindCtx(0, out ctx);
                    ppenumMoniker[0].GetDisplayName(ctx, null, out str);
                    if (str.StartsWith(left) && str.EndsWith(right) && str.Length > right.Length && !char.IsDigit(str[str.Length - right.Length - 1]))
                    {
                        prot.GetObject(ppenumMoniker[0], out ob);
                        _oDTE = (DTE)ob;
                    }
                }

            }
            catch (Exception Ex)
            {
                throw new Exception("ControlDesignerHelper: " + Ex.Message);
            }

        }

        /// <summary>
        /// Initializes the ControlDesignerHelper class. Retrieves information about
        /// the project during design-time.
        /// </summary>
        public void init()
        {
            Array MyProjects;
            Project MyProject;
            string result = "";
            // Clearing first lets a repeated call rebuild the table without running into duplicate
            // keys.
            ProjectPropertiesHashTable.Clear();

            try
            {
                GetMSDEVFromGIT("!VisualStudio.DTE.8", Process.GetCurrentProcess().Id.ToString());
                if (_oDTE != null)
                {
                    MyProjects = _oDTE.ActiveSolutionProjects as Array;
                    // Only the first active project is read.
                    MyProject = (Project)MyProjects.GetValue(0);
                    EnvDTE.Properties _oProps;
                    _oProps = MyProject.Properties;

                    for (int i = 1; i <= _oProps.Count; i++)
                    {
                        // Each property is read in its own try, so a value that fails or a
                        // duplicate name rejected by Add is skipped and the rest still load; the
                        // first entry under a name keeps its value.
                        try
                        {
                            result = "";
                            if (_oProps.Item(i).Value != null)
                            {
                                result = _oProps.Item(i).Value.ToString();
                            }
                            ProjectPropertiesHashTable.Add(_oProps.Item(i).Name, result);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("ControlDesignerHelper: init(): " + ex.Message);
            }
        }

    }
}

/*
 * A design-time base designer that maps an application path to a file on disk using the hosting
 * project's root folder. It returns null when there is no site, no web application service, or no
 * result inside the project.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;

namespace Obout.Ajax.UI.HTMLEditor
{
    public abstract class DesignerWithMapPath : ControlDesigner
    {
        /// <summary>
        /// Exposes the base class's protected RootDesigner to the rest of the assembly.
        /// </summary>
        internal new WebFormsRootDesigner RootDesigner
        {
            get { return base.RootDesigner; }
        }

        public string MapPath(string originalPath)
        {
            string mappedPath = null;

            System.ComponentModel.ISite site = Component.Site;
            if (site != null)
            {
                IWebApplication service = (IWebApplication)site.GetService(typeof(IWebApplication));
                if (service != null)
                {
                    string pth = originalPath.Replace("/", "\\");
                    bool isRelative = false;
                    // Leading backslashes and tildes are stripped, and their presence marks the
                    // path as rooted at the project: "~/css/q.css" in a project at C:\Site maps to
                    // C:\Site\css\q.css.
                    while (pth.Length > 0 && (pth.Substring(0, 1) == "\\" || pth.Substring(0, 1) == "~"))
                    {
                        isRelative = true;
                        pth = pth.Substring(1);
                        if (pth.Length == 0)
                            break;
                    }
                    string projectPath = service.RootProjectItem.PhysicalPath;

                    if (isRelative)
                        mappedPath = Path.Combine(projectPath, pth);
                    else
                    {
                        // A path without such a prefix is taken relative to the folder of the
                        // document being designed, with the same prefix stripping: "q.css" in
                        // ~/pages/a.aspx becomes C:\Site\pages\q.css.
                        string underProjectPath = Path.GetDirectoryName(RootDesigner.DocumentUrl).Replace("/", "\\");
                        while (underProjectPath.Length > 0 && (underProjectPath.Substring(0, 1) == "\\" ||
                            underProjectPath.Substring(0, 1) == "~"))
                        {
                            underProjectPath = underProjectPath.Substring(1);
                            if (underProjectPath.Length == 0)
                                break;
                        }
                        mappedPath = Path.Combine(Path.Combine(projectPath, underProjectPath), pth);
                    }

                    // The combined path is passed through RootDesigner.ResolveUrl, the first eight
                    // characters of the result are dropped, and slashes are turned back into
                    // backslashes; a result that does not start with the project path is rejected
                    // with null.
                    mappedPath = RootDesigner.ResolveUrl(mappedPath).Substring(8).Replace("/", "\\");
                    if (mappedPath.IndexOf(projectPath) != 0)
                    {
                        mappedPath = null;
                    }
                }
            }
            return mappedPath;
        }
    }
}

/*
 * Loads localized strings for a family of controls from a .resx file and answers lookups by class
 * and property name. The constructor builds a virtual folder from the concrete reader's namespace
 * and the folder name its subclass gives. It maps that folder to disk through the page or the HTTP
 * context, picks the file for the requested culture with fallbacks, and reads every data/value
 * pair into an in-memory list. GetString then searches that list, walking up the class's base
 * types until it finds a match or returns the default.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Threading;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Obout.Ajax.UI
{
    public abstract class ResourceReader
    {
        private Page _page;
        /// <summary>
        /// Key/value pairs kept in file order; duplicates are kept too, and GetString returns the
        /// first one whose key matches.
        /// </summary>
        private Collection<DictionaryEntry> _collection;
        private string _folderName;
        /// <summary>
        /// True only when a file for the requested culture or for its two-letter language was
        /// found; false when English was used instead.
        /// </summary>
        private bool _languageFound;

        public bool LanguageFound
        {
            get { return _languageFound; }
        }

        public ResourceReader(Page page, string folderName)
            : this(page, null, folderName, null)
        {
        }

        /// <summary>
        /// With neither a page nor a context the mapped path stays empty, so no directory is found,
        /// the list stays empty and every GetString call returns its default.
        /// </summary>
        public ResourceReader(Page page, HttpContext context, string folderName, string language)
        {
            string rsxPath = "";
            _languageFound = false;
            _page = page;
            _folderName = folderName;
            _collection = new Collection<DictionaryEntry>();

            if (_page != null)
            {
                try
                {
                    // If the page cannot map the path, the current request maps it instead.
                    rsxPath = _page.MapPath(FolderName);
                }
                catch
                {
                    rsxPath = HttpContext.Current.Request.MapPath(FolderName);
                }
            }
            else if (context != null)
            {
                rsxPath = context.Request.MapPath(FolderName);
            }

            if (Directory.Exists(rsxPath))
            {
                string xmlPath;

                if (_page != null || context != null)
                {
                    // The current thread's UI culture name is the default; a non-null language
                    // argument overrides it.
                    string langFile = Thread.CurrentThread.CurrentUICulture.Name;

                    if (language != null)
                    {
                        langFile = language;
                    }

                    xmlPath = rsxPath + langFile + ".resx";

                    // Fallback order, e.g. for es-ES: es-ES.resx, then es.resx, then en.resx; a
                    // two-letter name such as de skips the middle step. The file name is appended
                    // directly to the mapped folder path.
                    if (!File.Exists(xmlPath))
                    {
                        //remove the country code ex: es-ES > es
                        if(langFile.Length > 2)
                            xmlPath = rsxPath + langFile.Substring(0, 2) + ".resx";
                    }

                    if (!File.Exists(xmlPath))
                    {
                        xmlPath = rsxPath + @"en.resx";
                    }
                    else
                    {
                        _languageFound = true;
                    }
                }
                else
                {
                    xmlPath = rsxPath + @"en.resx";
                }

                // The English file may be missing as well; then nothing is read and every lookup
                // falls back to its default.
                if (File.Exists(xmlPath))
                {
                    XmlReader reader = null;
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    readerSettings.ConformanceLevel = ConformanceLevel.Auto;
                    readerSettings.IgnoreWhitespace = true;
                    readerSettings.IgnoreComments = true;
                    readerSettings.ValidationType = ValidationType.Schema;

                    try
                    {
                        reader = XmlReader.Create(xmlPath, readerSettings);

                        string key = null;

                        // A data element remembers its name attribute, and the next value
                        // element's text is stored under that key, which is then cleared, so a
                        // value with no named data element before it is ignored. Element names
                        // compare case-insensitively.
                        while (reader.Read())
                        {
                            XmlNodeType nType = reader.NodeType;

                            if (nType == XmlNodeType.Element)
                            {
                                if (reader.Name.ToLower() == "data")
                                {
                                    key = reader.GetAttribute("name");
                                }
                                else if (reader.Name.ToLower() == "value" && key != null)
                                {
                                    string value = reader.ReadString();
                                    _collection.Add(new DictionaryEntry(key, value));
                                    key = null;
                                }
                            }
                        }
                    }
                    finally
                    {
                        //only close if reader has been initialized, otherwise null ref exception is thrown
                        if (reader != null)
                        {
                            reader.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the path absolute through the page, or through VirtualPathUtility when there is no
        /// page, then removes any cookieless-session segment of the form (S(id))/ so the path no
        /// longer carries the session id.
        /// </summary>
        protected string ResolveUrl(string path)
        {
            string resultPath = "";

            if (_page != null)
            {
                resultPath = _page.ResolveUrl(path);
            }
            else
            {
                resultPath = VirtualPathUtility.ToAbsolute(path);
            }

            Regex r = new Regex(@"(\(S\([A-Za-z0-9_]+\)\)/)", RegexOptions.Compiled);
            resultPath = r.Replace(resultPath, "");

            return resultPath;
        }

        /// <summary>
        /// Returns the namespace part of the full name with its trailing dot, e.g. A.B.Reader gives
        /// A.B.; a name with no dot is cut after its last '+', and a name with neither gives an
        /// empty string.
        /// </summary>
        protected string ControlPrefix(Type type)
        {
            string typeName = type.FullName;
            int dotPosition = typeName.LastIndexOf(".");

            if (dotPosition < 0)
            {
                dotPosition = typeName.LastIndexOf("+");
                return typeName.Substring(0, dotPosition + 1);
            }

            return typeName.Substring(0, dotPosition + 1);
        }

        /// <summary>
        /// Name of resource as it would be soon by user's application
        /// </summary>
        protected string ResourceName
        {
            // Drops the type name and returns the last namespace segment, e.g. a reader declared
            // in a namespace ending in .ColorPicker yields ColorPicker.
            get
            {
                string className = GetType().FullName;
                int ndx = className.LastIndexOf(".");
                className = className.Substring(0, ndx);
                ndx = className.LastIndexOf(".");
                return className.Substring(ndx + 1);
            }
        }

        protected string FolderName
        {
            // The reader's namespace without its trailing dot, this resource name and the
            // subclass's folder name select the configured or default folder, which is then made
            // absolute.
            get
            {
                string prefix = ControlPrefix(GetType());
                return ResolveUrl(Utility.GetResourcesFolder(prefix.Substring(0, prefix.Length - 1), ResourceName, _folderName));
            }
        }

        /// <summary>
        /// Looks up the key ClassName.name for classType, then for each base class in turn,
        /// stopping at ScriptControlBase or the root type, where defaultValue is returned.
        /// </summary>
        public string GetString(Type classType, string name, string defaultValue)
        {
            string stringValue = null;

            if (_collection != null)
            {
                // Every occurrence of the reader's namespace prefix is removed, e.g. reader
                // A.B.Reader with classType A.B.Picker and name Title gives the key Picker.Title;
                // a class from another namespace keeps its full name.
                string classFullName = classType.FullName.Replace(ControlPrefix(GetType()), "");
                string propKey = classFullName + "." + name;
                string key;

                // searching for Class.PropertyName
                foreach (DictionaryEntry entry in _collection)
                {
                    key = entry.Key.ToString();

                    if (String.Compare(key, propKey, true) == 0)
                    {
                        stringValue = entry.Value.ToString();
                        break;
                    }
                }

                // if no string value is specified for this class property, the parent classes are tested
                if (stringValue == null)
                {
                    Type parentType = classType.BaseType;

                    if (parentType != null && parentType != typeof(ScriptControlBase))
                    {
                        stringValue = this.GetString(parentType, name, defaultValue);
                    }
                    else
                    {
                        stringValue = defaultValue;
                    }
                }
            }
            else
            {
                stringValue = defaultValue;
            }
            return stringValue;
        }
    }
}

/*
 * Shared static helpers. One registers a client script that focuses a control once the page loads,
 * and one picks the resource folder for a control family from configuration or a default. The rest
 * build object graphs from XML template files by reflection. TemplateResolver maps and parses the
 * file, setCollection turns each item element into an instance of a resolved class and adds it to
 * a collection, diveItem applies property elements and fills nested collection elements by calling
 * setCollection again, setProperty converts attribute text into property values, and getCollection
 * picks matching child elements. In design mode most template errors are skipped rather than
 * thrown.
 */
using System;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Xml;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.Configuration;
using System.Collections.Specialized;
using Obout.Ajax.UI.HTMLEditor;

namespace Obout.Ajax.UI
{
    /// <summary>
    /// Utility class for common tasks.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Sets the focus to the specified control when the page is loaded (client-side).
        /// </summary>
        /// <param name="control"></param>
        public static void SetFocusOnLoad(Control control)
        {
            // control may not be null
            if (control == null)
            {
                throw new ArgumentNullException("control", "Control cannot be null!");
            }

            // An immediately invoked function registers a load handler on Sys.Application; the
            // handler looks the element up by ClientID, focuses it only if it exists and has a
            // focus method, then removes itself so that later load events, such as those after
            // partial postbacks, do not move the focus again. Doubled braces are string.Format
            // escapes.
            string sFocusScript = 
                string.Format(
                    "(function() {{ " +
                        "var fn = function() {{ " + 
                            "var control = $get('{0}'); " +
                            "if (control && control.focus) {{ " +
                                "control.focus(); " +
                            "}} " +
                            "Sys.Application.remove_load(fn);" +
                        "}};" +
                        "Sys.Application.add_load(fn);" +
                    "}})();", 
                    control.ClientID) ;

            // The key is ClientID plus _SetFocusOnLoad under the control's type, so several calls
            // for one control in a request register the script only once; true makes the
            // ScriptManager add the script tags.
            ScriptManager.RegisterStartupScript(
                control.Page, 
                control.GetType(), 
                control.ClientID + "_SetFocusOnLoad", 
                sFocusScript, 
                true);
        }

        public static string GetResourcesFolder(string controlPrefix, string resourceName, string folderName)
        {
            // The built-in default is a virtual folder under the application root made of
            // resourceName and then folderName, always ending in a slash, e.g.
            // .../ColorPicker/Localization/.
            string xmlFolder = "~/App_Obout/" + resourceName + "/" + folderName + "/";
            // Any exception while reading configuration is swallowed, and the default folder is
            // returned.
            try
            {
                // user can set its own Resources folder for a control trought web.config
                // let's check if the user set it:
                NameValueCollection myAppSettings = WebConfigurationManager.AppSettings;                

                // The appSettings key is the control prefix, a dot and the folder name, e.g.
                // Lib.ColorPicker.Localization; a non-empty value replaces the default and gets a
                // trailing slash if it lacks one, so ~/Res becomes ~/Res/, because callers append
                // file names directly.
                string key = controlPrefix + "." + folderName;

                if (!String.IsNullOrEmpty(myAppSettings[key]))
                {
                    xmlFolder = myAppSettings[key].ToString();

                    // add '/' to the end of url if not already there
                    if (!xmlFolder.EndsWith("/"))
                    {
                        xmlFolder += "/";
                    }

                }
            }
            catch
            {
                // no user defined folder for Localization
            }

            return xmlFolder;
        }

        /// <summary>
        /// Loads an XML template file and fills emptyCollection, returning that same instance; it
        /// comes back untouched when the file cannot be mapped or does not exist. Each replacements
        /// entry is a pair, first an element type name and second the tag name used for it in the
        /// file.
        /// </summary>
        internal static V TemplateResolver<V>(string templateUrl, bool isDesign, Obout.Ajax.UI.HTMLEditor.DesignerWithMapPath designer, string defaultNameSpace, V emptyCollection, string folderUrl, string itemTagName, string[][] replacements)
        {
            V result = emptyCollection;
            {
                string path = "";

                // A templateUrl that contains a slash or backslash is used as given; a bare name
                // is combined with folderUrl. A path with no extension gets .xml, e.g. Default
                // becomes Default.xml.
                string relativePath = templateUrl.IndexOf("/") >= 0 || templateUrl.IndexOf("\\") >= 0 ? templateUrl : System.IO.Path.Combine(folderUrl, templateUrl);
                if (Path.GetExtension(relativePath).Length == 0)
                {
                    relativePath += ".xml";
                }

                // At design time the designer maps the path; otherwise the current request's
                // server does, which needs HttpContext.Current.
                if (isDesign && designer != null)
                {
                    path = designer.MapPath(relativePath);
                }
                else
                {
                    path = HttpContext.Current.Server.MapPath(relativePath);
                }
                if (String.IsNullOrEmpty(path))
                {
                    return result;
                }
                if (!File.Exists(path))
                {
                    return result;
                }

                XmlDocument xDoc = null;
                XmlElement xTemplates = null;
                XmlTextReader xReader = null;

                try
                {
                    xReader = new XmlTextReader(path);
                    // With no resolver, DTDs and external entities named in the file are not
                    // fetched.
                    xReader.XmlResolver = null;
                    xDoc = new XmlDocument();
                    xDoc.Load(xReader);
                }
                catch (Exception exc)
                {
                    // The rethrown message carries the relative path and the parser's message; the
                    // finally block closes the reader either way.
                    throw new Exception("Obout.Ajax.UI: template file '" + relativePath + "' parsing error: " + exc.Message);
                }
                finally
                {
                    if (xReader != null)
                    {
                        xReader.Close();
                    }
                }

                if (xDoc != null)
                {
                    xTemplates = xDoc.DocumentElement; //in xml file: <templates... </templates>

                }
                if (xTemplates != null)
                {
                    Collection<XmlNode> templateNodes = getCollection(xTemplates, itemTagName); //in xml file: <template ... </template>
                    // The collection's Add method is found by reflection on its runtime type,
                    // ignoring case, and every item element directly under the root element is
                    // turned into an object and passed to it.
                    setCollection(relativePath, result, result.GetType().GetMethod("Add", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase), templateNodes, isDesign, defaultNameSpace, itemTagName, replacements);
                }
            }
            return result;
        }

        /// <summary>
        /// Handles the items in document order: it resolves a class for each, creates it with its
        /// public parameterless constructor, fills it through diveItem and then passes it to Add.
        /// </summary>
        private static void setCollection(string relativeUrl, object collection, MethodInfo collectionAddInfo, Collection<XmlNode> items, bool isDesign, string defaultNameSpace, string itemTagNameReal, string[][] replacements)
        {
            // Add must take at least one parameter; the type of the first one is the type every
            // created object must fit.
            ParameterInfo[] parameters = collectionAddInfo.GetParameters();
            if (parameters.Length < 1)
            {
                throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': bad 'Add' method of a collection");
            }

            for (int i = 0; i < items.Count; i++)
            {
                XmlAttribute nameAttr = items[i].Attributes["name"];
                string className = "";

                // The class name comes from the name attribute, or from the item tag name when
                // that attribute is missing or empty, e.g. an item with name Bold and
                // defaultNameSpace Lib.Tools gives Lib.Tools.Bold.
                if (nameAttr == null)
                {
                    className = itemTagNameReal;
                }
                else
                {
                    className = nameAttr.Value;
                    if (String.IsNullOrEmpty(className))
                    {
                        className = itemTagNameReal;
                    }
                }
                if (className.IndexOf(".") < 0)
                {
                    className = defaultNameSpace + "." + className;
                }

                // The lookup ignores case and returns null instead of throwing; a name without an
                // assembly part is searched in the calling assembly and mscorlib.
                Type cType = Type.GetType(className, false, true);
                if (cType == null)
                {
                    // A second try adds ", App_Code" so that classes compiled from the site's
                    // App_Code folder can be found, but only when the name is not already
                    // assembly-qualified.
                    if (className.IndexOf(",") < 0)
                    {
                        className += ", App_Code";
                        cType = Type.GetType(className, false, true);
                    }
                    if (cType == null)
                    {
                        // At design time an unresolved item is skipped, and the remaining items
                        // are still processed.
                        if (isDesign)
                        {
                            continue;

                        }
                        throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': not found class '" + className + "' inherited from '" + itemTagNameReal + "'");

                    }
                }

                // A type with no public parameterless constructor is an error at run time and is
                // silently skipped at design time.
                ConstructorInfo cInfo = cType.GetConstructor(Type.EmptyTypes);
                if (cInfo == null)
                {
                    if (!isDesign)
                    {
                        throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': not found constructor for class '" + cType.FullName + "'");
                    }
                }
                else
                {
                    object obj = cInfo.Invoke(null);
                    // This type check throws in design mode too.
                    if (!parameters[0].ParameterType.IsInstanceOfType(obj))
                    {
                        throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': object of type'" + cType.FullName + "' can not be added to Collection<" + parameters[0].ParameterType.FullName + ">");
                    }
                    // Properties and nested collections are applied before Add, so the collection
                    // receives a fully configured object.
                    diveItem(obj, items[i], isDesign, relativeUrl, defaultNameSpace, replacements);

                    collectionAddInfo.Invoke(collection, new object[] { obj });
                }
            }
        }

        //item; node (tag: property, collection, item)
        private static void diveItem(object obj, XmlNode rootItem, bool isDesign, string relativeUrl, string defaultNameSpace, string[][] replacements)
        {

            // First the property elements of the item are applied, then each collection element
            // fills a collection property of the object; only direct child elements are
            // considered.
            Collection<XmlNode> properties = getCollection(rootItem, "property"); //<property...</property>; <property ...>
            for (int i = 0; i < properties.Count; i++)
            {
                XmlAttribute name = properties[i].Attributes["name"];
                if (name == null)
                {
                    throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': not found 'name' attribute in 'property' node");
                }
                if (String.IsNullOrEmpty(name.Value))
                {
                    throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': 'name' attribute is not set in 'property' node");
                }
                // The value attribute must be present but may be empty; its text goes to
                // setProperty unchanged.
                XmlAttribute val = properties[i].Attributes["value"];
                if (val == null)
                {
                    throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': not found 'value' attribute in 'property' node");
                }
                setProperty(obj, name.Value, val.Value, isDesign, relativeUrl);

            }
            Collection<XmlNode> collections = getCollection(rootItem, "collection"); //<collection...</collection>
            for (int i = 0; i < collections.Count; i++)
            {
                BindingFlags bindFlags0 = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase; //{ public, instance g_property-case }

                // The name is a dash-separated path: e.g. Toolbar-Buttons reads obj.Toolbar and
                // then looks up Buttons on that value, each step matched ignoring case.
                string gPropertyPath = collections[i].Attributes["name"].Value; //get_* g_property
                object gObj = obj;
                int splitPos0 = gPropertyPath.IndexOf("-");
                while (splitPos0 >= 0)
                {
                    // A leading or trailing dash throws at run time; at design time it returns,
                    // which also skips the item's remaining collection elements.
                    if (splitPos0 == 0 || splitPos0 == gPropertyPath.Length - 1)
                    {
                        if (!isDesign)
                        {
                            throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': bad property's name '" + gPropertyPath + "' for " + gObj.GetType().FullName);
                        }
                        return;
                    }
                    string gObjPart = gPropertyPath.Substring(0, splitPos0); //string gPropertyPath is Path for Objects ...Object, i
                    PropertyInfo gObjPartInfo = gObj.GetType().GetProperty(gObjPart, bindFlags0);
                    if (gObjPartInfo == null)
                    {
                        if (!isDesign)
                        {
                            throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': no property '" + gObjPart + "' for " + gObj.GetType().FullName);
                        }
                        return;
                    }

                    object gObjPartValue = null;

                    try
                    {
                        // A getter that throws is reported with the template path at run time; at
                        // design time the rest of the item is abandoned.
                        gObjPartValue = gObjPartInfo.GetValue(gObj, null);
                    }
                    catch (Exception exc)
                    {
                        if (!isDesign)
                        {
                            throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': " + exc.Message);
                        }
                        return;
                    }
                    if (gObjPartValue == null)
                    {
                        if (!isDesign)
                        {
                            throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': property '" + gObjPart + "' is null for " + gObj.GetType().FullName);
                        }
                        return;
                    }

                    gObj = gObjPartValue;
                    gPropertyPath = gPropertyPath.Substring(splitPos0 + 1);
                    splitPos0 = gPropertyPath.IndexOf("-");

                }

                // The last path segment must be a property whose type has a public Add method; its
                // current value, the existing collection instance, is filled rather than replaced.
                PropertyInfo info = gObj.GetType().GetProperty(gPropertyPath, bindFlags0);
                if (info == null)
                {
                    if (!isDesign)
                    {
                        throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': no property(collection) '" + gPropertyPath + "' for " + gObj.GetType().FullName);
                    }
                }
                else //<collection...</collection>
                {
                    MethodInfo add = info.PropertyType.GetMethod("Add", bindFlags0);
                    if (add == null)
                    {
                        if (!isDesign)
                        {
                            throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': '" + gPropertyPath + "' is not collection for " + gObj.GetType().FullName);
                        }
                    }
                    else
                    {
                        ParameterInfo[] parameters = add.GetParameters();
                        // Items are looked up under the simple type name of Add's first parameter,
                        // e.g. ToolbarButton, unless a replacements pair whose first entry matches
                        // ignoring case gives another tag; the first matching pair wins.
                        string itemTag = parameters[0].ParameterType.Name;
                        if (replacements != null)
                        {
                            for (int j = 0; j < replacements.Length; j++)
                            {
                                if (itemTag.ToLower() == replacements[j][0].ToLower())
                                {
                                    itemTag = replacements[j][1];
                                    break;
                                }
                            }
                        }

                        Collection<XmlNode> items = getCollection(collections[i], itemTag);
                        // The original type name, not the replaced tag, is used as the fallback
                        // class name for items that have no name attribute.
                        object collectionValue = info.GetValue(gObj, null);
                        if (collectionValue == null && items.Count > 0)
                        {
                            if (!isDesign)
                            {
                                throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': collection '" + gPropertyPath + "' is null for " + gObj.GetType().FullName);
                            }
                        }
                        else
                        {
                            setCollection(relativeUrl, collectionValue, add, items, isDesign, defaultNameSpace, parameters[0].ParameterType.Name, replacements);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Sets a possibly dash-separated property from text: e.g. Font-Size reads obj.Font and
        /// recurses with Size, and the final segment is converted with the property type's
        /// TypeConverter, so "10" becomes 10 for an int and "true" becomes true for a bool.
        /// </summary>
        private static void setProperty(object obj, string name, string strValue, bool design, string relativeUrl)
        {
            {
                BindingFlags bindFlags1 = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase; //{ public, instance property-case }
                Type type = obj.GetType();

                {
                    int splitPos1 = name.IndexOf("-");
                    if (splitPos1 >= 0)
                    {
                        // A leading or trailing dash throws at run time and is ignored at design
                        // time.
                        if (splitPos1 == 0 || splitPos1 == name.Length - 1)
                        {
                            if (!design)
                            {
                                throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': bad property's name '" + name + "' for " + type.FullName);
                            }
                        }
                        else
                        {
                            string part = name.Substring(0, splitPos1);
                            PropertyInfo info = type.GetProperty(part, bindFlags1);
                            if (info == null)
                            {
                                if (!design)
                                {
                                    throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': no property '" + part + "' for " + type.FullName);
                                }
                            }
                            else
                            {
                                object value = null;
                                try
                                {
                                    value = info.GetValue(obj, null);
                                }
                                catch (Exception exc)
                                {
                                    if (!design)
                                    {
                                        throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': " + exc.Message);
                                    }
                                    return;
                                }
                                if (value == null)
                                {
                                    if (!design)
                                    {
                                        throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': property '" + part + "' is null for " + type.FullName);
                                    }
                                    return;
                                }
                                setProperty(value, name.Substring(splitPos1 + 1), strValue, design, relativeUrl);
                            }
                        }
                        // Returning here keeps the whole dashed name from being looked up as a
                        // single property.
                        return;
                    }
                }

                // Properties are matched ignoring case, like every other step; a missing property
                // or a failed conversion throws at run time and is ignored at design time.
                PropertyInfo propertyInfo = type.GetProperty(name, bindFlags1);
                if (propertyInfo == null)
                {
                    if (!design)
                    {
                        throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': no property '" + name + "' for " + type.FullName);
                    }
                }
                else
                {
                    try
                    {
                        propertyInfo.SetValue(obj, System.ComponentModel.TypeDescriptor.GetConverter(propertyInfo.PropertyType).ConvertFromString(strValue), null);
                    }
                    catch (Exception exc)
                    {
                        if (!design)
                        {
                            throw new Exception("Obout.Ajax.UI: template file '" + relativeUrl + "': " + exc.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the direct child elements of parent whose tag matches name ignoring case, in
        /// document order; a null parent gives an empty collection, and deeper descendants are
        /// never included.
        /// </summary>
        private static Collection<XmlNode> getCollection(XmlNode parent, string name)
        {
            Collection<XmlNode> result = new Collection<XmlNode>();
            XmlNode node = parent;
            if (node == null)
            {
                return result;
            }
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode item = node.ChildNodes[i];
                if (item.Name.ToLower() == name.ToLower() && item.NodeType == XmlNodeType.Element)
                {
                    result.Add(item);
                }
            }
            return result;
        }
    }
}

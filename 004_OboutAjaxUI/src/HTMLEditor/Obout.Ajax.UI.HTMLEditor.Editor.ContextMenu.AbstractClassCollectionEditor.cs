/*
 * Supplies the designer's collection editors with the item types a user can add: every concrete
 * type that derives from the collection's item type, taken from this assembly and from source
 * files under the site's App_Code/HTMLEditor folder. Those source files are compiled in memory,
 * one file per compilation, against the assemblies listed in the root web.config compilation
 * section plus this assembly. Any file with a compile error contributes nothing. The reference
 * list is built once per editor instance and cached. Subclasses filter types through IsValidItem
 * and choose the name shown for each item through GetDisplayText, and the resulting list is sorted
 * by short type name.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.Design;

namespace Obout.Ajax.UI.HTMLEditor
{
	/// <summary>
	/// Base class for PopupMenuItemCollectionEditor and ButtonCollectionEditor
	/// </summary>
	public abstract class AbstractClassCollectionEditor : CollectionEditor
	{
        /// <summary>
        /// Null until Assemblies is first read; it is filled once and then reused for every file
        /// this editor compiles.
        /// </summary>
        private StringCollection _Assemblies = null;
        private StringCollection Assemblies
        {
            get
            {
                if (_Assemblies == null)
                {
                    _Assemblies = new StringCollection();

                    //Get the path of the executing assembly
                    string folder = (Assembly.GetExecutingAssembly().CodeBase).Replace("file:///", "").Replace("/", @"\");

                    // Opens the root application's configuration so its compilation assembly
                    // entries can serve as compiler references.
                    Configuration conf = WebConfigurationManager.OpenWebConfiguration("/");

                    SystemWebSectionGroup sysWeb
                        = (SystemWebSectionGroup)conf.GetSectionGroup("system.web");

                    AssemblyCollection ac = sysWeb.Compilation.Assemblies;
                    for (int i = 0; i < ac.Count; i++)
                    {
                        // Entries are full assembly names; only the part before the first comma,
                        // the simple name, is kept. For example, "System.Web.Extensions,
                        // Culture=neutral" becomes "System.Web.Extensions". The "*" wildcard entry
                        // names no single assembly and is skipped.
                        string asmName = ac[i].Assembly.Split(',')[0];
                        if (asmName == "*")
                            continue;

                        // An entry that fails to load is left out without error, so one bad entry
                        // does not stop the rest from being listed.
                        try
                        {
                            Assembly asm = Assembly.Load(asmName);
                            _Assemblies.Add(asm.CodeBase.Replace("file:///", "").Replace("/", @"\"));
                        }
                        catch
                        {
                        }
                    }

                    // This assembly's own path goes in last, so compiled files can derive from the
                    // editor's item base types.
                    _Assemblies.Add(folder);
                }
                return _Assemblies;
            }
        }

        /// <summary>
		/// Maps the physical path of the web server for a virtual server-relative path.
		/// </summary>
		/// <param name="originalPath">A server-relative URL.</param>
		/// <returns>The physical path of the web server to which the server-relative URL maps.</returns>
		public string MapPath(string originalPath)
		{
			string path = "";

			// Only a design host offers IWebApplication; without it the method returns an empty
			// string.
			IWebApplication iwa = GetService(typeof(IWebApplication)) as IWebApplication;
			if (null != iwa)
			{
				string fileName = originalPath.Replace("/", @"\");
				// Leading backslashes and tildes are stripped because Path.Combine would ignore
				// the project root if the second part were rooted. For example,
				// "/App_Code/HTMLEditor" becomes "\App_Code\HTMLEditor" and then
				// "App_Code\HTMLEditor", and "~/x" ends as "x".
				while (fileName.Length > 0 && (fileName.Substring(0, 1) == @"\" || fileName.Substring(0, 1) == "~"))
				{
					fileName = fileName.Substring(1);
					if (fileName.Length == 0)
						break;
				}
				// Rooted at the physical folder of the project open in the designer.
				string rootPath = iwa.RootProjectItem.PhysicalPath;
				path = Path.Combine(rootPath, fileName);
			}

			return path;
		}

		/// <summary>
		/// Override this method to prepare correct list of types.
		/// </summary>
		/// <param name="type">Current type.</param>
		/// <returns>True - add current type to list.</returns>
		protected virtual bool IsValidItem(Type type) { return true; }

		/// <summary>
		/// Gets the types from assembly.
		/// </summary>
		/// <param name="assembly">The assembly.</param>
		/// <param name="resultList">The result list.</param>
		protected void GetTypes(Assembly assembly, List<Type> resultList)
		{
			// Abstract types are skipped because the collection editor has to create an instance
			// of the chosen type.
			foreach (Type type in assembly.GetTypes())
			{
				if (type.IsAbstract == false)
				{
					Type currentBaseType = type;
					// Follows BaseType up the chain until it reaches the item type or object, so a
					// type matches if it is the item type itself or derives from it at any depth.
					while (currentBaseType != typeof(object) && currentBaseType != CollectionItemType)
					{
						currentBaseType = currentBaseType.BaseType;
					}
					if (currentBaseType == CollectionItemType)
					{
						bool valid = IsValidItem(type);
						// IsValidItem lets subclasses reject a type; a type already in the list is
						// not added again.
						if (valid && !resultList.Contains(type))
							resultList.Add(type);
					}
				}
			}
		}

		/// <summary>
		/// Fills the referenced assemblies.
		/// </summary>
		/// <param name="refAssemblies">The ref assemblies.</param>
		private void FillReferencedAssemblies(StringCollection refAssemblies)
		{
			// Every compilation gets the same cached list: configured assemblies first, this
			// assembly last.
			foreach (string asm in Assemblies)
			{
				refAssemblies.Add(asm);
			}
		}

		/// <summary>
		/// Gets the type from file name and add them to result list.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="resultList">The list for output types.</param>
		private void GetTypesFromFile(string fileName, List<Type> resultList)
		{
			string extension = Path.GetExtension(fileName);
			// Only files whose extension maps to a registered CodeDom language are compiled; all
			// other files are ignored.
			if (System.CodeDom.Compiler.CodeDomProvider.IsDefinedExtension(extension))
			{
				string language = System.CodeDom.Compiler.CodeDomProvider.GetLanguageFromExtension(extension);
				if (System.CodeDom.Compiler.CodeDomProvider.IsDefinedLanguage(language))
				{
					System.CodeDom.Compiler.CodeDomProvider provider
						= System.CodeDom.Compiler.CodeDomProvider.CreateProvider(language);

					CompilerParameters parms = new CompilerParameters();
					// Output stays in memory, so no file is written and each call yields a
					// separate new assembly.
					parms.GenerateInMemory = true;
					parms.TreatWarningsAsErrors = false;
					parms.GenerateExecutable = false;

					FillReferencedAssemblies(parms.ReferencedAssemblies);

					CompilerResults results = provider.CompileAssemblyFromFile(parms, new string[] { fileName });
					bool error = false;
					// Warnings are tolerated; the first real error marks the file as failed, and
					// none of its types are added.
					for (int i = 0; i < results.Errors.Count; i++)
					{
						if (!results.Errors[i].IsWarning)
						{
							error = true;
							break;
						}
					}
					if (!error)
					{
						GetTypes(results.CompiledAssembly, resultList);
					}
				}
			}
		}

		/// <summary>
		/// Inspects the executable files and add types to resultList.
		/// </summary>
		/// <param name="folder">The folder.</param>
		/// <param name="resultList">The list for output types.</param>
		private void InspectExecutableFiles(string folder, List<Type> resultList)
		{
			// Walks the tree depth first, subfolders before the folder's own files; each file
			// compiles on its own, so one file cannot use types declared in another.
			foreach (string subFolder in Directory.GetDirectories(folder))
			{
				InspectExecutableFiles(subFolder, resultList);
			}
			foreach (string filePath in Directory.GetFiles(folder))
			{
				GetTypesFromFile(filePath, resultList);
			}
		}

		/// <summary>
		/// Compares the specified x.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>Result of comparison.</returns>
		private static int Compare(Type x, Type y)
		{
			// Orders by short name only, so same-named types from different namespaces end up next
			// to each other in no fixed order.
			return x.Name.CompareTo(y.Name);
		}

		/// <summary>
		/// Gets the all button types.
		/// </summary>
		/// <returns>All button types.</returns>
		protected List<Type> GetAllButtonTypes()
		{
			List<Type> typeList = new List<Type>();

			// Built-in types from this assembly are gathered first; user types found under
			// App_Code are appended after them.
			GetTypes(Assembly.GetExecutingAssembly(), typeList);

			string codeDirectoryPath = MapPath("/App_Code/HTMLEditor");
			// If the scan throws, the method waits 500 ms and scans once more. Types gathered
			// by the failed scan are dropped first, and a second failure is not caught here.
			try
			{
				if (Directory.Exists(codeDirectoryPath))
				{
					InspectExecutableFiles(codeDirectoryPath, typeList);
				}
			}
			catch
			{
				// wait half a second and try once more
				System.Threading.Thread.Sleep(500);
				typeList.Clear();
				GetTypes(Assembly.GetExecutingAssembly(), typeList);
				if (Directory.Exists(codeDirectoryPath))
				{
					InspectExecutableFiles(codeDirectoryPath, typeList);
				}
			}

			// Sorting by short name mixes built-in and user types into one alphabetical list.
			typeList.Sort(Compare);

			return typeList;
		}

		/// <summary>
		/// Creates the new item types.
		/// </summary>
		/// <returns>The types that can be created in the collection.</returns>
		protected override Type[] CreateNewItemTypes()
		{
			// The full scan, including any compilation, runs each time the designer asks for the
			// addable types.
			return GetAllButtonTypes().ToArray();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AbstractClassCollectionEditor"/> class.
		/// </summary>
		/// <param name="type">The type.</param>
		public AbstractClassCollectionEditor(Type type)
			: base(type)
		{
		}
	}

	/// <summary>
	/// Buttons Collection Editor
	/// </summary>
	public class ButtonCollectionEditor : AbstractClassCollectionEditor
	{
		#region GetDisplayText override
		/// <summary>
		/// Gets display text of item 'value'
		/// </summary>
		/// <param name="value">item</param>
		/// <returns>Display text</returns>
		protected override string GetDisplayText(object value)
		{
			// The longer prefix is removed first, so "Obout.Ajax.UI.HTMLEditor.ToolbarButton.X"
			// becomes "X"; removing the shorter prefix first would leave "ToolbarButton.X".
			return value.GetType().ToString().
				Replace("Obout.Ajax.UI.HTMLEditor.ToolbarButton.", string.Empty).
				Replace("Obout.Ajax.UI.HTMLEditor.", string.Empty);
		}
		#endregion

		#region IsValidItem override
		/// <summary>
		/// Override this method to prepare correct list of types.
		/// </summary>
		/// <param name="type">Current type to validate.</param>
		/// <returns>True - current type is valid.</returns>
		protected override bool IsValidItem(Type type)
		{
			bool result = true;

			// Types without ButtonsListAttribute are listed; when it is present, ShowInList
			// decides. Passing inherit true means an attribute on a base class also counts.
			object[] attributes = type.GetCustomAttributes(typeof(ToolbarButton.ButtonsListAttribute), true);
			if (null != attributes && attributes.Length > 0)
			{
				ToolbarButton.ButtonsListAttribute attribute = attributes[0] as ToolbarButton.ButtonsListAttribute;
				result = attribute.ShowInList;
			}

			return result;
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="type">Type</param>
		public ButtonCollectionEditor(Type type)
			: base(type)
		{ }
	}

	/// <summary>
	/// Buttons Collection Editor
	/// </summary>
	public class RemoveEditButtonCollectionEditor : ButtonCollectionEditor
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="type">Type</param>
		public RemoveEditButtonCollectionEditor(Type type)
			: base(type)
		{ }
	}

	/// <summary>
	/// Popup Menu Collection Editor
	/// </summary>
	public class ItemCollectionEditor : AbstractClassCollectionEditor
	{
		#region GetDisplayText override
		/// <summary>
		/// Gets display text of item 'value'
		/// </summary>
		/// <param name="value">item</param>
		/// <returns>Display text</returns>
		protected override string GetDisplayText(object value)
		{
			// The ContextMenu prefix is stripped before the shorter one, so
			// "Obout.Ajax.UI.HTMLEditor.ContextMenu.PasteItem" shows as "PasteItem".
			return value.GetType().ToString().
				Replace("Obout.Ajax.UI.HTMLEditor.ContextMenu.", string.Empty).
				Replace("Obout.Ajax.UI.HTMLEditor.", string.Empty);
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="type">Type</param>
		public ItemCollectionEditor(Type type)
			: base(type)
		{ }
	}
}

/*
 * Keeps three keyed registries: page scripts, script file paths and style file paths. Each
 * Register method removes any entry under the same key before adding, so the last registration for
 * a key wins and Hashtable.Add does not throw on the duplicate. The setters replace a whole table
 * at once.
 */
namespace DrameTec
{
	using System.Collections;

	internal class ClientManager
	{
		private Hashtable _Scripts = new Hashtable();
		private Hashtable _ScriptFiles = new Hashtable();
		private Hashtable _StyleFiles = new Hashtable();

		internal Hashtable Scripts
		{
			get { return this._Scripts; }
			set { this._Scripts = value; }
		}

		internal Hashtable ScriptFiles 
		{
			get { return this._ScriptFiles; }
			set { this._ScriptFiles = value; }
		}

		internal Hashtable StyleFiles 
		{
			get { return this._StyleFiles; }
			set { this._StyleFiles = value; }
		}

		public void RegisterScript(string ScriptKey, string Script) 
		{
			if (Scripts.ContainsKey(ScriptKey))
				Scripts.Remove(ScriptKey);

			Scripts.Add(ScriptKey, Script);
		}

		public void RegisterScriptFile(string ScriptFileKey, string ScriptFilePath)
		{
			if (ScriptFiles.ContainsKey(ScriptFileKey))
				ScriptFiles.Remove(ScriptFileKey);

			ScriptFiles.Add(ScriptFileKey, ScriptFilePath);
		}

		public void RegisterStyleFile(string StyleFileKey, string StyleFilePath)
		{
			if (StyleFiles.ContainsKey(StyleFileKey))
				StyleFiles.Remove(StyleFileKey);

			StyleFiles.Add(StyleFileKey, StyleFilePath);
		}
	}
}

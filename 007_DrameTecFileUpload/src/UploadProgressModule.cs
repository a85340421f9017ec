using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Text;
using System.Security.Cryptography;
using System.Security.Permissions;

using System.Collections.Generic;

using System.Text.RegularExpressions;

using valtaVio;

using System.Threading;

namespace DrameTec.FileUpload
{
	/// <summary>
	/// ASP.NET creates one module instance per HttpApplication object, and each of those serves one
	/// request at a time. The instance fields currentKey and AllowedFiles therefore belong to the
	/// request being processed, while the key stores, the mutex name and the parsing helpers are
	/// static and shared by the whole application domain.
	/// </summary>
	public class UploadProgressModule : IHttpModule
	{
        /// <summary>
        /// Typed list behind the in-process store. Remove(i) shifts every later Key down one index,
        /// which is why each loop here that removes an entry either breaks out at once or restarts
        /// its scan from index 0.
        /// </summary>
        private class Keys : CollectionBase
        {
            public int Add(Key i)
            {
                return base.List.Add(i);
            }

            public void Remove(int i)
            {
                base.List.RemoveAt(i);
            }

            public Key this[int index]
            {
                get
                {
                    return (Key)base.List[index];
                }
            }
        }

		/// <summary>
		/// Query-string parameter that carries the key's Value; IsUploadPages intercepts a POST
		/// only when this value is non-empty.
		/// </summary>
		internal const string sessionPropertyName = "DrameTecFileUploadSessionId";
		internal const string pollingPropertyName = "DrameTecFileUploadPolling";

        #region Keys Class

        /// <summary>
        /// Progress and settings record for one upload, looked up by Value. In the in-process store
        /// getKeyValue hands out the stored instance itself, so a change made by one request is
        /// seen at once by every reader. In the web garden store each read rebuilds a new instance
        /// from the key file, so changes reach other readers only after setKeyValue writes them.
        /// </summary>
        public class Key
        {
            public Key(string val, DateTime time, AllowedFileFormats afs, bool cutAndSave, string oldGuid)
            {
                this.Value = val;
                this.Time = time;
                this.Afs = afs;
                this.CutAndSave = cutAndSave;
                this.OldGuid = oldGuid;
            }
            private string _value = "";
            private DateTime _time = DateTime.Now;
            private bool _cutAndSave = false;
            private AllowedFileFormats _afs = null;
            private string _OldGuid = "";
            /// <summary>
            /// Entries for finished file parts, joined by the two characters backslash and n. Each
            /// entry is the file name, optionally followed by "/length" and "/error code", for
            /// example a.jpg/1000 then b.exe/2048/-2. Having no real line breaks lets serialize
            /// store it on one line unescaped.
            /// </summary>
            private string _UploadedList = "";
            private long _TotalSize = 0;
            /// <summary>
            /// Updated to the running count of raw body bytes read after each chunk; TotalSize
            /// holds the request's ContentLength.
            /// </summary>
            private long _CurrentSize = 0;
            /// <summary>
            /// Handshake value for waitRequest: do_request sets it to "0" when a request starts,
            /// and waitRequest polls until the stored value is anything else, then writes "0" back.
            /// </summary>
            private string _Blocker = "";
            /// <summary>
            /// Read back from the store on each chunk of the chunked loop in do_request; when it is
            /// true, the upload is aborted with the fixed cancel message.
            /// </summary>
            private bool _CurrentCanceled = false;
            private string _CurrentFileName = "";
            /// <summary>
            /// Percentage text such as "(33%)" that saveFile sets while copying a part to its temp
            /// file, and clears when the copy is done.
            /// </summary>
            private string _CurrentServerWork = "";
            private string _CurrentFileHeader = "";
            /// <summary>
            /// Zero-based index of the file part being read; once the body is fully read,
            /// do_request sets it to the number of file parts seen.
            /// </summary>
            private int _CurrentFileNumber = 0;
            /// <summary>
            /// Non-empty only while a rejected part waits in stopRequest; stopRequest sets it
            /// before waiting and clears it afterwards.
            /// </summary>
            private string _CurrentException = "";
            /// <summary>
            /// Key ID
            /// </summary>
            public string Value
            {
                set
                {
                    _value = value;
                }
                get
                {
                    return _value;
                }
            }
            /// <summary>
            /// Creation moment for keys issued by GetAccessKey; keys rebuilt from a file get the
            /// read time instead, and checkOldKeys uses it only for in-process keys.
            /// </summary>
            public DateTime Time
            {
                set
                {
                    _time = value;
                }
                get
                {
                    return _time;
                }
            }
            /// <summary>
            /// When true, every accepted file part is saved to temp files and removed from the body
            /// that reaches the page; rejected parts are removed either way.
            /// </summary>
            public bool CutAndSave
            {
                set
                {
                    _cutAndSave = value;
                }
                get
                {
                    return _cutAndSave;
                }
            }
            /// <summary>
            /// Allowed formats for the upload. It can be null for an in-process key, while a key
            /// read from a file always gets a collection, empty when no formats line was stored.
            /// </summary>
            public AllowedFileFormats Afs
            {
                set
                {
                    _afs = value;
                }
                get
                {
                    return _afs;
                }
            }

            /// <summary>
            /// Carried through both stores unchanged; checkGuid looks records up by it.
            /// </summary>
            public string OldGuid
            {
                set
                {
                    _OldGuid = value;
                }
                get
                {
                    return _OldGuid;
                }
            }

            public string UploadedList
            {
                set
                {
                    _UploadedList = value;
                }
                get
                {
                    return _UploadedList;
                }
            }

            public long TotalSize
            {
                set
                {
                    _TotalSize = value;
                }
                get
                {
                    return _TotalSize;
                }
            }

            public long CurrentSize
            {
                set
                {
                    _CurrentSize = value;
                }
                get
                {
                    return _CurrentSize;
                }
            }

            public string Blocker
            {
                set
                {
                    _Blocker = value;
                }
                get
                {
                    return _Blocker;
                }
            }
            public string CurrentFileName
            {
                set
                {
                    _CurrentFileName = value;
                }
                get
                {
                    return _CurrentFileName;
                }
            }

            public string CurrentServerWork
            {
                set
                {
                    _CurrentServerWork = value;
                }
                get
                {
                    return _CurrentServerWork;
                }
            }
            public string CurrentFileHeader
            {
                set
                {
                    _CurrentFileHeader = value;
                }
                get
                {
                    return _CurrentFileHeader;
                }
            }
            public bool CurrentCanceled
            {
                set
                {
                    _CurrentCanceled = value;
                }
                get
                {
                    return _CurrentCanceled;
                }
            }
            public string CurrentException
            {
                set
                {
                    _CurrentException = value;
                }
                get
                {
                    return _CurrentException;
                }
            }
            public int CurrentFileNumber
            {
                set
                {
                    _CurrentFileNumber = value;
                }
                get
                {
                    return _CurrentFileNumber;
                }
            }
        }

        #endregion

        #region Keys manager
        /// <summary>
        /// Reads the WebGarden app setting on every call. A missing, empty or unparsable value
        /// leaves the default true, which selects the file store in the temp folder; only an
        /// explicit false selects the static in-process list.
        /// </summary>
        internal static bool IsWebGarden()
        {
            NameValueCollection settings = WebConfigurationManager.AppSettings;

            bool WebGarden = true;
            if (!String.IsNullOrEmpty(settings["DrameTec.FileUpload.WebGarden"]))
            {
                try
                {
                    WebGarden = Boolean.Parse(settings["DrameTec.FileUpload.WebGarden"]);
                }
                catch
                {
                }
            }
            return WebGarden;
        }
        /// <summary>
        /// Appends a timestamped line to a log file in the temp folder, plus a dump of the Key's
        /// fields when key is not null, but only when the Log app setting parses as true; a missing
        /// or malformed setting disables logging. Every call in this class passes null for key.
        /// </summary>
        internal static void Log(string header, Key key)
        {
            NameValueCollection settings = WebConfigurationManager.AppSettings;

            bool log = false;
            if (!String.IsNullOrEmpty(settings["DrameTec.FileUpload.Log"]))
            {
                try
                {
                    log = Boolean.Parse(settings["DrameTec.FileUpload.Log"]);
                }
                catch { ;}
            }
            if (!log)
            {
                return;
            }

            // logLock serializes writers inside this process only, so writers in other worker
            // processes can still collide on the file; the IOException catch then drops that
            // entry. An UnauthorizedAccessException is not an IOException and still reaches the
            // caller.
            lock (logLock)
            {
            try
            {
            using (StreamWriter w = File.AppendText(Path.Combine(UploadProgressModule.getTempFolderName(), "DrameTec.FileUploadProgress.Log.txt")))
            {
                w.WriteLine(DateTime.Now.ToString() + ": " + header + (key != null ? ":" : ""));
                if (key != null)
                {
                    w.WriteLine("--------------------------------------");
                    w.WriteLine("Value: " + key.Value);
                    w.WriteLine("TotalSize: " + key.TotalSize);
                    w.WriteLine("CurrentSize: " + key.CurrentSize);
                    w.WriteLine("CurrentFileHeader: " + key.CurrentFileHeader);
                    w.WriteLine("Blocker: " + key.Blocker);
                    w.WriteLine("Files number: " + key.CurrentFileNumber);
                    w.WriteLine("");
                    w.WriteLine("");
                }
                w.Close();
            }
            }
            catch (IOException)
            {
            }
            }
        }

        private static readonly object logLock = new object();

        /// <summary>
        /// Key file path used by the web garden store: the temp folder, the key's decimal Value and
        /// GuidExtension. checkKey, checkGuid, GetAccessKey and checkOldKeys find the same files by
        /// listing that extension.
        /// </summary>
        private static string getKeyPathInTemp(string guid)
        {
            return Path.Combine(UploadProgressModule.getTempFolderName(), guid + GuidExtension);
        }        
                        
        /// <summary>
        /// Static, so one list serves every module instance in the application domain. It is read
        /// and changed only while the named mutex is held; createKeyValue is no exception, because
        /// its caller already holds the mutex.
        /// </summary>
        private static Keys p_keys = new Keys();
        private static Keys _keys
        {
            get
            {
                return p_keys;
            }
        }

        /// <summary>
        /// Stores objectValue under guid, replacing any previous record. The web garden branch
        /// overwrites the key file. The in-process branch removes the first Key with the same Value
        /// and appends the new object, so at most one entry per key is kept.
        /// </summary>
        internal static void setKeyValue(string guid, Key objectValue)
        {
            //this method searches for a key with the same Guid (could be the case for custom events)
            //and removes it before creating a new key, no need to check first if key exists
            //it works fine for both web garden and normal applications
            bool createdNew;
            // Named mutex shared by every process that opens the same name. Asking for initial
            // ownership gives it to this thread only when this call creates the mutex; if it
            // already existed, createdNew is false and WaitOne blocks until the holder releases
            // it. Either way the finally releases exactly one ownership, and the same pattern
            // guards every store operation in this class.
            using (Mutex mutex = new Mutex(true, MUTEX_LOCKED_FORMAT, out createdNew))
            {
                try
                {
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }

                    if (IsWebGarden())
                    {
                        // Passing false for append truncates the file, so each write replaces the
                        // whole record. Rewriting it on every progress update also refreshes its
                        // last-write time, which checkOldKeys uses to expire key files.
                        using (StreamWriter w = new StreamWriter(getKeyPathInTemp(guid), false))
                        {
                            serialize(w, objectValue);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _keys.Count; i++)
                        {
                            if (_keys[i].Value == guid)
                            {
                                _keys.Remove(i);
                                break;
                            }
                        }
                        _keys.Add(objectValue);

                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// Same store logic as setKeyValue, without taking the mutex. Its one caller here,
        /// GetAccessKey, already holds the mutex while it checks that the new key is unused and
        /// then creates it, so no other process can claim the same number in between.
        /// </summary>
        internal static void createKeyValue(string guid, Key objectValue)
        {
            //this method searches for a key with the same Guid (could be the case for custom events)
            //and removes it before creating a new key, no need to check first if key exists
            if (IsWebGarden())
            {
                using (StreamWriter w = new StreamWriter(getKeyPathInTemp(guid), false))
                {
                    serialize(w, objectValue);
                }
            }
            else
            {
                for (int i = 0; i < _keys.Count; i++)
                {
                    if (_keys[i].Value == guid)
                    {
                        _keys.Remove(i);
                        break;
                    }
                }
                _keys.Add(objectValue);
            }
        }

        // a text as a script string's content (the file store keeps CurrentFileHeader and CurrentException so)
        internal static string Escape(string text)
        {
            // Doubles backslashes, escapes double quotes, turns each line feed into backslash-n
            // and drops carriage returns, so the result fits on one line. Example: a"b CR LF c
            // becomes a\"b\nc with literal backslashes, which unescapeLine turns back into a"b, a
            // line feed and c; the carriage return is lost.
            return text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "");
        }

        /// <summary>
        /// Writes one field per line in a fixed order that getKeyValue reads back by position, so
        /// the two methods must change together. Only CurrentFileHeader and CurrentException are
        /// escaped; the other strings are written as they are.
        /// </summary>
        private static void serialize(StreamWriter fs, Key objectValue)
        {
            fs.WriteLine(objectValue.TotalSize);
            fs.WriteLine(objectValue.CurrentSize);
            fs.WriteLine(objectValue.CurrentFileNumber);
            fs.WriteLine(objectValue.CurrentFileName);
            fs.WriteLine(objectValue.CurrentServerWork);
            fs.WriteLine(objectValue.UploadedList);
            fs.WriteLine(Escape(objectValue.CurrentFileHeader));
            fs.WriteLine(Escape(objectValue.CurrentException));
            fs.WriteLine(objectValue.Blocker);
            fs.WriteLine(objectValue.CurrentCanceled);
            fs.WriteLine(objectValue.CutAndSave);
            fs.WriteLine(objectValue.OldGuid);
            // The formats line is written only when Afs is not null, as "ext,max;" per entry: jpg
            // with 1048576 and * with -1 give jpg,1048576;*,-1;.
            if (objectValue.Afs != null)
            {
                string AllowedFileS = "";
                for (int i = 0; i < objectValue.Afs.Count; i++)
                {
                    AllowedFileS += objectValue.Afs[i].Ext;
                    AllowedFileS += ",";
                    AllowedFileS += objectValue.Afs[i].MaxByteSize.ToString();
                    AllowedFileS += ";";
                }
                fs.WriteLine(AllowedFileS);
            }
        }

        /// <summary>
        /// Reverses Escape. A backslash followed by n becomes a line feed, a backslash followed by
        /// any other character yields that character, and a lone trailing backslash is kept. A null
        /// line, which ReadLine returns at end of file, stays null.
        /// </summary>
        private static string unescapeLine(string value)
        {
            if (value == null)
                return null;
            StringBuilder sb = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length)
                {
                    char n = value[++i];
                    sb.Append(n == 'n' ? '\n' : n);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// In the in-process store this returns the stored Key itself, or null when no entry has
        /// that Value. In the web garden store it builds a new Key from the file, and a missing key
        /// file makes the StreamReader constructor throw (FileNotFoundException) instead of
        /// returning null; checkGuid catches that per file.
        /// </summary>
        internal static Key getKeyValue(string guid)
        {
            //this method returns null if not found
            bool createdNew;

            using (Mutex mutex = new Mutex(true, MUTEX_LOCKED_FORMAT, out createdNew))
            {
                try
                {
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }

                    Key result = null;
                    if (IsWebGarden())
                    {
                        using (StreamReader r = new StreamReader(getKeyPathInTemp(guid)))
                        {
                            // Time is set to the moment of reading, and Afs starts as an empty
                            // collection that the formats line fills.
                            result = new Key(guid, DateTime.Now, new AllowedFileFormats(), false, "");
                            string buffer;
                            buffer = r.ReadLine();
                            result.TotalSize = long.Parse(buffer);
                            buffer = r.ReadLine();
                            result.CurrentSize = long.Parse(buffer);
                            buffer = r.ReadLine();
                            result.CurrentFileNumber = Int32.Parse(buffer);
                            buffer = r.ReadLine();
                            result.CurrentFileName = buffer;
                            buffer = r.ReadLine();
                            result.CurrentServerWork = buffer;
                            buffer = r.ReadLine();
                            result.UploadedList = buffer;
                            buffer = r.ReadLine();
                            result.CurrentFileHeader = unescapeLine(buffer);
                            buffer = r.ReadLine();
                            result.CurrentException = unescapeLine(buffer);
                            buffer = r.ReadLine();
                            result.Blocker = buffer;
                            buffer = r.ReadLine();
                            result.CurrentCanceled = Boolean.Parse(buffer);
                            buffer = r.ReadLine();
                            result.CutAndSave = Boolean.Parse(buffer);
                            buffer = r.ReadLine();
                            result.OldGuid = buffer;
                            buffer = r.ReadLine();
                            // buffer is null when serialize wrote no formats line. The split drops
                            // empty entries, so the trailing ';' is harmless, and an entry without
                            // a comma is skipped: jpg,1048576;*,-1; yields two formats.
                            if (buffer != null)
                            {
                                string[] parts = buffer.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string part in parts)
                                {
                                    string[] pParts = part.Split(new char[1] { ',' });
                                    if (pParts.Length > 1)
                                    {
                                        Format ft = new Format();
                                        ft.Ext = pParts[0];
                                        ft.MaxByteSize = long.Parse(pParts[1]);
                                        result.Afs.Add(ft);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Returns the stored instance itself, so callers that change its fields
                        // change the shared record directly.
                        for (int i = 0; i < _keys.Count; i++)
                        {
                            if (_keys[i].Value == guid)
                            {
                                result = _keys[i];
                                break;
                            }
                        }
                    }
                    return result;
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Sweeps expired state under the mutex in up to three passes and logs how many files it
        /// deleted. Its only caller is GetAccessKey, so cleanup happens when new keys are issued.
        /// </summary>
        private static void checkOldKeys()
        {
            bool createdNew;

            Log("Expired keys checking started", null);
            int Counter = 0;
            using (Mutex mutex = new Mutex(true, MUTEX_LOCKED_FORMAT, out createdNew))
            {
                try
                {
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }

                    //and in global variable
                    bool goAgain = true;
                    int i;
                    // In-process keys expire two hours after Time, which GetAccessKey sets at
                    // creation and setKeyValue does not change. After each removal the scan
                    // restarts, because Remove shifts the later indexes.
                    if (!IsWebGarden())
                    {
                        while (goAgain)
                        {
                            goAgain = false;
                            for (i = 0; i < _keys.Count; i++)
                            {
                                if (DateTime.Compare(DateTime.Now, _keys[i].Time.AddHours(2)) > 0)
                                {
                                    goAgain = true;
                                    _keys.Remove(i);
                                    break;
                                }
                            }
                        }
                        // Set back to true so the file passes below run in both modes; in web
                        // garden mode goAgain is still true from its declaration.
                        goAgain = true;
                    }
                    
                    //clean in Temp folder
                    string current = "";
                    // Deletes key files whose last write is more than one hour old, one at a time,
                    // re-listing the folder after each deletion. Because setKeyValue rewrites a
                    // key file on each update, only records left idle for over an hour match; a
                    // file written 61 minutes ago is deleted.
                    while (goAgain)
                    {
                        goAgain = false;
                        try
                        {
                            foreach (String file in Directory.GetFiles(getTempFolderName(), "*" + UploadProgressModule.GuidExtension))
                            {
                                current = file;
                                if (DateTime.Compare(DateTime.Now, File.GetLastWriteTime(current).AddHours(1)) > 0)
                                {
                                    File.Delete(current);
                                    Counter++;
                                    goAgain = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // goAgain was reset at the top of the pass and is set again only after
                            // a successful delete. The first exception, from listing or from
                            // deleting, is therefore logged with the file name and ends this pass.
                            Log("Can not delete: " + current + " (" + ex.Message + ")", null);
                        }
                    }

                    goAgain = true;
                    current = "";
                    // Same one-hour sweep for files ending in TempExtension, which covers the
                    // content_, filename_, inputname_ and contype_ files saveFile wrote, if
                    // EndRequest or Error left any behind.
                    while (goAgain)
                    {
                        goAgain = false;
                        try
                        {
                            foreach (String file in Directory.GetFiles(getTempFolderName(), "*" + UploadProgressModule.TempExtension))
                            {
                                current = file;
                                if (DateTime.Compare(DateTime.Now, File.GetLastWriteTime(current).AddHours(1)) > 0)
                                {
                                    File.Delete(current);
                                    Counter++;
                                    goAgain = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log("Can not delete: " + current + " (" + ex.Message + ")", null);
                        }
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                    // Logged after the mutex is released; Counter covers both file passes.
                    Log("Expired keys checking ended (" + Counter.ToString() + " files deleted)", null);
                }
            }
        }
        /// <summary>
        /// Reports whether any in-process Key satisfies match, holding the mutex while scanning. It
        /// looks only at the static list, so checkKey and checkGuid call it only when IsWebGarden
        /// is false.
        /// </summary>
        private static bool anyKey(Predicate<Key> match)
        {
            bool createdNew;
            using (Mutex mutex = new Mutex(true, MUTEX_LOCKED_FORMAT, out createdNew))
            {
                try
                {
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                    for (int i = 0; i < _keys.Count; i++)
                    {
                        if (match(_keys[i]))
                        {
                            return true;
                        }
                    }
                    return false;
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Tells whether a record exists for key. The web garden branch compares file names,
        /// without GuidExtension, against key; it reads no file contents and lists the folder
        /// without taking the mutex.
        /// </summary>
        private static bool checkKey(string key)
        {
            bool restult = false;
            if (!IsWebGarden())
            {
                return anyKey(k => k.Value == key);
            }
            foreach (String file in Directory.GetFiles(getTempFolderName(), "*" + UploadProgressModule.GuidExtension))
            {
                string fileName = System.IO.Path.GetFileNameWithoutExtension(file);
                if (fileName == key)
                {
                    restult = true;
                    break;
                }
            }
            return restult;
        }
        
        /// <summary>
        /// Tells whether any record has OldGuid equal to oldGuid. The web garden branch
        /// deserializes every key file through getKeyValue, which takes the mutex per file, and any
        /// file that can't be read or parsed is skipped by the empty catch.
        /// </summary>
        internal static bool checkGuid(string oldGuid)
        {
            bool restult = false;
            if (!IsWebGarden())
            {
                return anyKey(k => k.OldGuid == oldGuid);
            }
            foreach (String file in Directory.GetFiles(getTempFolderName(), "*" + UploadProgressModule.GuidExtension))
            {
                string fileName = System.IO.Path.GetFileNameWithoutExtension(file);
                try
                {
                    Key k = getKeyValue(fileName);
                    if (k.OldGuid == oldGuid)
                    {
                        restult = true;
                        break;
                    }
                }
                catch
                {
                }
            }
            return restult;
        }
        private static Key getKey(string key)
        {
            return getKeyValue(key);
        }
        /// <summary>
        /// Deletes the record for key from whichever store is active and logs whether it was found.
        /// Exceptions are logged, not rethrown, so the error paths in do_request can call it
        /// without their own try block, and removing an absent key is not an error.
        /// </summary>
        internal static void removeKey(string key)
        {
            //either method goes on File system (stream processing using Temp folder) or in global variable (Keys object)
            bool createdNew;

            Log("Key(" + key + ") removing started", null);
            bool deleted = false;
            using (Mutex mutex = new Mutex(true, MUTEX_LOCKED_FORMAT, out createdNew))
            {
                try
                {
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }

                    if (IsWebGarden())
                    {
                        string file = Path.Combine(UploadProgressModule.getTempFolderName(), key + UploadProgressModule.GuidExtension);
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                            deleted = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _keys.Count; i++)
                        {
                            if (_keys[i].Value == key)
                            {
                                _keys.Remove(i);
                                deleted = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log("Key(" + key + ") removing exception: " + ex.Message, null);
                }
                finally
                {
                    mutex.ReleaseMutex();
                    Log("Key(" + key + ") removing ended: " + (deleted ? "deleted" : "not found"), null);
                }
            }
        }

        /// <summary>
        /// Draws four bytes from the cryptographic generator and clears the sign bit with the mask,
        /// giving a value from 0 to 2147483647. An int of -1, with all bits set, becomes
        /// 2147483647; a value of 5 stays 5.
        /// </summary>
        private static int NextSecureInt()
        {
            byte[] bytes = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            return BitConverter.ToInt32(bytes, 0) & Int32.MaxValue;
        }

		/// <summary>
		/// Issues a new key. It first sweeps expired records, then, under the mutex, draws random
		/// numbers until one is not used by any stored record. It stores a Key built from the
		/// arguments and returns the number's decimal text, which becomes both the list Value and
		/// the key file name.
		/// </summary>
		public static string GetAccessKey(AllowedFileFormats afs, bool cutAndSave, string oldGuid)
		{
            // Runs before this method takes the mutex; checkOldKeys takes and releases the mutex
            // itself.
            UploadProgressModule.checkOldKeys();

            bool createdNew;

            Log("New key getting started", null);
            string guid = "";
            using (Mutex mutex = new Mutex(true, MUTEX_LOCKED_FORMAT, out createdNew))
			{
                guid = "";
                try
                {
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }

                    bool goAgain = true;
                    // Retries while the drawn number matches an existing key file name (web garden
                    // store) or an in-process Value, so the loop ends only on an unused number.
                    while (goAgain)
                    {
                        guid = NextSecureInt().ToString();
                        goAgain = false;
                        if (IsWebGarden())
                        {
                            foreach (String file in Directory.GetFiles(getTempFolderName(), "*" + UploadProgressModule.GuidExtension))
                            {
                                string fileName = System.IO.Path.GetFileNameWithoutExtension(file);
                                if (guid == fileName)
                                {
                                    goAgain = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < _keys.Count; i++)
                            {
                                if (_keys[i].Value == guid)
                                {
                                    goAgain = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The Key's Time is the issue moment, which the two-hour in-process expiry in
                    // checkOldKeys counts from.
                    Key newKey = new Key(guid, DateTime.Now, afs, cutAndSave, oldGuid);

                    try
                    {
                        UploadProgressModule.createKeyValue(guid, newKey);
                    }
                    catch (Exception ex)
                    {
                        // Logs the inputs and rethrows; the finally still releases the mutex, and
                        // no key is returned.
                        Log("createKeyValue exception: " + ex.Message + "\n" +
                            "newGuid : " + guid + "\n" +
                            "DateTime.Now : " + DateTime.Now.ToString() + "\n" +
                            "afs is null : " + (afs == null).ToString() + "\n" +
                            "cutAndSave : " + cutAndSave.ToString() + "\n" +
                            "oldGuid : " + oldGuid + "\n", null);
                        throw;
                    }

                    return guid;
                }
                finally
                {
                    mutex.ReleaseMutex();
                    Log("New key getting ended: " + guid, null);
                }
			}
		}

        #endregion

        /// <summary>
        /// Record of the request this instance is processing. do_request and waitRequest reassign
        /// it from the store, so in web garden mode a reload replaces changes that were never
        /// written; that is why each caller publishes with setKeyValue before calling waitRequest.
        /// </summary>
        private Key currentKey;

        /// <summary>
        /// These private properties only read and write the matching fields of currentKey, so using
        /// them before currentKey is set throws NullReferenceException. TotalSize, CurrentSize and
        /// CurrentFileNumber are write-only here.
        /// </summary>
        private string UploadedList
        {
            set
            {
                this.currentKey.UploadedList = value;
            }
            get
            {
                return this.currentKey.UploadedList;
            }
        }

        private long TotalSize
        {
            set
            {
                this.currentKey.TotalSize = value;
            }
        }

        private long CurrentSize
        {
            set
            {
                this.currentKey.CurrentSize = value;
            }
        }

        private string CurrentFileName
        {
            set
            {
                this.currentKey.CurrentFileName = value;
            }
            get
            {
                return this.currentKey.CurrentFileName;
            }
        }

        private string CurrentServerWork
        {
            set
            {
                this.currentKey.CurrentServerWork = value;
            }
            get
            {
                return this.currentKey.CurrentServerWork;
            }
        }
        private string CurrentFileHeader
        {
            set
            {
                this.currentKey.CurrentFileHeader = value;
            }
            get
            {
                return this.currentKey.CurrentFileHeader;
            }
        }
        private bool CurrentCanceled
        {
            set
            {
                this.currentKey.CurrentCanceled = value;
            }
            get
            {
                return this.currentKey.CurrentCanceled;
            }
        }
        private string CurrentException
        {
            set
            {
                this.currentKey.CurrentException = value;
            }
            get
            {
                return this.currentKey.CurrentException;
            }
        }
        private int CurrentFileNumber
        {
            set
            {
                this.currentKey.CurrentFileNumber = value;
            }
        }

        /// <summary>
        /// File name suffixes that mark this module's files in the temp folder: TempExtension ends
        /// the per-part files saved by saveFile, and GuidExtension ends the key files of the web
        /// garden store. checkOldKeys sweeps both.
        /// </summary>
        internal const string TempExtension = ".OboutUploadTemp";
        internal const string GuidExtension = ".OboutUploadGuid";
        /// <summary>
        /// Name of the system mutex. Every store operation opens it under this same fixed name, so
        /// all processes that run this code contend for one lock.
        /// </summary>
        private const string MUTEX_LOCKED_FORMAT = "OboutUpload locked";

		/// <summary>
		/// Resolves, on every call, the folder used for key files, body buffers and saved parts.
		/// The TempFolder app setting wins when set. Otherwise Path.GetTempPath is used, and if
		/// that throws, the machine-level temp environment variable is read, which can be null.
		/// </summary>
		internal static string getTempFolderName()
		{
            {
                NameValueCollection settings = WebConfigurationManager.AppSettings;
                string ret = null;
                if (settings["DrameTec.FileUpload.TempFolder"] != null && settings["DrameTec.FileUpload.TempFolder"].Length > 0)
                {
                    ret = settings["DrameTec.FileUpload.TempFolder"];
                    // A leading ~ means the application root: the regex strips the ~ and any
                    // forward slashes after it, so ~/data/up becomes data/up, which is then
                    // combined with HttpRuntime.AppDomainAppPath. A value that doesn't start with
                    // ~ is used as given.
                    if (ret.Substring(0, 1) == "~")
                    {
                        Regex r = new Regex("(^~[/]*)", RegexOptions.Compiled);
                        ret = r.Replace(ret, "");
                        ret = Path.Combine(HttpRuntime.AppDomainAppPath, ret);
                    }
                }
                else
                {
                    try
                    {
                        ret = Path.GetTempPath();
                    }
                    catch
                    {
                        ret = "";
                    }
                }

                if (ret.Length == 0)
                {
                    ret = System.Environment.GetEnvironmentVariable("temp", EnvironmentVariableTarget.Machine);
                }

                return ret;
            }
		}

		
		/// <summary>
		/// Decides whether the module handles this request. Nothing is intercepted while
		/// Modules.ExpiredLast() returns true; otherwise only a POST with a non-empty
		/// sessionPropertyName value in its query string qualifies. All three event handlers use
		/// this test, so they agree on which requests are touched.
		/// </summary>
		private bool IsUploadPages(HttpContext httpContext)
		{
            if (Modules.ExpiredLast())
                return false;
            if (httpContext.Request.HttpMethod == "POST" && httpContext.Request.QueryString[UploadProgressModule.sessionPropertyName] != null && httpContext.Request.QueryString[UploadProgressModule.sessionPropertyName].Length > 0)
            {
                return true;
            }

			return false;
		}

		/// <summary>
		/// PreRequestHandlerExecute fires just before the page handler runs, which lets do_request
		/// read and rebuild the body before the handler reads it. Error and EndRequest both delete
		/// the saved part files for the key.
		/// </summary>
		public void Init(HttpApplication app)
		{
			app.PreRequestHandlerExecute += new EventHandler(context_BeginRequest);
			app.Error += new EventHandler(context_Error);
			app.EndRequest += new EventHandler(context_EndRequest);
		}

		private void context_BeginRequest(object sender, EventArgs e)
		{
			HttpApplication app = sender as HttpApplication;
			if (IsUploadPages(app.Context) == false)
			{
				return;
			}
			string queryKey = app.Context.Request.QueryString[UploadProgressModule.sessionPropertyName];
			// A key equal to the literal "SecurityException" passes IsUploadPages but is left
			// unprocessed, here and in the Error and EndRequest handlers alike.
			if (queryKey != "SecurityException")
				do_request(app);
		}

		/// <summary>
		/// Runs the whole upload for one request. It resolves the key, resets its progress, and
		/// streams the body into a buffer (a temp file, or memory when no temp folder is known). It
		/// tracks part boundaries in a sliding byte window and cuts rejected or CutAndSave file
		/// parts out of the buffer. It waits on the Blocker handshake where needed, removes the key
		/// and pushes the buffered bytes back as the request body. Any exception is logged, the key
		/// and temp files are cleaned up, the error event is raised and an HttpException is thrown.
		/// </summary>
		internal void do_request(HttpApplication app)
		{
			foreach (string _key in app.Context.Request.QueryString.AllKeys)
			{
				Log(_key + " (Request.QueryString):   " + app.Context.Request.QueryString[_key], null);
			}
		    bool checkResult = true;
            bool isOpera = false;
            System.Web.HttpContext httpContext = app.Context;
            string guid = httpContext.Request.QueryString[UploadProgressModule.sessionPropertyName];
            // checkResult records whether the client's key exists, and it is later passed as
            // needWait. With an unknown key, waitRequest never waits and ckeckFileLength returns
            // -1 for every file part, which marks each part as rejected and cuts it from the body
            // unsaved.
            checkResult = UploadProgressModule.checkKey(guid);
            if (!checkResult)
            {
                // A fresh key with no formats and no CutAndSave takes the progress instead; its
                // number does not appear in the client's query string.
                guid = UploadProgressModule.GetAccessKey(new AllowedFileFormats(), false, "");
            }
            currentKey = UploadProgressModule.getKey(guid);
            // cutAndSave is read once here, from the record as it was before this request resets
            // its progress fields.
            bool cutAndSave = currentKey.CutAndSave;

            // isOpera is set by any non-empty value of that query parameter, and its only effect
            // is to skip the wait in waitRequest.
            if (httpContext.Request.QueryString["opera"] != null && httpContext.Request.QueryString["opera"].Length > 0)
                isOpera = true;

            // Blocker starts at "0", so the first waitRequest blocks until the stored value
            // changes.
            currentKey.Blocker = "0";

            // Progress fields are reset for this request; TotalSize is the declared body length in
            // bytes.
            TotalSize = httpContext.Request.ContentLength;
            CurrentSize = 0;
            CurrentFileName = String.Empty;
            CurrentServerWork = String.Empty;
            CurrentFileHeader = String.Empty;
            CurrentCanceled = false;
            CurrentFileNumber = 0;
            CurrentException = String.Empty;
            UploadedList = String.Empty;
            // AllowedFiles is taken once from the key and used by every ckeckFileLength call for
            // this request, even after currentKey is reloaded.
            AllowedFiles = currentKey.Afs;
            
            // Publishing here makes the reset visible before any body bytes are read.
            UploadProgressModule.setKeyValue(guid, currentKey);
            string fileName = "";

            // FileCounter is -1 before the first file part, 0 while the first is read, 1 for the
            // second and so on; saveFile names part files with it.
            int FileCounter = -1;
            HttpWorkerRequest wr = GetWorkerRequest(httpContext);
            // counting is the number of raw body bytes received so far.
            long counting = 0;
            // forCounting is the current length of the buffer stream s; it drops below counting
            // once parts are cut. A window index x maps to stream position x + forCounting -
            // textLength.
            long forCounting = 0;
            // Window index where the last matched separator line starts, or -1.
            long currentPosition = -1;
            if (httpContext.Request.ContentLength > 0)
            {
                Stream s = null;
                string p = "";
                string TempFolder = "";
                string contentType = null;
                string contentTypeTemp = null;
                string inputName = null;
                string inputNameTemp = null;

                NameValueCollection settings = WebConfigurationManager.AppSettings;

                // When true, an oversize body is rejected up front, and exception text is
                // published in CurrentFileHeader. A missing or unparsable setting counts as false.
                bool CancelOnServerException = false;
                if (settings["DrameTec.FileUpload.CancelOnServerException"] != null && settings["DrameTec.FileUpload.CancelOnServerException"].Length > 0)
                {
                    try
                    {
                        CancelOnServerException = Boolean.Parse(settings["DrameTec.FileUpload.CancelOnServerException"]);
                    }
                    catch
                    {
                    }
                }

                HttpRuntimeSection runtime = httpContext.GetSection("system.web/httpRuntime")
                        as HttpRuntimeSection;
                if (runtime != null)
                {
                    // MaxRequestLength is in kilobytes, so a value of 4096 allows 4,194,304 bytes.
                    // Without CancelOnServerException, an oversize body is still read and
                    // processed below.
                    if (httpContext.Request.ContentLength > runtime.MaxRequestLength * 1024)
                    {
                        if (CancelOnServerException)
                        {
                            string errMessage = "Request length exceeds maxRequestLength from Web.config";
                            Log("(" + guid + ") processing stopped: " + errMessage, null);

                            HttpException excErr = new HttpException(413, errMessage);
                            UploadRequestErrorEvent evErr = new UploadRequestErrorEvent(errMessage, this, 100505, excErr);

                            this.CurrentFileHeader = errMessage;
                            UploadProgressModule.setKeyValue(guid, currentKey);

                            // The message is published first, then waitRequest blocks until
                            // Blocker changes or 60 seconds pass, and only then is the key
                            // removed, so the message can still be read from the store during the
                            // wait.
                            waitRequest(guid, checkResult, isOpera);
                            UploadProgressModule.removeKey(guid);
                            
                            evErr.Raise();
                            CloseConnectionAfterError(app.Response);
                            throw excErr;
                        }
                    }
                }
                try
                {
                    TempFolder = UploadProgressModule.getTempFolderName();
                    // The body is buffered in a file named after the key in the temp folder; only
                    // when the folder resolves to an empty string is a MemoryStream sized to
                    // ContentLength used instead.
                    if (TempFolder.Length > 0)
                    {
                        p = Path.Combine(TempFolder, "OboutUploadTemp_" + guid);
                        // OpenOrCreate reuses a leftover file of the same name without truncating
                        // it; the final read stops at s.Position, which keeps any older trailing
                        // bytes out of the body.
                        s = new FileStream(p, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                    }
                    
                    if (p.Length == 0)
                    {
                        s = new MemoryStream(httpContext.Request.ContentLength);
                    }

                    // GetPreloadedEntityBody returns the bytes the host read before the module
                    // ran, or null; the rest comes from ReadEntityBody below.
                    byte[] preloadedContent = wr.GetPreloadedEntityBody();
                    byte[] textParts;
                    long textLength = 0;
                    
                    // PageSize is the chunk size. The PageSize setting is in kilobytes within 1 to
                    // 16, so 8 gives 8192, while 32 or a non-number leaves 4096.
                    int PageSize = 4096;
                    int PoolingPeriod = 10;
                    
                    if (settings["DrameTec.FileUpload.PageSize"] != null && settings["DrameTec.FileUpload.PageSize"].Length > 0)
                    {
                        try
                        {
                            int newPageSize = Int32.Parse(settings["DrameTec.FileUpload.PageSize"]);
                            if (newPageSize >= 1 && newPageSize <= 16)
                                PageSize = newPageSize * 1024;
                        }
                        catch
                        { }
                    }
                    // PoolingPeriod is the pause in milliseconds after each chunk: 0 to 1000 from
                    // the setting, default 10. A value of 0 disables the pause.
                    if (settings["DrameTec.FileUpload.PoolingPeriod"] != null && settings["DrameTec.FileUpload.PoolingPeriod"].Length > 0)
                    {
                        try
                        {
                            int newPoolingPeriod = Int32.Parse(settings["DrameTec.FileUpload.PoolingPeriod"]);
                            if (newPoolingPeriod >= 0 && newPoolingPeriod <=1000)
                                PoolingPeriod = newPoolingPeriod;
                        }
                        catch
                        { }
                    }
                    
                    
                    // textParts is the parsing window. It holds at most the previous chunk plus
                    // the current one, and is sized at three times the larger of the preload and
                    // PageSize. With no preload and PageSize 4096 it has 12288 bytes, of which at
                    // most 8192 are used.
                    if (preloadedContent != null)
                    {
                        int len = preloadedContent.Length;
                        if (len < PageSize)
                            len = PageSize;
                        textParts = new byte[len * 3];

                        // Preloaded bytes go both into the buffer stream and into the start of the
                        // window, and counting, forCounting and textLength all start at their
                        // length.
                        s.Write(preloadedContent, 0, preloadedContent.Length);
                        Array.Copy(preloadedContent, 0, textParts, 0, preloadedContent.Length);
                        textLength = preloadedContent.Length;
                        counting = preloadedContent.Length;
                        //http InputStream //
                        forCounting = preloadedContent.Length;
                    }
                    else
                        textParts = new byte[PageSize * 3];

                    // Parsing state, in stream positions unless noted. CurrentSeparator is the
                    // boundary line text once found. currentStartForSaving is the window index
                    // where the next header search starts. forSaving is where the open file's
                    // content begins, or -1 when no file is open. lastPosition is two bytes before
                    // that file's separator line. MaxForSaving is the last measured part length,
                    // reset to -1 once it has been added to UploadedList.
                    string CurrentSeparator = null;
                    long currentStartForSaving = 0;
                    long forSaving = -1;
                    long lastPosition = -1;
                    long MaxForSaving = -1;
                    long needCheckFilename = 0;
                    long lengthForCheck = -1;
                    
                    // When the preload already holds the whole body, the parts are walked once
                    // over the preloaded bytes; otherwise the chunked loop below reads the rest.
                    if (counting == httpContext.Request.ContentLength)
                    {
                        if (CurrentSeparator == null)
                        {
                            // The first line that starts with separatorPrefix is taken as the
                            // boundary. A body beginning "-----abc" CR LF gives CurrentSeparator
                            // "-----abc", with currentStartForSaving just past that line's CR LF.
                            currentStartForSaving = searchSeparator(separatorPrefix, textParts, 0, textLength, out CurrentSeparator, out currentPosition);
                        }
                        if (CurrentSeparator != null)
                        {
                            string fName = null;
                            inputName = null;
                            contentType = null;
                            // needCheckFilename is the window index after the next part's headers,
                            // or -1. fName is the part's file name: empty for an empty filename
                            // attribute, null for a field without one. currentPosition is where
                            // that part's separator line starts.
                            needCheckFilename = searchFileName(httpContext, CurrentSeparator, textParts, currentStartForSaving, textLength - currentStartForSaving, out fName, out currentPosition, out contentType, out inputName);
                            // Each round handles one separator. A positive needCheckFilename means
                            // its headers are complete in the window; otherwise a currentPosition
                            // of 0 or more means a separator was seen without complete headers
                            // after it, which includes the closing boundary.
                            while (needCheckFilename > 0 || currentPosition >= 0)
                            {
                                if (needCheckFilename > 0)
                                {
                                    // Next SEP //
                                    currentStartForSaving = needCheckFilename;

                                    // needSave is true for a part that carries a non-empty file
                                    // name; such a part first closes any file still open, then
                                    // opens itself.
                                    bool needSave = false;
                                    if (fName != null && fName.Length > 0)
                                    {
                                        needSave = true;
                                        // А был ли файл до того //
                                        if (this.CurrentFileName.ToString() != string.Empty)
                                        {
                                            // Он был //
                                            long error = 0;

                                            // Добиваем предыдущий кусок до него //
                                            if (forSaving >= 0)
                                            {
                                                // Length of the open file's content: the new
                                                // separator's stream position, minus two for the CR
                                                // LF before it, minus forSaving. With forCounting
                                                // 20000, textLength 8192, the separator at window
                                                // index 3000 (stream position 14808) and forSaving
                                                // 4000, the length is 10806.
                                                lengthForCheck = currentPosition + forCounting - textLength - forSaving - 2;
                                                MaxForSaving = lengthForCheck;
                                                error = ckeckFileLength(this.CurrentFileName.ToString(), lengthForCheck, checkResult);
                                                // A part is removed from the buffer when
                                                // ckeckFileLength rejects it or when the key asks
                                                // for CutAndSave. An accepted CutAndSave part is
                                                // saved first; a rejected one is reported through
                                                // stopRequest instead. Without CutAndSave, an
                                                // accepted part stays in the body untouched.
                                                if (error != 0 || cutAndSave)
                                                {
                                                    if (error == 0)
                                                        saveFile(s, forSaving, MaxForSaving, FileCounter, guid, fileName, contentTypeTemp, inputNameTemp);
                                                    if (error != 0)
                                                        stopRequest(guid, CurrentFileName.ToString(), error, MaxForSaving, checkResult, isOpera);

                                                    this.CurrentSize = currentPosition;
                                                    //OutputStream //
                                                    s.Position = lastPosition;
                                                    // The cut writes CR LF at lastPosition and then the
                                                    // window from the next separator onward, overwriting
                                                    // the old part with its separator and headers. With
                                                    // lastPosition 3800 and the next separator at stream
                                                    // position 14808, that separator moves to 3802,
                                                    // removing 11006 bytes.
                                                    s.Write(new Byte[2] { 13, 10 }, 0, 2);
                                                    s.Write(textParts, (int)currentPosition, (int)(textLength - currentPosition));
                                                    // forCounting shrinks by the removed span, so window
                                                    // indexes keep mapping to stream positions.
                                                    // Continuing the example, 20000 becomes 8994, which
                                                    // equals 3802 plus the 5192 window bytes just
                                                    // written.
                                                    forCounting = forCounting - (currentPosition + forCounting - textLength - lastPosition - 2);
                                                }

                                                // The file is now closed; forSaving -1 keeps the
                                                // closing code from running a second time for it.
                                                forSaving = -1;
                                                lastPosition = -1;
                                            }
                                            // The finished name is appended to UploadedList after
                                            // a backslash-n separator, then "/length" if
                                            // MaxForSaving still holds one, and "/code" if the
                                            // part was rejected.
                                            if (UploadedList.ToString() == String.Empty)
                                                UploadedList = CurrentFileName.ToString();
                                            else
                                                UploadedList = UploadedList.ToString() + "\\n" + CurrentFileName.ToString();
                                            if (MaxForSaving >= 0)
                                            {
                                                UploadedList = UploadedList.ToString() + "/" + MaxForSaving.ToString();
                                                MaxForSaving = -1;
                                            }
                                            if (error != 0)
                                                UploadedList = UploadedList.ToString() + "/" + error.ToString();
                                        }
                                        // fileName keeps the name as sent, with any path, for the
                                        // filename_ side file. CurrentFileName is reduced to the
                                        // last path segment and used for progress and for the
                                        // extension check.
                                        fileName = fName;
                                        contentTypeTemp = contentType;
                                        inputNameTemp = inputName;

                                        CurrentFileName = getFileName(fName);
                                        FileCounter++;
                                        CurrentFileNumber = FileCounter;
                                        // Computed after any cut above, so forCounting already
                                        // reflects the shortened stream. The window index of the
                                        // content start maps to forSaving, and lastPosition lands
                                        // two bytes before this part's separator.
                                        forSaving = currentStartForSaving + forCounting - textLength;
                                        lastPosition = currentPosition + forCounting - textLength - 2;
                                    }
                                    // A part without a file name ends the open file the same way
                                    // as above and clears CurrentFileName, so the final block does
                                    // not list that file again.
                                    if (!needSave && forSaving >= 0)
                                    {
                                        lengthForCheck = currentPosition + forCounting - textLength - forSaving - 2;
                                        MaxForSaving = lengthForCheck;
                                        long error;
                                        error = ckeckFileLength(this.CurrentFileName.ToString(), lengthForCheck, checkResult);
                                        if (error != 0 || cutAndSave)
                                        {
                                            if (error == 0)
                                                saveFile(s, forSaving, MaxForSaving, FileCounter, guid, fileName, contentTypeTemp, inputNameTemp);
                                            if (error != 0)
                                                stopRequest(guid, CurrentFileName.ToString(), error, MaxForSaving, checkResult, isOpera);

                                            this.CurrentSize = currentPosition;
                                            //OutputStream //
                                            s.Position = lastPosition;
                                            s.Write(new Byte[2] { 13, 10 }, 0, 2);
                                            s.Write(textParts, (int)currentPosition, (int)(textLength - currentPosition));
                                            forCounting = forCounting - (currentPosition + forCounting - textLength - lastPosition - 2);
                                        }

                                        if (this.CurrentFileName.ToString() != String.Empty)
                                        {
                                            if (UploadedList.ToString() == String.Empty)
                                                UploadedList = CurrentFileName.ToString();
                                            else
                                                UploadedList = UploadedList.ToString() + "\\n" + CurrentFileName.ToString();
                                            if (MaxForSaving >= 0)
                                            {
                                                UploadedList = UploadedList.ToString() + "/" + MaxForSaving.ToString();
                                                MaxForSaving = -1;
                                            }
                                            if (error != 0)
                                                UploadedList = UploadedList.ToString() + "/" + error.ToString();
                                            this.CurrentFileName = String.Empty;
                                        }
                                        forSaving = -1;
                                        lastPosition = -1;
                                    }

                                    fName = null;
                                    contentType = null;
                                    inputName = null;
                                    // Searches for the next part starting just after the current
                                    // part's headers, so a separator already handled is not
                                    // matched again.
                                    needCheckFilename = searchFileName(httpContext, CurrentSeparator, textParts, currentStartForSaving, textLength - currentStartForSaving, out fName, out currentPosition, out contentType, out inputName);
                                }
                                else
                                {
                                    // A separator was seen with no complete headers after it, or
                                    // it was the closing boundary. The open file, if any, ends at
                                    // that separator and is closed as above, then the round stops;
                                    // with no file open, the round stops at once.
                                    if (forSaving < 0)
                                        break;
                                    lengthForCheck = currentPosition + forCounting - textLength - forSaving - 2;
                                    MaxForSaving = lengthForCheck;
                                    long error;
                                    error = ckeckFileLength(this.CurrentFileName.ToString(), lengthForCheck, checkResult);

                                    if (error != 0 || cutAndSave)
                                    {
                                        if (error == 0)
                                            saveFile(s, forSaving, MaxForSaving, FileCounter, guid, fileName, contentTypeTemp, inputNameTemp);
                                        if (error != 0)
                                            stopRequest(guid, CurrentFileName.ToString(), error, MaxForSaving, checkResult, isOpera);

                                        this.CurrentSize = currentPosition;
                                        //OutputStream //
                                        s.Position = lastPosition;
                                        s.Write(new Byte[2] { 13, 10 }, 0, 2);
                                        s.Write(textParts, (int)currentPosition, (int)(textLength - currentPosition));
                                        forCounting = forCounting - (currentPosition + forCounting - textLength - lastPosition - 2);
                                    }
                                    if (this.CurrentFileName.ToString() != String.Empty)
                                    {
                                        if (UploadedList.ToString() == String.Empty)
                                            UploadedList = CurrentFileName.ToString();
                                        else
                                            UploadedList = UploadedList.ToString() + "\\n" + CurrentFileName.ToString();
                                        if (MaxForSaving >= 0)
                                        {
                                            UploadedList = UploadedList.ToString() + "/" + MaxForSaving.ToString();
                                            MaxForSaving = -1;
                                        }
                                        if (error != 0)
                                            UploadedList = UploadedList.ToString() + "/" + error.ToString();
                                        this.CurrentFileName = String.Empty;
                                    }
                                    forSaving = -1;
                                    lastPosition = -1;
                                    break;
                                }
                            }
                        }
                        // Reached only when the preload held the whole body; CurrentSize is set to
                        // the full count and published.
                        this.CurrentSize = counting;
                        UploadProgressModule.setKeyValue(guid, currentKey);
                    }
                    else
                    {
                        // MaxDelay stays MinValue while data keeps arriving; the first empty read
                        // starts a 60-second deadline.
                        DateTime MaxDelay = DateTime.MinValue;
                        while (counting < httpContext.Request.ContentLength)
                        {
                            // Reloaded on each chunk so that a cancel flag or Blocker written
                            // elsewhere is seen; in web garden mode this replaces currentKey with
                            // a fresh copy from the file.
                            currentKey = UploadProgressModule.getKeyValue(guid);

                            // A null key is possible only in the in-process store, since in web
                            // garden mode a missing file already throws inside getKeyValue; the
                            // catch below handles both.
                            if (currentKey == null)
                                throw new Exception("While request processing - Null key for guid : " + guid);

                            //need this in case ContentLength is not equal sum of file sizes+separators

                            if (counting + PageSize > httpContext.Request.ContentLength)
                                PageSize = (int)(httpContext.Request.ContentLength - counting);

                            // PageSize was trimmed just before this, so a read never asks past
                            // ContentLength. With ContentLength 10000, counting 8192 and PageSize
                            // 4096, this read asks for 1808 bytes; later rounds happen only if the
                            // read returned less.
                            byte[] readParts = new byte[PageSize];
                            // ReadEntityBody can return fewer bytes than asked, or 0 when nothing
                            // is available yet.
                            long l = wr.ReadEntityBody(readParts, PageSize);
                            
                            //aborting
                            if (this.CurrentCanceled)
                            {
                                // On cancel, the fixed message is published in CurrentFileHeader
                                // and the Blocker handshake is awaited. The HttpException then
                                // goes to the catch below, which skips a second wait for this
                                // message.
                                string errMessage = "OboutCancel";

                                HttpException excErr = new HttpException(413, errMessage);

                                this.CurrentFileHeader = errMessage;
                                UploadProgressModule.setKeyValue(guid, currentKey);

                                waitRequest(guid, checkResult, isOpera);
                                throw excErr;
                            }

                            if (l > 0)
                            {
                                MaxDelay = DateTime.MinValue;
                                // New bytes are appended after what the window already holds, so a
                                // separator or header line that straddles two chunks is still
                                // found.
                                Array.Copy(readParts, 0, textParts, textLength, l);
                                textLength += l;
                                counting += l;
                                //http InputStream //
                                forCounting += l;
                                // The raw chunk is also appended to the buffer stream at its
                                // current position, which already follows any earlier cut.
                                s.Write(readParts, 0, (int)l);

                                if (CurrentSeparator == null)
                                {
                                        currentStartForSaving = searchSeparator(separatorPrefix, textParts, 0, textLength, out CurrentSeparator, out currentPosition);
                                }
                                // Same part-walking logic as the single-pass branch above, run
                                // over the previous chunk plus the new one.
                                if (CurrentSeparator != null)
                                {
                                    string fName = null;
                                    inputName = null;
                                    contentType = null;
                                    needCheckFilename = searchFileName(httpContext, CurrentSeparator, textParts, currentStartForSaving, textLength - currentStartForSaving, out fName, out currentPosition, out contentType, out inputName);
                                    while (needCheckFilename > 0 || currentPosition >= 0)
                                    {
                                        if (needCheckFilename > 0)
                                        {
                                            // Next SEP //
                                            currentStartForSaving = needCheckFilename;

                                            bool needSave = false;
                                            if (fName != null && fName.Length > 0)
                                            {
                                                needSave = true;
                                                // А был ли файл до того //
                                                if (this.CurrentFileName.ToString() != string.Empty)
                                                {
                                                    // Он был //
                                                    long error = 0;
                                                    // Добиваем предыдущий кусок до него //
                                                    if (forSaving >= 0)
                                                    {
                                                        lengthForCheck = currentPosition + forCounting - textLength - forSaving - 2;
                                                        error = ckeckFileLength(this.CurrentFileName.ToString(), lengthForCheck, checkResult);
                                                        //use only buffers possible to keep
                                                        MaxForSaving = lengthForCheck;
                                                        if (error != 0 || cutAndSave)
                                                        {
                                                            if (error == 0)
                                                                saveFile(s, forSaving, MaxForSaving, FileCounter, guid, fileName, contentTypeTemp, inputNameTemp);
                                                            if (error != 0)
                                                                stopRequest(guid, CurrentFileName.ToString(), error, MaxForSaving, checkResult, isOpera);

                                                            this.CurrentSize = currentPosition;
                                                            //OutputStream //
                                                            s.Position = lastPosition;
                                                            s.Write(new Byte[2] { 13, 10 }, 0, 2);
                                                            s.Write(textParts, (int)currentPosition, (int)(textLength - currentPosition));
                                                            forCounting = forCounting - (currentPosition + forCounting - textLength - lastPosition - 2);
                                                        }

                                                        forSaving = -1;
                                                        lastPosition = -1;
                                                    }
                                                    if (UploadedList.ToString() == String.Empty)
                                                        UploadedList = CurrentFileName.ToString();
                                                    else
                                                        UploadedList = UploadedList.ToString() + "\\n" + CurrentFileName.ToString();
                                                    if (MaxForSaving >= 0)
                                                    {
                                                        UploadedList = UploadedList.ToString() + "/" + MaxForSaving.ToString();
                                                        MaxForSaving = -1;
                                                    }
                                                    if (error != 0)
                                                        UploadedList = UploadedList.ToString() + "/" + error.ToString();
                                                }
                                                fileName = fName;
                                                contentTypeTemp = contentType;
                                                inputNameTemp = inputName;

                                                CurrentFileName = getFileName(fName);
                                                FileCounter++;
                                                CurrentFileNumber = FileCounter;
                                                forSaving = currentStartForSaving + forCounting - textLength;
                                                lastPosition = currentPosition + forCounting - textLength - 2;
                                            }
                                            if (!needSave && forSaving >= 0)
                                            {
                                                lengthForCheck = currentPosition + forCounting - textLength - forSaving - 2;
                                                long error;
                                                error = ckeckFileLength(this.CurrentFileName.ToString(), lengthForCheck, checkResult);
                                                
                                                MaxForSaving = lengthForCheck;
                                                if (error != 0 || cutAndSave)
                                                {
                                                    if (error == 0)
                                                        saveFile(s, forSaving, MaxForSaving, FileCounter, guid, fileName, contentTypeTemp, inputNameTemp);
                                                    if (error != 0)
                                                        stopRequest(guid, CurrentFileName.ToString(), error, MaxForSaving, checkResult, isOpera);

                                                    this.CurrentSize = currentPosition;
                                                    //OutputStream //
                                                    s.Position = lastPosition;
                                                    s.Write(new Byte[2] { 13, 10 }, 0, 2);
                                                    s.Write(textParts, (int)currentPosition, (int)(textLength - currentPosition));
                                                    forCounting = forCounting - (currentPosition + forCounting - textLength - lastPosition - 2);
                                                }

                                                if (this.CurrentFileName.ToString() != String.Empty)
                                                {
                                                    if (UploadedList.ToString() == String.Empty)
                                                        UploadedList = CurrentFileName.ToString();
                                                    else
                                                        UploadedList = UploadedList.ToString() + "\\n" + CurrentFileName.ToString();
                                                    if (MaxForSaving >= 0)
                                                    {
                                                        UploadedList = UploadedList.ToString() + "/" + MaxForSaving.ToString();
                                                        MaxForSaving = -1;
                                                    }
                                                    if (error != 0)
                                                        UploadedList = UploadedList.ToString() + "/" + error.ToString();
                                                    this.CurrentFileName = String.Empty;
                                                }
                                                forSaving = -1;
                                                lastPosition = -1;
                                            }

                                            fName = null;
                                            contentType = null;
                                            inputName = null;
                                            needCheckFilename = searchFileName(httpContext, CurrentSeparator, textParts, currentStartForSaving, textLength - currentStartForSaving, out fName, out currentPosition, out contentType, out inputName);
                                        }
                                        else
                                        {
                                            if (forSaving < 0)
                                                break;
                                            lengthForCheck = currentPosition + forCounting - textLength - forSaving - 2;
                                            long error;
                                            error = ckeckFileLength(this.CurrentFileName.ToString(), lengthForCheck, checkResult);
                                            MaxForSaving = lengthForCheck;
                                            if (error != 0 || cutAndSave)
                                            {
                                                if (error == 0)
                                                    saveFile(s, forSaving, MaxForSaving, FileCounter, guid, fileName, contentTypeTemp, inputNameTemp);
                                                if (error != 0)
                                                    stopRequest(guid, CurrentFileName.ToString(), error, MaxForSaving, checkResult, isOpera);

                                                this.CurrentSize = currentPosition;
                                                //OutputStream //
                                                s.Position = lastPosition;
                                                s.Write(new Byte[2] { 13, 10 }, 0, 2);
                                                s.Write(textParts, (int)currentPosition, (int)(textLength - currentPosition));
                                                forCounting = forCounting - (currentPosition + forCounting - textLength - lastPosition - 2);
                                            }

                                            if (this.CurrentFileName.ToString() != String.Empty)
                                            {
                                                if (UploadedList.ToString() == String.Empty)
                                                    UploadedList = CurrentFileName.ToString();
                                                else
                                                    UploadedList = UploadedList.ToString() + "\\n" + CurrentFileName.ToString();
                                                if (MaxForSaving >= 0)
                                                {
                                                    UploadedList = UploadedList.ToString() + "/" + MaxForSaving.ToString();
                                                    MaxForSaving = -1;
                                                }
                                                if (error != 0)
                                                    UploadedList = UploadedList.ToString() + "/" + error.ToString();
                                                this.CurrentFileName = String.Empty;
                                            }
                                            forSaving = -1;
                                            lastPosition = -1;
                                            break;
                                        }
                                    }
                                }
                                // Check position of last separator //
                                currentStartForSaving -= (textLength - l);
                                // The window is about to drop its older bytes, textLength minus l
                                // of them, so currentStartForSaving is moved left by that count.
                                // With 4096 old and 4096 new bytes, index 5000 becomes 904, and
                                // index 3000 would become -1096, clamped to 0.
                                if (currentStartForSaving < 0)
                                    currentStartForSaving = 0;
                                // The window keeps only the chunk just read; on the next round
                                // that chunk sits in front of the new one.
                                Array.Copy(readParts, 0, textParts, 0, l);
                                textLength = l;
                                // CurrentSize counts raw bytes received, so it reaches TotalSize
                                // even when parts were cut from the buffer.
                                this.CurrentSize = counting;

                                // Progress is published once per chunk, then the thread pauses for
                                // PoolingPeriod milliseconds.
                                UploadProgressModule.setKeyValue(guid, currentKey);
                                if (PoolingPeriod > 0)
                                {
                                    Thread.Sleep(PoolingPeriod);
                                }
                            }
                            else
                            {
                                // сделать завершение с ошибкой по таймауту //
                                if (MaxDelay == DateTime.MinValue)
                                {
                                    // First empty read: the deadline is set 60 seconds ahead, and
                                    // any later read that returns data resets it.
                                    DateTime dd = DateTime.Now;
                                    MaxDelay = dd.AddSeconds(60);
                                }
                                else
                                {
                                    // Deadline passed with no data: the key is removed, and the
                                    // exception is handled by the catch below, which cleans up and
                                    // throws the HttpException.
                                    if (DateTime.Compare(DateTime.Now, MaxDelay) >= 0)
                                    {
                                        // По таймауту закончили //
                                        UploadProgressModule.removeKey(guid);
                                        throw new Exception("Http Request reading timeout");
                                    }
                                }

                                if (PoolingPeriod > 0)
                                {
                                    Thread.Sleep(PoolingPeriod);
                                }
                            }
                        }
                        // Reloaded after the loop, so the final steps work on the stored state,
                        // including any Blocker value written meanwhile.
                        currentKey = UploadProgressModule.getKeyValue(guid);
                    }

                    // Turns the index of the last file part into the number of file parts: with
                    // two files FileCounter goes from 1 to 2. With none it goes from -1 to 0, and
                    // the wait below is skipped.
                    FileCounter++;
                    CurrentFileNumber = FileCounter;
                    // A file still open at the end runs to the end of the body, and its length is
                    // taken as ContentLength minus forSaving.
                    if (forSaving >= 0)
                    {
                        MaxForSaving = httpContext.Request.ContentLength - forSaving;

                        long error;
                        error = ckeckFileLength(this.CurrentFileName.ToString(), MaxForSaving, checkResult);
                        if (error != 0 || cutAndSave)
                        {
                            if (error == 0)
                                saveFile(s, forSaving, MaxForSaving, FileCounter, guid, fileName, contentTypeTemp, inputNameTemp);
                            if (error != 0)
                                stopRequest(guid, CurrentFileName.ToString(), error, MaxForSaving, checkResult, isOpera);

                            // Only the CR LF is written at the old separator position. The final
                            // read stops at s.Position, so the body ends two bytes after
                            // lastPosition and the last part is left out.
                            if (lastPosition >= 0)
                            {
                                //OutputStream //
                                s.Position = lastPosition;
                                s.Write(new Byte[2] { 13, 10 }, 0, 2);
                            }
                        }
                    }
                    if (this.CurrentFileName.ToString() != String.Empty)
                    {
                        if (UploadedList.ToString() == String.Empty)
                            UploadedList = CurrentFileName.ToString();
                        else
                            UploadedList = UploadedList.ToString() + "\\n" + CurrentFileName.ToString();
                        if (MaxForSaving >= 0)
                        {
                            UploadedList = UploadedList.ToString() + "/" + MaxForSaving.ToString();
                            MaxForSaving = -1;
                        }
                    }
                    // Publishes the final UploadedList and counts before the wait.
                    UploadProgressModule.setKeyValue(guid, currentKey);
                    
                    // The Blocker handshake runs only when at least one file part was seen.
                    if (FileCounter > 0)
                        waitRequest(guid, checkResult, isOpera);
                    
                    // The key is removed before the body is handed on, so from here on checkKey
                    // reports it as gone.
                    UploadProgressModule.removeKey(guid);
                    
                    // Reads only up to s.Position, not to the stream's Length: after a cut, the
                    // rewritten body is shorter than what was written before, and the bytes past
                    // the position are no longer part of it.
                    long currentLength = s.Position;
                    s.Position = 0;
                    byte[] tp = new byte[currentLength];
                    s.Read(tp, 0, (int)currentLength);
                    
                    // Hands the rebuilt bytes to the host, so the page handler reads them as the
                    // request body.
                    this.PushRequestToIIS(app, wr, tp);
                    s.Dispose();
                    // The buffer file is deleted once its bytes are in memory; with a
                    // MemoryStream, p is empty and nothing is deleted.
                    if (p.Length > 0)
                        File.Delete(p);
                    Log("Page(" + guid + " owner) uploaded " + httpContext.Request.ContentLength.ToString() + " bytes", null);
                }
                catch (Exception ex)
                {
                    // Error path for anything thrown while buffering or parsing, including the
                    // cancel, timeout and null-key exceptions above.
                    string errMessage = ex.Message;
                    Log("Exception while (" + guid + ") processing: " + errMessage, null);
                    
                    // Built before cleanup, so both the event and the thrown exception carry the
                    // original message.
                    HttpException excErr = new HttpException(413, errMessage);
                    UploadRequestErrorEvent evErr = new UploadRequestErrorEvent(errMessage, this, 100506, excErr);

                    // The exception text is published to the key only when CancelOnServerException
                    // is true.
                    if (CancelOnServerException)
                    {
                        this.CurrentFileHeader = "Server generated the following exception on Uploading request:\n\n" + errMessage;
                    }
                    // The buffer is disposed and its file deleted, and tryDelete then removes any
                    // part files already saved for this key.
                    if (s != null)
                    {
                        s.Dispose();
                        if (p.Length > 0)
                            File.Delete(p);
                    }
                    UploadProgressModule.tryDelete(guid);
                    
                    // The key may already be gone, for example after the timeout path removed it.
                    // Only an existing key is republished and, for errors other than cancel with
                    // CancelOnServerException set, awaited through the Blocker handshake.
                    if (UploadProgressModule.checkKey(guid))
                    {
                        UploadProgressModule.setKeyValue(guid, currentKey);
                        if (CancelOnServerException && errMessage != "OboutCancel")
                            waitRequest(guid, checkResult, isOpera);
                    }
                    
                    // Runs even when the key was not found; removeKey logs that case and does not
                    // throw.
                    UploadProgressModule.removeKey(guid);
                    
                    // The request ends here with the error event, the connection flag from
                    // CloseConnectionAfterError and an HttpException carrying the original
                    // message.
                    evErr.Raise();
                    CloseConnectionAfterError(app.Response);
                    throw excErr;
                }
            }
            else
            {
                // An empty body has nothing to track, so the key is removed straight away.
                UploadProgressModule.removeKey(guid);
            }
        }

		/// <summary>
		/// After the request, the part files saved under the query key are deleted, so they exist
		/// only while the request is being processed.
		/// </summary>
		private void context_EndRequest (object sender, EventArgs e)
		{
			HttpApplication app = sender as HttpApplication;
			if (IsUploadPages (app.Context) == false)
			{
				return;
			}
			System.Web.HttpContext httpContext = app.Context;
			string queryKey = httpContext.Request.QueryString[UploadProgressModule.sessionPropertyName];
			if (queryKey != "SecurityException")
				tryDelete(queryKey);
		}

		/// <summary>
		/// Same cleanup when the request fails.
		/// </summary>
		private void context_Error (object sender, EventArgs e)
		{
			HttpApplication app = sender as HttpApplication;
			if (IsUploadPages (app.Context) == false)
			{
				return;
			}
			System.Web.HttpContext httpContext = app.Context;
			string queryKey = httpContext.Request.QueryString[UploadProgressModule.sessionPropertyName];
			if (queryKey != "SecurityException")
				tryDelete(queryKey);
		}

		#region IDisposable Members

		/// <summary>
		/// The module keeps no resources between requests; each request's buffer stream is disposed
		/// inside do_request.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion

        /// <summary>
        /// Deletes the content_, filename_, inputname_ and contype_ files that saveFile wrote for
        /// guid, index by index from 0, stopping at the first index without a content_ file. A
        /// failed deletion is logged, and the loop moves on to the next index.
        /// </summary>
        private static void tryDelete(string guid)
        {
            // Returns without touching the disk when guid is null, empty or contains a character
            // that can't appear in a file name; in the event handlers guid is the raw query value,
            // which would otherwise become part of a path.
            if (String.IsNullOrEmpty(guid) || guid.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return;
            string TempFolderFolder = UploadProgressModule.getTempFolderName() + Path.DirectorySeparatorChar;
            // With content files for indexes 0 and 1 present, the loop deletes both and stops at
            // 2; a missing index 0 stops it before any deletion.
            for (int i = 0; File.Exists(TempFolderFolder + "content_" + guid + "_" + i + TempExtension); i++)
            {
                string tempEx = i.ToString() + TempExtension;
                try
                {
                    // Files criation //
                    File.Delete(TempFolderFolder + "content_" + guid + "_" + tempEx);

                    if (File.Exists(TempFolderFolder + "filename_" + guid + "_" + tempEx))
                        File.Delete(TempFolderFolder + "filename_" + guid + "_" + tempEx);

                    if (File.Exists(TempFolderFolder + "inputname_" + guid + "_" + tempEx))
                        File.Delete(TempFolderFolder + "inputname_" + guid + "_" + tempEx);

                    if (File.Exists(TempFolderFolder + "contype_" + guid + "_" + tempEx))
                        File.Delete(TempFolderFolder + "contype_" + guid + "_" + tempEx);
                }
                catch (Exception ex)
                {
                    // Logging is guarded too, so a failure while logging can't escape from the
                    // cleanup.
                    try
                    {
                        Log("Can not delete in '" + TempFolderFolder + "' folder (" + ex.Message + ")", null);
                    }
                    catch { ;}
                }
            }
        }

        /// <summary>
        /// Copies currentLength bytes, starting at contentStart in the buffer stream, into
        /// content_&lt;guid&gt;_&lt;fileN&gt; with TempExtension in the temp folder. It then writes
        /// the name as sent, the form field name and the content type into side files with the same
        /// suffix, and returns the folder path with a trailing separator.
        /// </summary>
        private string saveFile(Stream mem, long contentStart, long currentLength, int fileN,
            string guid, string fileName, string contentType, string inputName)
        {
            // The position is saved here and restored at the end, so the caller's write position
            // is unchanged by the copy.
            long counting = mem.Position;
            mem.Position = contentStart;
            string Index = fileN.ToString();
            string saveTempPathLocal = UploadProgressModule.getTempFolderName() + Path.DirectorySeparatorChar;


            FileStream fs = new FileStream(saveTempPathLocal + "content_" + guid + "_" + Index + TempExtension, FileMode.Create, FileAccess.Write);

            // Copies in 100 KB blocks and updates CurrentServerWork after each: for a 307200-byte
            // part the text goes (33%), (66%), (100%), then is cleared. A zero-length part skips
            // the loop, so the percentage division never sees a zero length.
            int bufferLength = 100 * 1024;
            byte[] buffer = new byte[bufferLength];
            long leftToSave = currentLength;
            while (leftToSave > 0)
            {
                int currentBufferLength = bufferLength;
                if (leftToSave < currentBufferLength)
                {
                    currentBufferLength = (int)leftToSave;
                }
                int read = mem.Read(buffer, 0, currentBufferLength);
                fs.Write(buffer, 0, read);
                leftToSave -= read;
                long saveCounting = currentLength - leftToSave;
                // In the in-process store this text is visible to readers at once, since
                // currentKey is the stored instance; the web garden store sees it only on the next
                // setKeyValue, by which time it has been cleared.
                this.CurrentServerWork = "(" + (saveCounting * 100 / currentLength).ToString() + "%)";
            }
            this.CurrentServerWork = "";
            fs.Close();

            // The side files share the content file's index, so tryDelete can find all four by
            // index; a null content type is written as an empty file.
            StreamWriter w = new StreamWriter(saveTempPathLocal + "filename_" + guid + "_" + Index + TempExtension);

            w.Write(fileName);
            w.Close();

            w = new StreamWriter(saveTempPathLocal + "inputname_" + guid + "_" + Index + TempExtension);
            w.Write(inputName);
            w.Close();
            
            w = new StreamWriter(saveTempPathLocal + "contype_" + guid + "_" + Index + TempExtension);
            w.Write(contentType != null ? contentType : "");
            w.Close();

            mem.Position = counting;
            return saveTempPathLocal;
        }

        /// <summary>
        /// Keeps only the last path segment of the name the client sent: C:\docs\a.txt becomes
        /// a.txt on Windows, and a plain name comes back unchanged.
        /// </summary>
        private static string getFileName(string fileName)
        {
            return System.IO.Path.GetFileName(fileName);
        }

        /// <summary>
        /// Any line starting with these five dashes is taken as the boundary the first time it is
        /// seen; do_request then stores the whole line and matches later separators against it.
        /// </summary>
        private const string separatorPrefix = "-----";
        /// <summary>
        /// Finds the next separator line at or after from in data, then parses the part headers
        /// after it. For a file part with filename="a.txt", it returns the index after the blank
        /// line that ends the headers, where the content starts, with found "a.txt", inputName
        /// taken from name= and contentType taken from the Content-Type line up to any ';'. For a
        /// field without filename, it returns the end of the disposition line with found null; for
        /// filename="", the same with found empty. It returns -1 when the disposition or
        /// Content-Type line is incomplete within length.
        /// </summary>
        private static long searchFileName(HttpContext httpContext, string separator, byte[] data, long from, long length, out string found, out long separatorStarted, out string contentType, out string inputName)
        {
            string res = null;
            long ret = searchSeparator(separator, data, from, length, out res, out separatorStarted);
            long end = -1;
            contentType = null;
            inputName = null;
            if (ret > 0)
            {
                long num = ret;
                long myLen = length - (ret - from);
                long num2 = searchCrLf(data, num, myLen);
                // num2 is the index after the next CR LF; 2 or less means none was found, since
                // searchCrLf returns either -1 or at least offset + 2.
                if (num2 > 2)
                {
                    end = num2;
                    string st = "";
                    // Each byte becomes one char, so a string index equals a byte offset from num;
                    // that is what lets the file name's bytes be copied straight from data below.
                    for (long i = num; i < end - 2 ; i++)
                    {
                        st = st + (char)data[i];
                    }
                    // Content-Type is looked for on the disposition line too, and is replaced by
                    // the Content-Type line below when that line has one; "text/plain; charset=x"
                    // yields text/plain.
                    int in_p1_ind = st.IndexOf("Content-Type: ");
                    if (in_p1_ind >= 0)
                    {
                        string con_type = st.Substring(in_p1_ind + "Content-Type: ".Length);
                        int index1 = con_type.IndexOf(";");
                        if (index1 < 0)
                            index1 = con_type.Length;
                        contentType = con_type.Substring(0, index1);
                    }

                    // IndexOf finds the first name=" on the line, which is the field name when
                    // name= comes before filename=; if filename= came first, the match would fall
                    // inside it.
                    int in_n_ind = st.IndexOf("name=\"");
                    if (in_n_ind >= 0)
                    {
                        string input_name = st.Substring(in_n_ind + "name=\"".Length);
                        int index2 = input_name.IndexOf("\"");
                        inputName = input_name.Substring(0, index2);
                    }

                    int fn_ind = st.IndexOf("filename=\"");
                    if (fn_ind >= 0)
                    {

                        string file_n = st.Substring(fn_ind + "filename=\"".Length);
                        int index = file_n.IndexOf("\"");
                        string file_name = file_n.Substring(0, index);
                        // An empty filename attribute returns found "" and the end of the
                        // disposition line, which do_request treats like a field without a file.
                        if (file_name.Length == 0)
                        {
                            found = "";
                            return end;
                        }

                        byte[] b = new byte[file_name.Length];
                        // The raw name bytes are decoded with the request's ContentEncoding, so
                        // with UTF-8 a two-byte é becomes one char, instead of the two chars the
                        // byte cast above produced.
                        Array.Copy(data, num + fn_ind + "filename=\"".Length, b, (long)0, (long)(file_name.Length));
                        

                        Decoder decoder = httpContext.Request.ContentEncoding.GetDecoder();
                        int charCount = decoder.GetCharCount(b, 0, b.Length);
                        char[] chars = new char[charCount];
                        decoder.GetChars(b, 0, b.Length, chars, 0);
                        found = new string(chars);
                        ret = end;
                        num = end;
                        myLen = length - (ret - from);
                        // The second header line is read next; when it is not complete yet, the
                        // method falls through and returns -1 with found null.
                        num2 = searchCrLf(data, num, myLen);
                        if (num2 > 2)
                        {
                            end = num2;
                            st = "";
                            for (long i = num; i < end - 2; i++)
                            {
                                st = st + (char)data[i];
                            }
                            in_p1_ind = st.IndexOf("Content-Type: ");
                            if (in_p1_ind >= 0)
                            {
                                string con_type = st.Substring(in_p1_ind + "Content-Type: ".Length);
                                int index1 = con_type.IndexOf(";");
                                if (index1 < 0)
                                    index1 = con_type.Length;
                                contentType = con_type.Substring(0, index1);
                            }
                            ret = end;
                            num = end;
                            myLen = length - (ret - from);
                            // The third line is the blank line that ends the headers; its end is
                            // where the file content starts.
                            num2 = searchCrLf(data, num, myLen);
                            if (num2 > 2)
                            {
                                end = num2;
                                return end;
                            }
                            else
                            {
                                return end;
                            }
                        }
                        else
                        {
                            end = -1;
                        }
                    }
                }
                else
                {
                    end = -1;
                }
            }
            found = null;
            return end;
        }

        /// <summary>
        /// Walks data line by line from from and stops at the first line that begins with
        /// separator, returning the index after that line's CR LF, with found set to the line and
        /// separatorStarted to its start. When no line matches, it returns the end of the last
        /// complete line it scanned, or -1 if there was none, with found null and separatorStarted
        /// -1. The return value alone therefore does not tell whether a separator was found.
        /// </summary>
        private static long searchSeparator(string separator, byte[] data, long from, long length, out string found, out long separatorStarted)
        {
            long end = -1;
            long newFrom = from;
            long newLen = length;
            separatorStarted = -1;

            found = null;
            while (true)
            {
                long oldSep = searchCrLf(data, newFrom, newLen);
                // searchCrLf returns -1 when no CR LF remains, which ends the walk.
                if (oldSep < 2)
                    break;
                end = oldSep;

                string st = "";
                for (long i = newFrom; i < end - 2; i++)
                {
                    st = st + (char)data[i];
                }
                // Only a line starting with the whole separator text matches, so the closing
                // boundary, which is the separator plus two dashes, matches too.
                if (st.IndexOf(separator) == 0)
                {
                    separatorStarted = newFrom;
                    found = st;
                    break;
                }

                // Advances past the rejected line and shrinks the remaining length by the same
                // count.
                newLen -= end - newFrom;
                newFrom = end;
            }

            return end;
        }

        /// <summary>
        /// Returns the index just past the first CR LF pair at or after offset within availLenght
        /// bytes, or -1; a CR in the last available byte is not paired. For ab CR LF cd from offset
        /// 0, it returns 4.
        /// </summary>
        private static long searchCrLf(byte[] data, long offset, long availLenght)
        {
            for (long i = 0; i < availLenght; i++)
            {
                if (data[offset + i] == 13 && (i + 1 < availLenght) && data[offset + 1 + i] == 10)
                {
                    return offset + i + 2;
                }
            }
            return -1;
        }

        /// <summary>
        /// HttpContext implements IServiceProvider and hands out the host's HttpWorkerRequest,
        /// which gives direct access to the preloaded body and to ReadEntityBody.
        /// </summary>
        private static HttpWorkerRequest GetWorkerRequest(HttpContext context)
        {
            IServiceProvider provider1 = context;
            return (HttpWorkerRequest)provider1.GetService(typeof(HttpWorkerRequest));
        }

        /// <summary>
        /// Reports a rejected part: it publishes CurrentException, waits through the Blocker
        /// handshake, then clears CurrentException on the reloaded key; the cleared value is stored
        /// only by the next setKeyValue.
        /// </summary>
        private void stopRequest(string guid, string filename, long size, long currentLength, bool needWait, bool isOpera) {
            // Name, measured length and the code from ckeckFileLength, separated by slashes:
            // big.zip, 5000000 and 1048576 give big.zip/5000000/1048576.
            CurrentException = filename + "/" + currentLength.ToString() + "/" + size.ToString();
            UploadProgressModule.setKeyValue(guid, currentKey);
            waitRequest(guid, needWait, isOpera);
            CurrentException = "";
        }

        /// <summary>
        /// Pauses the request until the stored key's Blocker is no longer "0", polling the store
        /// every 200 ms for at most 60 seconds (about 300 reads). It then resets Blocker to "0" and
        /// publishes it for the next checkpoint. currentKey is replaced by the reloaded record
        /// here, which is why callers publish their own changes first.
        /// </summary>
        private void waitRequest(string guid, bool needWait, bool isOpera) {
            // The 100 ms pause and the reload happen even when no wait follows, so currentKey is
            // always refreshed from the store.
            System.Threading.Thread.Sleep(100);
            currentKey = UploadProgressModule.getKey(guid);
            bool evenOpera = true;
            if (evenOpera)
            {
                // ждем пока скрипт не отмашет сплинить //
                if (needWait && !isOpera)
                {
                    // There is no wait when the key was unknown (needWait false) or when isOpera
                    // is set.
                    DateTime end = DateTime.Now.AddSeconds(60);
                    while (currentKey.Blocker == "0")
                    {
                        if (DateTime.Compare(DateTime.Now, end) >= 0)
                            break;
                        System.Threading.Thread.Sleep(200);
                        currentKey = UploadProgressModule.getKey(guid);
                    }
                    // Reached on release and on timeout alike, so the caller can't tell the two
                    // apart.
                    currentKey.Blocker = "0";
                    UploadProgressModule.setKeyValue(guid, currentKey);
                }
            }
        }

        /// <summary>
        /// Checks a finished file part against AllowedFiles. It returns 0 to accept, -1 when there
        /// are no formats or needWait is false, -2 when no entry matches the extension, and the
        /// exceeded MaxByteSize when size is over the limit. An empty AllowedFiles accepts every
        /// file.
        /// </summary>
        private long ckeckFileLength(string filename, long size, bool needWait) {
            string ext = "";
            // The extension is the text after the last dot, lowercased: photo.JPG gives jpg and
            // archive.tar.GZ gives gz. A name without a dot gives *, so it can only match a *
            // entry.
            int p = filename.LastIndexOf(".");
            if (p >= 0)
                ext = filename.Substring(p+1).ToLower();
            if (ext.Length == 0)
                ext = "*";
            
            if (AllowedFiles == null || needWait == false)
                return -1;
            if (AllowedFiles.Count == 0) {
                return 0;
            }
            int i;
            int jokerPos = -1;
            // Entries are compared as stored, so only a lowercase Ext can match. Empty Ext entries
            // are skipped, and the first * entry is remembered as the fallback.
            for (i = 0; i < AllowedFiles.Count; i++) {
                string form = AllowedFiles[i].Ext;
                if (form.Length > 0) {
                    if (form == "*" && jokerPos < 0) {
                        jokerPos = i;
                    }
                    if (form == ext) {
                        break;
                    }
                }
            }
            // An exact extension match wins over the fallback: with formats jpg and *, photo.jpg
            // matches jpg and readme.txt falls back to *.
            if (i == AllowedFiles.Count && jokerPos >= 0) {
                i = jokerPos;
            }
            if (i == AllowedFiles.Count)
                return -2;
            // A negative MaxByteSize means no limit. With jpg limited to 1048576 bytes, a
            // 2000000-byte photo.jpg returns 1048576, which do_request appends to UploadedList and
            // passes to stopRequest.
            if (AllowedFiles[i].MaxByteSize >= 0 && size > AllowedFiles[i].MaxByteSize)
            {
                return AllowedFiles[i].MaxByteSize;
            }
            return 0;
        }

        /// <summary>
        /// Formats for the request being processed, copied from the key at the start of do_request.
        /// </summary>
        AllowedFileFormats AllowedFiles;
        /// <summary>
        /// Makes the host serve textParts as the request body by writing private fields of the
        /// worker request or of HttpRequest through reflection, content-length values included,
        /// since a cut body is shorter than the original. GetField returns null for a field name
        /// the runtime lacks, and the SetValue or GetValue after it then throws
        /// NullReferenceException.
        /// </summary>
        private void PushRequestToIIS(HttpApplication httpApplication, HttpWorkerRequest request, byte[] textParts)
        {
            const BindingFlags nonPublicInstance = BindingFlags.NonPublic | BindingFlags.Instance;
            var hwrType = request.GetType();
            // Walks up the worker request's base types until one of the four known type names is
            // found, leaving null when none matches.
            while (hwrType != null && hwrType.FullName != "System.Web.Hosting.ISAPIWorkerRequest" && hwrType.FullName != "System.Web.Hosting.IIS7WorkerRequest" && hwrType.FullName != "Microsoft.VisualStudio.WebHost.Request" && hwrType.FullName != "Cassini.Request")
                hwrType = hwrType.BaseType;
            if (hwrType != null)
            {
                // ISAPI worker request: both content lengths and the preloaded content are
                // replaced and the preload is marked as read; then the element at the fixed index
                // of the known request headers array is set to the new length.
                if (hwrType.FullName == "System.Web.Hosting.ISAPIWorkerRequest")
                {
                    hwrType.GetField("_contentAvailLength", nonPublicInstance)
                        .SetValue(request, textParts.Length);
                    hwrType.GetField("_contentTotalLength", nonPublicInstance)
                        .SetValue(request, textParts.Length);
                    hwrType.GetField("_preloadedContent", nonPublicInstance)
                        .SetValue(request, textParts);
                    hwrType.GetField("_preloadedContentRead", nonPublicInstance)
                        .SetValue(request, true);
                    var serverVariable = (string[])hwrType
                        .GetField("_knownRequestHeaders", nonPublicInstance)
                        .GetValue(request);
                    serverVariable[11] = textParts.Length.ToString();
                }
                else if (hwrType.FullName == "Microsoft.VisualStudio.WebHost.Request" || hwrType.FullName == "Cassini.Request")
                {
                    // The two development-server request types use their own field names for the
                    // same content-length and preload replacement.
                    hwrType.GetField("_contentLength", nonPublicInstance)
                        .SetValue(request, textParts.Length);
                    hwrType.GetField("_preloadedContentLength", nonPublicInstance)
                        .SetValue(request, textParts.Length);
                    hwrType.GetField("_preloadedContent", nonPublicInstance)
                        .SetValue(request, textParts);
                    var serverVariable = (string[])hwrType
                        .GetField("_knownRequestHeaders", nonPublicInstance)
                        .GetValue(request);
                    serverVariable[11] = textParts.Length.ToString();
                }
                else if (hwrType.FullName == "System.Web.Hosting.IIS7WorkerRequest")
                {
                    // Integrated pipeline: the HttpRequest's worker request is swapped for a
                    // FilteredHttpWorkerRequest built from the original and the new bytes, instead
                    // of the original's fields being changed.
                    var hwType = httpApplication.Context.Request.GetType();
                    var filterWorkerRequest = new FilteredHttpWorkerRequest (request, textParts);
                    hwType.GetField("_wr", nonPublicInstance)
                        .SetValue (httpApplication.Context.Request, filterWorkerRequest);
                }
            }
            else
            {
                // other hosts (Mono's HttpRequest): read the trimmed body again, from a worker request that serves it
                var hr = httpApplication.Context.Request;
                var hrType = hr.GetType();
                hrType.GetField("worker_request", nonPublicInstance).SetValue(hr, new FilteredHttpWorkerRequest(request, textParts));
                hrType.GetField("content_length", nonPublicInstance).SetValue(hr, -1);
                hrType.GetField("input_stream", nonPublicInstance).SetValue(hr, null);
            }
        }

        /// <summary>
        /// Sets HttpResponse's private _closeConnectionAfterError flag, but only when HttpRuntime's
        /// private _useIntegratedPipeline field exists and is false. If that field is missing, the
        /// method returns without changes, and in integrated mode it does nothing.
        /// </summary>
        private static void CloseConnectionAfterError(HttpResponse httpResponse)
        {
            const BindingFlags nonPublicStatic = BindingFlags.Static | BindingFlags.NonPublic;
            var type = typeof(HttpRuntime);
            var useIntegratedPipelineField = type.GetField("_useIntegratedPipeline", nonPublicStatic);
            if (useIntegratedPipelineField == null)
                return;
            var useIntegratedPipeline = (bool)useIntegratedPipelineField.GetValue(null);
            if (!useIntegratedPipeline)
            {
                const BindingFlags nonPublicInstance = BindingFlags.NonPublic | BindingFlags.Instance;
                var httpResponseType = httpResponse.GetType();
                httpResponseType.GetField("_closeConnectionAfterError", nonPublicInstance)
                                .SetValue(httpResponse, true);
            }
        }
    }
}

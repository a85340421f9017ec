/*
 * Collects script text and one data value for a callback reply, then renders them into a pbext XML
 * envelope. WriteScript appends or prepends semicolon-terminated statements. WriteResponse stores
 * scalars as text and collections as XML built by WriteArray, and tags the data with a one-letter
 * type that the first write fixes. Render wraps the script in CDATA and the data in a typed data
 * element, and emits a null marker for any part that was never written.
 */
namespace DrameTec
{
	using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Collections;

    public class ScriptResponse
	{
        #region Members

        private string _responseType;
        private StringBuilder _responseScript;
        private StringBuilder _responseData;
        /// <summary>
        /// typeIsNumeric matches by exact type, so any type not listed here, such as Char, is
        /// written as a string.
        /// </summary>
        private static Type[] _numericTypes = new Type[] { typeof(Byte), typeof(SByte), typeof(Decimal), typeof(Double), typeof(Single), typeof(Int32), typeof(UInt32), typeof(Int64), typeof(UInt64), typeof(Int16), typeof(UInt16) };
        private bool _keepLast;
        private bool _userExplicit;

        #endregion

        #region Constructors

        public ScriptResponse(bool keepLast)
        {
            this._keepLast = keepLast;
            this._userExplicit = false;
        }

        #endregion

        #region Properties

        internal string ResponseScript
        {
            get { return this._responseScript != null ? this._responseScript.ToString() : string.Empty; }
        }

        internal string ResponseData
        {
            get { return this._responseData != null ? this._responseData.ToString() : string.Empty; }
        }

        /// <summary>
        /// The data is replaced with an empty builder only when data already exists, and the type
        /// is kept, so Render then emits an empty data element instead of the isNull marker.
        /// </summary>
        internal void ClearResponseData() {
            if (this._responseData != null)
                this._responseData = new StringBuilder();

        }
        private string ResponseType
        {
            get { return _responseType; }
            set
            {
                // Only the first assignment takes effect, so the type chosen by the first
                // WriteResponse call applies to all data appended later.
                if (this._responseType == null)
                    _responseType = value;
            }
        }

        public bool KeepLast
        {
            get { return _keepLast; }
        }

        internal bool UserExplicit
        {
            get { return _userExplicit; }
            set { _userExplicit = value; }
        }

        #endregion

        #region Functional scripts

        public void WriteResponse(object obj)
        {
            if (obj is System.Collections.ICollection)
            {
                this.ResponseType = "c";

                //** build XML out of this
                StringWriter sw = new StringWriter();
                XmlTextWriter xtw = new XmlTextWriter(sw);
                xtw.WriteStartElement("c");
                WriteArray(xtw, (ICollection)obj);
                xtw.WriteEndElement();

                // This nested call takes the non-collection path, and its attempt to set the type
                // to "s" is ignored because "c" is already set, so the XML is stored as collection
                // data.
                this.WriteResponse(sw.ToString());
            }
            else
            {
                if (obj == null)
                    return;

                if (typeIsNumeric(obj.GetType()))
                    this.ResponseType = "n";
                else if (obj is bool)
                    this.ResponseType = "b";
                else
                    this.ResponseType = "s";

                // Repeated scalar writes concatenate: writing 1 and then 2 gives the data "12"
                // with type "n".
                if (this._responseData != null)
                    this._responseData.Append(obj.ToString());
                else
                    this._responseData = new StringBuilder(obj.ToString());
            }
        }

        internal static void WriteArray(XmlTextWriter xtw, ICollection array)
        {
            IEnumerator ienum = array.GetEnumerator();
            ienum.Reset();
            while (ienum.MoveNext())
            {
                object obj = ienum.Current;
                object key = null;

                // If this is a dictionary, get the key too
                if (array is IDictionary)
                {
                    // Keys are stripped down to letters, digits, underscore and #, so the key
                    // "first name!" is written as name="firstname".
                    key = System.Text.RegularExpressions.Regex.Replace(((IDictionaryEnumerator)ienum).Entry.Key.ToString(), "[^a-zA-Z0-9_#]", "");
                    obj = ((IDictionaryEnumerator)ienum).Entry.Value;
                }

                // A null entry becomes an s element with isNull="true", which keeps its position
                // in an array and its key in a dictionary.
                if (obj == null)
                {
                    xtw.WriteStartElement("s");
                    xtw.WriteAttributeString("isNull", "true");
                    if (key != null)
                        xtw.WriteAttributeString("name", key.ToString());
                }
                else
                    if (obj is ICollection)
                    {
                        xtw.WriteStartElement("c");
                        if (key != null)
                            xtw.WriteAttributeString("name", key.ToString());
                        // A nested collection is written recursively inside its own c element,
                        // which the shared WriteEndElement below closes.
                        WriteArray(xtw, (ICollection)obj);
                    }
                    else
                    {
                        if (typeIsNumeric(obj.GetType()))
                            xtw.WriteStartElement("n");
                        else if (obj.GetType() == typeof(Boolean))
                            xtw.WriteStartElement("b");
                        else
                            xtw.WriteStartElement("s");

                        if (key != null)
                            xtw.WriteAttributeString("name", key.ToString());

                        if (obj != null)
                            xtw.WriteCData(obj.ToString());
                    }

                xtw.WriteEndElement();
                
            }

            xtw.Flush();
        }

        internal static bool typeIsNumeric(Type type)
        {
            foreach (Type tNum in _numericTypes)
                if (type == tNum) return true;

            return false;
        }

        public void WriteScript(string str)
        {
            this.WriteScript(str, false);
        }

        internal void WriteScript(string str, bool start)
        {

            str = str.Trim();
            // For example, "alert(1) " becomes "alert(1);", while "x();" is left as it is.
            str += str.EndsWith(";") ? "" : ";";

            // The first write creates the builder from the statement, so start makes no difference
            // on that call.
            if (_responseScript != null)
                if (start)
                    _responseScript.Insert(0, str);
                else
                    _responseScript.Append(str);
            else
                _responseScript = new StringBuilder(str);
        }

        #endregion

        #region RenderScript

        public string Render(bool ommitIfEmpty)
        {
            // With ommitIfEmpty, the empty string is returned only when neither script nor data
            // was ever written; a cleared but existing data builder still renders.
            if (ommitIfEmpty && _responseScript == null && _responseData == null)
                return "";

            // The e="1" attribute is added only when UserExplicit was set.
            StringBuilder res = new StringBuilder("<pbext" + (this._userExplicit ? " e=\"1\"" : "") + ">");

            if (_responseScript != null)
            {
                res.Append("<script><![CDATA[");
                res.Append(this._responseScript.ToString());
                res.Append("]]></script>");
            }
            else
                res.Append("<script />");

            if (_responseData != null)
            {
                res.Append("<data type=\"" + ((this.ResponseType == null)?"s":this.ResponseType) + "\">");
                if (_responseType == "s")
                {
                    res.Append("<![CDATA[");
                    // Type s data is wrapped in CDATA, and any "]]>" inside it is split across two
                    // sections, so "a]]>b" becomes "a]]]]><![CDATA[>b" and reads back unchanged.
                    res.Append(this._responseData.ToString().Replace("]]>", "]]]]><![CDATA[>"));
                    res.Append("]]>");
                }
                else res.Append(this._responseData.ToString());
                res.Append("</data>");
            }
            else
                res.Append("<data isNull=\"true\" />");


            res.Append("</pbext>");

            return res.ToString();
        }
        #endregion
    }
}

/*
 * The Tree's own descriptor of its client settings, node data and styles: name/value pairs written
 * as one JSON object (events as the names of their client functions).
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace Obout.Ajax.UI.TreeView
{
    internal class ScriptDescriptor
    {
        private readonly SortedList<string, object> _properties = new SortedList<string, object>();
        private readonly SortedList<string, object> _events = new SortedList<string, object>();

        public SortedList<string, object> Properties
        {
            get { return _properties; }
        }

        public void AddProperty(string name, object value)
        {
            _properties[name] = value;
        }

        public void AddEvent(string name, string handler)
        {
            _events[name] = handler;
        }

        public void AppendPropertiesScript(StringBuilder sb)
        {
            Append(sb, _properties);
        }

        public void AppendEventsScript(StringBuilder sb)
        {
            Append(sb, _events);
        }

        private static void Append(StringBuilder sb, SortedList<string, object> values)
        {
            JavaScriptSerializer s = new JavaScriptSerializer();
            s.MaxJsonLength = Int32.MaxValue;
            s.Serialize(values, sb);
        }
    }
}

/*
 * Lets a designer edit the client-side event names of a list box as expandable sub-properties and
 * rebuild the events object from them. When a sub-property changes, the property grid calls
 * CreateInstance with the four current values. A comma-separated string goes through ConvertFrom
 * instead, in the order OnBlur, OnFocus, OnItemClick, OnSelectedIndexChanged. Other conversions
 * fall back to ExpandableObjectConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Web.UI;

namespace Obout.ListBox.Design
{
    internal class ListBoxClientSideEventsConverter : ExpandableObjectConverter
    {
        #region CreateInstance support
        /// <summary>
        /// Returning true makes the designer build a fresh object through CreateInstance whenever
        /// one sub-property is edited, instead of changing the old object in place.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// propertyValues holds one entry per sub-property, keyed by property name, and each entry
        /// is copied in with ToString.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            ListBoxClientSideEvents events = new ListBoxClientSideEvents();
            events.OnBlur = propertyValues["OnBlur"].ToString();
            events.OnFocus = propertyValues["OnFocus"].ToString();
            events.OnItemClick = propertyValues["OnItemClick"].ToString();
            events.OnSelectedIndexChanged = propertyValues["OnSelectedIndexChanged"].ToString();
        
            return events;
        }
        #endregion
        #region ConvertFrom, ConvertTo
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string s = (string)value;
                try
                {
                    // Parts are taken by position and trimmed. For example, "a, b ,c,d" gives
                    // OnBlur "a", OnFocus "b", OnItemClick "c" and OnSelectedIndexChanged "d", and
                    // any parts after the fourth are ignored.
                    string[] args = s.Split(',');
                    ListBoxClientSideEvents events = new ListBoxClientSideEvents();
                    events.OnBlur = args[0].Trim();
                    events.OnFocus = args[1].Trim();
                    events.OnItemClick = args[2].Trim();
                    events.OnSelectedIndexChanged = args[3].Trim();
                    return events;
                }
                catch (Exception) { };
            }

            // A string with fewer than four parts throws when args is indexed. The catch swallows
            // that exception and the string is handed to the base converter here.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return "";

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }
}

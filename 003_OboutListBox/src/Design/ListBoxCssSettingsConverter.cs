/*
 * Lets a designer edit the list box CSS class names as expandable sub-properties and rebuild the
 * settings object from them. CreateInstance reads twelve named values from the property grid's
 * dictionary, and ConvertFrom reads twelve comma-separated parts by position. Both paths set
 * internal properties of ListBoxCssSettings, which this converter can reach because it is in the
 * same assembly. Other conversions fall back to ExpandableObjectConverter.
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
    internal class ListBoxCssSettingsConverter : ExpandableObjectConverter
    {
        #region CreateInstance support
        /// <summary>
        /// True makes the designer call CreateInstance with every sub-property value after one of
        /// them is edited, so a new settings object replaces the old one.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Each key used below must match a property name supplied in propertyValues, and each
        /// value is copied as a string into a new settings object.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            ListBoxCssSettings css = new ListBoxCssSettings();

            css.InputElement = propertyValues["InputElement"].ToString();
            css.InputElement_EmptyText = propertyValues["InputElement_EmptyText"].ToString();
            css.InputElement_WithImage = propertyValues["InputElement_WithImage"].ToString();
            css.ItemsContainer = propertyValues["ItemsContainer"].ToString();

            css.TopContainer_ActiveClosed = propertyValues["TopContainer_ActiveClosed"].ToString();
            css.TopContainer_ActiveOpen = propertyValues["TopContainer_ActiveOpen"].ToString();
            css.TopContainer_Content = propertyValues["TopContainer_Content"].ToString();
            css.TopContainer_Disabled = propertyValues["TopContainer_Disabled"].ToString();
            css.TopContainer_LeftSide = propertyValues["TopContainer_LeftSide"].ToString();
            css.TopContainer_Normal = propertyValues["TopContainer_Normal"].ToString();
            css.TopContainer_Over = propertyValues["TopContainer_Over"].ToString();
            css.TopContainer_RightSide = propertyValues["TopContainer_RightSide"].ToString();

            return css;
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
                    // The expected order is InputElement, InputElement_EmptyText,
                    // InputElement_WithImage and ItemsContainer, then TopContainer_ActiveClosed,
                    // ActiveOpen, Content, Disabled, LeftSide, Normal, Over and RightSide. Each
                    // part is trimmed, and a class list that contains a comma cannot be given this
                    // way.
                    string[] args = s.Split(',');
                    ListBoxCssSettings css = new ListBoxCssSettings();
                    css.InputElement = args[0].Trim();
                    css.InputElement_EmptyText = args[1].Trim();
                    css.InputElement_WithImage = args[2].Trim();
                    css.ItemsContainer = args[3].Trim();

                    css.TopContainer_ActiveClosed = args[4].Trim();
                    css.TopContainer_ActiveOpen = args[5].Trim();
                    css.TopContainer_Content = args[6].Trim();
                    css.TopContainer_Disabled = args[7].Trim();
                    css.TopContainer_LeftSide = args[8].Trim();
                    css.TopContainer_Normal = args[9].Trim();
                    css.TopContainer_Over = args[10].Trim();
                    css.TopContainer_RightSide = args[11].Trim();

                    return css;
                }
                catch (Exception) { };
            }

            // With fewer than twelve parts, indexing args throws, the catch swallows it, and the
            // string goes to the base converter here. Parts beyond the twelfth are dropped.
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

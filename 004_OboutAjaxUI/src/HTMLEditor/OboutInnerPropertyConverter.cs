/*
 * Property-grid converter for nested option objects: they stay expandable through
 * ExpandableObjectConverter, but their collapsed row text is empty, because every conversion to
 * string returns an empty string whatever the value.
 */
using System;
using System.ComponentModel;
namespace Obout.Ajax.UI.HTMLEditor {
	/// <summary>
	/// Summary description for OboutInnerPropertyConverter.
	/// </summary>
	internal class OboutInnerPropertyConverter : ExpandableObjectConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(String)) {
				return true;
			}
			return base.CanConvertTo (context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(String)) {
				return "";
			}
			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}

/*
 * Lets a design-time property grid show a preview collection as a count label instead of the
 * default collection text. String targets with an ICollection value get the label; other cases
 * fall through to CollectionConverter.
 */
using System;
using System.Collections;
using System.ComponentModel;
namespace Obout.Ajax.UI.HTMLEditor {
	/// <summary>
	/// Summary description for PreviewsCollectionTypeConverter.
	/// </summary>
	internal class PreviewsCollectionTypeConverter : CollectionConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(String)) {
				return true;
			}
			return base.CanConvertTo (context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(String) && value is ICollection) {
				int count = (value as ICollection).Count;
				// Singular only for exactly one: 1 gives "1 Preview", 4 gives "4 Previews".
				return count.ToString () + " Preview" + (count == 1 ? "" : "s");
			}
			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}

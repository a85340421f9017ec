/*
 * Validator that accepts the text of the control to validate only when it is the text of the
 * CaptchaImage named by CaptchaImageID. It must validate before that image's PreRender, which
 * replaces the text.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.Captcha
{
	public class CaptchaValidator : BaseValidator
	{
		[DefaultValue("")]
		[IDReferenceProperty(typeof(CaptchaImage))]
		[Category("Behavior")]
		[Description("ID of the CaptchaImage whose text is checked")]
		public virtual string CaptchaImageID
		{
			get { return (string)(ViewState["CaptchaImageID"] ?? ""); }
			set { ViewState["CaptchaImageID"] = value; }
		}

		/// <summary>
		/// FindControl in the naming container, then a depth-first search of its descendants by ID.
		/// </summary>
		public static Control myFindControl(Control namingContainer, string id, bool searchChildren)
		{
			if (namingContainer == null || string.IsNullOrEmpty(id))
				return null;
			Control found = namingContainer.FindControl(id);
			return found != null || !searchChildren ? found : FindById(namingContainer, id);
		}

		// compares IDs only: FindControl of a CaptchaImage comes back here
		static Control FindById(Control parent, string id)
		{
			foreach (Control child in parent.Controls)
			{
				Control found = child.ID == id ? child : FindById(child, id);
				if (found != null)
					return found;
			}
			return null;
		}

		protected override bool EvaluateIsValid()
		{
			CaptchaImage captcha = myFindControl(NamingContainer, CaptchaImageID, true) as CaptchaImage;
			if (captcha == null)
				throw new HttpException("CaptchaValidator '" + ID + "': no CaptchaImage with ID '" + CaptchaImageID + "'.");
			string text = GetControlValidationValue(ControlToValidate);
			return !string.IsNullOrEmpty(text) && captcha.TestText(text);
		}
	}
}

namespace Obout.Utility.Properties
{
	/// <summary>
	/// The images of Resources.resx, by name.
	/// </summary>
	internal class Resources
	{
		private static readonly global::System.Resources.ResourceManager resourceMan =
			new global::System.Resources.ResourceManager("Obout.Utility.Properties.Resources", typeof(Resources).Assembly);

		internal static global::System.Drawing.Bitmap bg_button_green
		{
			get { return (global::System.Drawing.Bitmap)resourceMan.GetObject("bg_button_green"); }
		}

		internal static global::System.Drawing.Bitmap home
		{
			get { return (global::System.Drawing.Bitmap)resourceMan.GetObject("home"); }
		}
	}
}

using System;
using System.Text;
using System.Security.Cryptography;
using System.Web.Security;

namespace DrameTec.ImageZoom.Encryption 
{
	public class Encryption
	{
		// The image handler's parameters (the image's path or URL, the cache folder, the cache key)
		// are sealed with the machine key, so that the handler takes only what a page built.
		internal static string Base64Encode(string sString)
		{
			byte[] bytes = MachineKey.Protect(Encoding.UTF8.GetBytes(sString), "DrameTec.ImageZoom");
			return Convert.ToBase64String(bytes);
		}


		internal static string Base64Decode(string sBase64String)
		{
			byte[] bytes = MachineKey.Unprotect(Convert.FromBase64String(sBase64String), "DrameTec.ImageZoom");
			return System.Text.Encoding.UTF8.GetString(bytes);
		}
	}
}

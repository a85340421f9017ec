using System;
using System.Text;
using System.Security.Cryptography;

namespace DrameTec.ImageZoom.Encryption 
{
	public class Encryption
	{
		internal static string Base64Encode(string sString)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(sString);
			return Convert.ToBase64String(bytes);
		}


		internal static string Base64Decode(string sBase64String)
		{
			byte[] bytes = Convert.FromBase64String(sBase64String);
			return System.Text.Encoding.UTF8.GetString(bytes);
		}
	}
}

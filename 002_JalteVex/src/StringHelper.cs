using System;
using System.Linq;
using System.Security.Cryptography;

public static class StringHelper
{
	/// <summary>
	/// Uppercases the first letter of a string.
	/// </summary>
	/// <returns>The same string with first letter uppercased.</returns>
	public static string ToUpperFirstLetter(this string source)
	{
		// Null input returns an empty string, not null.
		if (string.IsNullOrEmpty(source))
			return string.Empty;
		// convert to char array of the string
		char[] letters = source.ToCharArray();
		// upper case the first char
		letters[0] = char.ToUpper(letters[0]);
		// return the array made of the new char array
		return new string(letters);
	}

	/// <summary>
	/// Each random byte picks one of 36 characters by remainder. For example, byte 200 gives 200 %
	/// 36 = 20, which is 'U'. A negative length gives an empty string.
	/// </summary>
	public static string randomString(int length = 20)
	{
		const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		var bytes = new byte[Math.Max(0, length)];
		using (var random = new RNGCryptoServiceProvider())
		{
			random.GetBytes(bytes);
		}
		var result = new string(bytes.Select(b => chars[b % chars.Length]).ToArray());
		return result;
	}
}

using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

// MD5Wrapper class adapted for JS <-> C# compatability
//
// NotRenamedAttribute and NotConvertedAttribute keep the UnityScript converter
// from renaming or converting this class and its method
[NotRenamedAttribute]
[NotConvertedAttribute]
public static class MD5Wrapper
{
	[NotRenamedAttribute]
	public static string Md5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		// A null input makes GetBytes throw before any hashing.
		byte[] bytes = ue.GetBytes(strToEncrypt);
		
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
    	byte[] hashBytes = md5.ComputeHash(bytes);
		
		string hashString = String.Empty;
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Convert.ToString(b, 16) drops leading zeros, so a byte of 10 becomes "a". Padding
			// makes it "0a" and keeps two lowercase chars per byte.
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}

    	// MD5 gives 16 bytes, so the string is already 32 chars here.
    	return hashString.PadLeft(32, '0');
	}
}

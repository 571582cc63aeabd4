/*
 * Turns objects into XML with XmlSerializer and can encrypt that text with Rijndael in ECB mode
 * with PKCS7 padding. Encrypted text is stored as Base64 in a file under persistentDataPath, and
 * loading reverses each step. The UTF-8 bytes of the key string form the cipher key.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SerializeAndEncryptHelper {

	internal static string EncryptionKEY = "REPLACE_WITH_32_CHAR_SECRET_KEY!";

	public static string EncryptData(string toEncrypt, string KEY)
	{
		// Empty or null text or key returns null instead of throwing.
		if(string.IsNullOrEmpty (toEncrypt) || string.IsNullOrEmpty (KEY))
			return null;

		// The key's UTF-8 byte count sets the key size: 16, 24 or 32 bytes are accepted, and other
		// lengths make RijndaelManaged throw a CryptographicException.
		byte[] keyArray = UTF8Encoding.UTF8.GetBytes(KEY);
		byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		// ECB uses no IV, so nothing besides the ciphertext has to be stored. DecryptData must use
		// the same mode and padding.
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		ICryptoTransform cTransform = rDel.CreateEncryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
		// Base64 makes the binary ciphertext safe to write as text.
		return Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}
	
	public static string DecryptData(string toDecrypt, string KEY)
	{
		if(string.IsNullOrEmpty (toDecrypt) || string.IsNullOrEmpty (KEY))
			return null;

		byte[] keyArray = UTF8Encoding.UTF8.GetBytes(KEY);
		// Text that is not Base64 throws a FormatException here; a wrong key usually fails later
		// with a padding CryptographicException.
		byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);
		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		ICryptoTransform cTransform = rDel.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
		return UTF8Encoding.UTF8.GetString(resultArray);
	}

	public static string SerializeXML(object dataObject, Type[] includedTypes = null)
	{
		StringWriter stream = new StringWriter();
		try
		{
			// includedTypes lets derived types that appear in the object graph be serialized.
			XmlSerializer serializer = includedTypes == null ?
				new XmlSerializer(dataObject.GetType()) :
					new XmlSerializer(dataObject.GetType(), includedTypes);
			serializer.Serialize(stream, dataObject);
		}
		finally
		{
			stream.Close();
		}
		// StringWriter keeps its text after Close, so ToString still returns the XML.
		return stream.ToString();
	}
	
	public static T DeserializeXML<T>(string dataString, Type[] includedTypes = null)
	{
		StringReader stream = new StringReader(dataString);
		T dataObject = default(T);
		try
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			// A null resolver stops the reader from fetching external entities or DTDs.
			settings.XmlResolver = null;
			XmlSerializer serializer = includedTypes == null ? 
				new XmlSerializer(typeof(T)) :
					new XmlSerializer(typeof(T), includedTypes);
			dataObject = (T)serializer.Deserialize(XmlReader.Create(stream, settings));
		}
		finally
		{
			stream.Close();
		}
		return dataObject;
	}
	
	public static void SerializeAndSaveXML<T>(T data, string saveFileName, Type[] includedTypes = null, bool encrypt = true)
	{
		// Null data returns without touching any existing file.
		if(data == null) return;

		if(File.Exists(Application.persistentDataPath + "/" + saveFileName))
		{
			File.Delete(Application.persistentDataPath + "/" + saveFileName);
		}

		string serializedString = SerializeXML(data, includedTypes);

		if(encrypt)
		{
			string encryptedString = EncryptData(serializedString, EncryptionKEY);
			WriteString(encryptedString, saveFileName);
		}
		else
		{
			WriteString(serializedString, saveFileName);
		}
	}
	
	public static T LoadAndDeserializeXML<T>(string saveFileName, Type[] includedTypes = null, bool isEncrypted = true)
	{
		// A missing file yields default(T). isEncrypted must match how the file was saved, or
		// decryption or parsing fails.
		if (File.Exists(Application.persistentDataPath + "/" + saveFileName))
		{
		    string deserializedString = string.Empty;
			if (isEncrypted)
			{
				string savedString = LoadString(saveFileName);
				deserializedString = DecryptData(savedString, EncryptionKEY);
			}
			else
			{
				deserializedString = LoadString(saveFileName);
			}

			return DeserializeXML<T>(deserializedString, includedTypes);
		}
		return default(T);
	}
	
	static void WriteString(string saveString, string fileName)
	{
		// Joins the paths with "/", so fileName may include subfolders relative to
		// persistentDataPath.
		string fullFilePath = Application.persistentDataPath + "/" + fileName;
		File.WriteAllText(fullFilePath, saveString);
	}
	
	static string LoadString(string fileName)
	{
		string fullFilePath = Application.persistentDataPath + "/" + fileName;
		return File.ReadAllText(fullFilePath);
	}

}

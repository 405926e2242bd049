/*
 * Wraps stored key-value access: every key is MD5-hashed before it reaches BiUtil, and string
 * values are also TripleDES-encrypted and Base64-encoded, while ints and floats are stored as
 * plain values. One lazily created instance holds the cipher key, which the constructor derives by
 * hashing a fixed string. The typed Set and Get wrappers forward to SetValue and GetValue with
 * that key, so a value has to be read back with the type it was written with.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class PlayPrefabsLoder
{
	public static PlayPrefabsLoder instance;

		private string userName = "Alex Sample";

		private byte[] secret = null;

		public PlayPrefabsLoder ()
		{
				MD5 md5 = new MD5CryptoServiceProvider ();
				// The MD5 digest is 16 bytes, a key length TripleDES accepts.
				secret = md5.ComputeHash (UTF8Encoding.UTF8.GetBytes (userName));
		}

		/// <summary>
		/// The instance is created on the first call; every later call returns that same object.
		/// </summary>
		public static PlayPrefabsLoder GetInstance ()
		{
				if (instance == null) {
						instance = new PlayPrefabsLoder ();
				}
				return instance;
		}

		void Start ()
		{
		}

		void Update ()
		{
		}
	
	public void SetString(string _key, string value)
	{
		SetValue(_key, value, secret, SetType.String);
	}
	
	public string GetString(string _key)
	{
		return (string) GetValue(_key, secret, SetType.String);
	}
	
	/// <summary>
	/// The value arrives as text and is parsed here; int.Parse throws FormatException on
	/// non-numeric input.
	/// </summary>
	public void SetInt(string _key, string value)
	{
		SetValue(_key, int.Parse(value), secret, SetType.Int);
	}
	
	public int GetInt(string _key)
	{
		return (int) GetValue(_key, secret, SetType.Int);
	}
	
	public void SetFloat(string _key, string value)
	{
		SetValue(_key, float.Parse(value), secret, SetType.Float);
	}
	
	public float GetFloat(string _key)
	{
		return (float) GetValue(_key, secret, SetType.Float);
	}
	
		public enum SetType
		{
				String,
				Int,
				Float
		}

		public void SetValue (string _key, object _value, byte[] _secret, SetType settype)
		{
				MD5 md5 = System.Security.Cryptography.MD5.Create ();

				byte[] byteKey = md5.ComputeHash (UTF8Encoding.UTF8.GetBytes (_key));

				// The stored key is the raw hash bytes read back as UTF-8 text, so a given input
				// key always maps to the same stored key.
				string encKey = UTF8Encoding.UTF8.GetString (byteKey);

				if (settype == SetType.String) {
						byte[] encode = UTF8Encoding.UTF8.GetBytes ((string)_value);

						TripleDES des = new TripleDESCryptoServiceProvider ();

						des.Key = _secret;
						// In ECB mode equal plaintexts give equal ciphertexts under the same key.
						des.Mode = CipherMode.ECB;

						ICryptoTransform encryptor = des.CreateEncryptor ();
						byte[] bytes = encryptor.TransformFinalBlock (encode, 0, encode.Length);

						string encValue = Convert.ToBase64String (bytes);

						BiUtil.SetString (encKey, encValue);
				} else if (settype == SetType.Int) {
						BiUtil.SetInt (encKey, (int)_value);
				} else if (settype == SetType.Float) {
						BiUtil.SetFloat (encKey, (float)_value);
				}
		}


		public object GetValue (string _key, byte[] _secret, SetType settype)
		{
				MD5 md5 = System.Security.Cryptography.MD5.Create ();

				byte[] byteKey = md5.ComputeHash (UTF8Encoding.UTF8.GetBytes (_key));

				string encKey = UTF8Encoding.UTF8.GetString (byteKey);

				if (settype == SetType.String) {
						string encValue = BiUtil.GetString (encKey);

						// GetValue reverses SetValue's steps: Base64 decode, then decrypt with the
						// same key and mode.
						byte[] decode = System.Convert.FromBase64String (encValue);

						TripleDES des = new TripleDESCryptoServiceProvider ();

						des.Key = _secret;
						des.Mode = CipherMode.ECB;

						ICryptoTransform decryptor = des.CreateDecryptor ();

						byte[] bytes = decryptor.TransformFinalBlock (decode, 0, decode.Length);

						string valueString = UTF8Encoding.UTF8.GetString (bytes);

						return valueString;
				} else if (settype == SetType.Int) {
						int value = BiUtil.GetInt (encKey);

						return value;
				} else if (settype == SetType.Float) {
						float value = BiUtil.GetFloat (encKey);

						return value;
				}
				return null;
		}
	
	
	
}

// Plain stand-in for the CryptoPlayerPrefs plug-in, written from the project's callers: the
// values live in PlayerPrefs under keys of their own ("crypto_" + key), with no cipher, so
// PlayerPrefs.DeleteAll clears them too.
using UnityEngine;

public static class CryptoPlayerPrefs
{
	const string prefix = "crypto_";

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(prefix + key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(prefix + key, value);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(prefix + key, defaultValue);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(prefix + key, value);
	}
}

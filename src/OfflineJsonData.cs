/*
 * Stores and reads JSON strings in Unity PlayerPrefs under a key made from a unique key, a
 * secondary key and a username. Instance methods fill in the stored unique key plus the secondary
 * key and username set through write-only properties. They then forward to the static versions,
 * which build the key and access PlayerPrefs.
 */
using System;
using UnityEngine;
	
public class OfflineJsonData
{
	private string _uniqueKey;
	private string _secondaryKey;
	private string _username;

	public OfflineJsonData(string uniqueKey)
	{
		_uniqueKey = uniqueKey;
	}

	public string Username
	{
		set { _username = value; }
	}

	public string SecondaryKey
	{
		set { _secondaryKey = value; }
	}

	public static string GetPlayerPrefsKey(string uniqueKey, string secondaryKey, string username)
	{
		// Example: keys "a" and "b" with username " Bob " give "a_b_bob", so usernames are trimmed
		// and case-insensitive; a null username throws on Trim.
		username = username.Trim();
		username = username.ToLower();
			
		return uniqueKey + "_" + secondaryKey + "_" + username;
	}

	public bool DoesDataExistInCache(string username)
	{
		return DoesDataExistInCache(_uniqueKey, _secondaryKey, username);
	}

	/// <summary>
	/// The parameters here are username then secondaryKey, the reverse of the static overload's
	/// order.
	/// </summary>
	public bool DoesDataExistInCache(string username, string secondaryKey)
	{
		return DoesDataExistInCache(_uniqueKey, secondaryKey, username);
	}
		
	public static bool DoesDataExistInCache(string uniqueKey, string secondaryKey, string username)
	{
		return PlayerPrefs.HasKey(GetPlayerPrefsKey(uniqueKey, secondaryKey, username));
	}

	public string GetJsonData()
	{
		return GetJsonData(_username);
	}
    
	public string GetJsonData(string username)
	{
		return GetJsonData(_uniqueKey, _secondaryKey, username);
	}

	public static string GetJsonData(string uniqueKey, string secondaryKey, string username)
	{
		string jsonData = PlayerPrefs.GetString(GetPlayerPrefsKey(uniqueKey, secondaryKey, username), string.Empty);

		// A missing key, an empty stored string or a stored "[]" all come back as string.Empty.
		if(JsonHelper.IsEmptyJsonOrString(jsonData))
		{
			return string.Empty;
		}

		return jsonData;
	}

	public void SaveJsonData(string jsonData)
	{
		SaveJsonData(_username, jsonData);
	}

	public void SaveJsonData(string username, string jsonData)
	{
		SaveJsonData(_uniqueKey, _secondaryKey, username, jsonData);
	}

	public static void SaveJsonData(string uniqueKey, string secondaryKey, string username, string jsonData)
	{
		PlayerPrefs.SetString(GetPlayerPrefsKey(uniqueKey, secondaryKey, username), jsonData);
	}
}

using System;
using System.Text;
using JsonFx.Json;
using UnityEngine;

namespace JalneRen
{
	// Saves JSON under a PlayerPrefs key as "<check>:<Base64 text>"; Load gives null when the key
	// is missing or what is stored no longer matches its check.
	public class SavedData
	{
		public string decryptedData;

		private SavedData(string data)
		{
			decryptedData = data;
		}

		// A string is taken as JSON already; anything else is written as JSON first.
		public static void Save(object data, string key)
		{
			string json = data as string;
			if (json == null)
			{
				StringBuilder builder = new StringBuilder();
				new JsonWriter(builder, new JsonWriterSettings()).Write(data);
				json = builder.ToString();
			}
			PlayerPrefs.SetString(key, ObfuscateHelpers.CreateCheck(json) + ":" + ObfuscateHelpers.Encode(json));
			PlayerPrefs.Save();
		}

		public static SavedData Load(string key)
		{
			if (!PlayerPrefs.HasKey(key))
			{
				return null;
			}
			string stored = PlayerPrefs.GetString(key);
			int split = stored.IndexOf(':');
			if (split < 0)
			{
				Debug.LogWarning("SavedData: unreadable data under " + key);
				return null;
			}
			try
			{
				string json = ObfuscateHelpers.Decode(stored.Substring(split + 1));
				if (ObfuscateHelpers.CreateCheck(json) != stored.Substring(0, split))
				{
					Debug.LogWarning("SavedData: check failed for " + key);
					return null;
				}
				return new SavedData(json);
			}
			catch (FormatException)
			{
				Debug.LogWarning("SavedData: unreadable data under " + key);
				return null;
			}
		}
	}
}

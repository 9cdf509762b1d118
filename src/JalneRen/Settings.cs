/*
 * Player preferences held in a lazily created singleton whose public fields are stored as JSON
 * under the key Settings through SavedData. Load replaces the shared instance with the stored copy
 * and falls back to defaults when data is missing or unreadable, so references taken before Load
 * are stale.
 */
using System;
using JsonFx.Json;

namespace JalneRen
{
public class Settings
{
	private static Settings _instance;

	private const string _key = "Settings";
	
	public bool remindersOn = false;
	public bool soundFxOn = true;
	public bool musicOn = true;
	public bool vibrationOn = true; //gameplay vibration
	public QualityLevel qualityLevel = QualityLevel.High;
	public string language = string.Empty;
	public string activeTheme = string.Empty;
	public bool randomizeTheme = true;
	public string activeCannon = string.Empty;
	public bool randomizeCannon = true;
	public bool isVibrationAvailable = true;	//platform vibration available
	
	public Settings () {}
	
	public static Settings instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Settings();
			}

			return _instance;
		}
	}
	
	public void Load()
	{
		SavedData savedData = SavedData.Load(_key);
		if (savedData != null)
		{
			try
			{
				// Deserialization errors are logged and replaced by defaults rather than rethrown.
				_instance = JsonReader.Deserialize<Settings>(savedData.decryptedData);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log(string.Empty + e);
				_instance = new Settings();
			}
		}
		else
		{
			_instance = new Settings();
		}
	}
	
	public void Save()
	{
		SavedData.Save(this, _key);
	}
	
	/// <summary>
	/// Replaces the shared instance with defaults; callers should read Settings.instance again
	/// afterwards.
	/// </summary>
	public void Reset()
	{
		_instance = new Settings();
		Save();
	}
}
}

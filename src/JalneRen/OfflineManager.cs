/*
 * Persists the time of the last offline payout as JSON under the "Offline" key and reports how
 * long ago it was, using `UnbiasedTime`. `Load` and `Save` act on the static `_instance` rather
 * than on the receiver, so `Load` replaces the singleton, and references to an older object go
 * stale. `payoutNeeded` is set by `Load` and cleared by `PayoutDone`.
 */
using JsonFx.Json;
using System;
using System.Text;
using UnityEngine;

namespace JalneRen
{
  public class OfflineManager
  {
    private static OfflineManager _instance;

    private const string _key = "Offline";

    /// <summary>
    /// A freshly created manager reports roughly zero elapsed time, so a missing or unreadable save
    /// yields no immediate payout time.
    /// </summary>
    public DateTime lastPayoutTime = DateTime.Now;
    public bool payoutNeeded = false;

    public OfflineManager() { }

    public static OfflineManager instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new OfflineManager();
        }

        return _instance;
      }
    }

    public void Load()
    {
      SavedData data = SavedData.Load(_key);

      if (data != null)
      {
        try
        {
          JsonReaderSettings jsonReaderSettings = new JsonReaderSettings();
          jsonReaderSettings.AddTypeConverter(new DateTimeConverter());
          JsonReader jsonReader = new JsonReader(data.decryptedData, jsonReaderSettings);
          // The `DateTimeConverter` is needed on both read and write so the time round-trips in
          // the same form.
          _instance = jsonReader.Deserialize<OfflineManager>();
        }
        catch (Exception ex)
        {
          Debug.Log(string.Empty + ex);
          _instance = new OfflineManager();
        }
      }
      else
      {
        _instance = new OfflineManager();
      }

      // Every load, including one that falls back to a fresh manager, flags a payout check.
      _instance.payoutNeeded = true;
    }

    public void Save()
    {
      StringBuilder stringBuilder = new StringBuilder();
      JsonWriterSettings jsonWriterSettings = new JsonWriterSettings();
      jsonWriterSettings.AddTypeConverter(new DateTimeConverter());
      JsonWriter jsonWriter = new JsonWriter(stringBuilder, jsonWriterSettings);
      jsonWriter.Write(_instance);
      SavedData.Save(stringBuilder.ToString(), _key);
    }

    /// <summary>
    /// Replaces the state with defaults and immediately overwrites the save.
    /// </summary>
    public void Reset()
    {
      _instance = new OfflineManager();
      Save();
    }

    public double GetSecondsSinceLastPayout()
    {
      DateTime now = UnbiasedTime.Instance.Now();
      return (now - instance.lastPayoutTime).TotalSeconds;
    }

    public double GetMinutesSinceLastPayout()
    {
      DateTime now = UnbiasedTime.Instance.Now();
      return (now - instance.lastPayoutTime).TotalMinutes;
    }

    /// <summary>
    /// Stamps the payout time on the singleton and persists it, so the next elapsed-time query
    /// counts from now.
    /// </summary>
    public void PayoutDone()
    {
      instance.lastPayoutTime = UnbiasedTime.Instance.Now();
      payoutNeeded = false;
      Save();
    }
  }
}

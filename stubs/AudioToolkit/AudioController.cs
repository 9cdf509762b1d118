// Stand-in for the audio toolkit's controller: audio items kept by name, nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private static readonly Dictionary<string, AudioItem> _items = new Dictionary<string, AudioItem>();

    public AudioItem[] audioItems = new AudioItem[0];

    private void Awake()
    {
        foreach (AudioItem item in audioItems)
        {
            _items[item.Name] = item;
        }
    }

    public static AudioItem GetAudioItem(string name)
    {
        AudioItem item;
        return _items.TryGetValue(name, out item) ? item : null;
    }
}

public class AudioItem
{
    public string Name;
    public AudioSubItem[] subItems = new AudioSubItem[0];
}

public class AudioSubItem
{
    public AudioClip Clip;
}

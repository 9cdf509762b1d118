// Stand-in for the audio toolkit's controller: the scene holds no controller, so no audio item is found; nothing is heard.
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static AudioItem GetAudioItem(string name)
    {
        return null;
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

/*
 * A lazily created singleton component that loads .ogg or .wav files from a folder on disk and
 * swaps them in as clips inside AudioController items. Init adds an AudioSource and an
 * AudioListener to the player's GameObject and switches the folder to Assets/ in the editor.
 * ReloadSounds lists that folder and starts one loadFile coroutine per accepted file. Each
 * coroutine loads its file through WWW, turns the file name into an item name plus a sub-item
 * index, and assigns the clip there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

namespace JalneRen
{

	public class SoundPlayer : MonoBehaviour
	{
		private static SoundPlayer _instance;
		protected string absolutePath = "./";
		private FileInfo[] files;
		
		private string[] fileTypes = { "ogg", "wav"};

		public SoundPlayer()
		{
		}

		public GameObject soundPlayerGameObject
		{
			get { return _soundPlayerGameObject; }
			set { _soundPlayerGameObject = value; }
		}
		public GameObject _soundPlayerGameObject;
		private AudioSource _soundSource;

		/// <summary>
		/// First access creates a GameObject named SoundPlayer, adds this component to it and
		/// records the object so Init can attach audio components to it.
		/// </summary>
		public static SoundPlayer instance {
			get {
				if (_instance == null) {
					GameObject soundPlayerGameObject = new GameObject("SoundPlayer");
					_instance = soundPlayerGameObject.AddComponent<SoundPlayer>();
					_instance.soundPlayerGameObject = soundPlayerGameObject;
				}

				return _instance;
			}
		}

		public void Init()
		{
			_soundSource = _soundPlayerGameObject.AddComponent<AudioSource>();
			_soundPlayerGameObject.AddComponent<AudioListener>();

			if (Application.isEditor)
				absolutePath = "Assets/";
		}

		private void ReloadSounds()
		{	
			DirectoryInfo dir = new DirectoryInfo(absolutePath);
			files = dir.GetFiles ();
			
			foreach (FileInfo file in files)	
			{
					if (ValidFileType(file.FullName))
					{
						Debug.Log("Start loading "+file.FullName);
				 		StartCoroutine(loadFile(file.FullName));
					}
			}
		}

		/// <summary>
		/// These are substring tests, not extension checks: any path containing .meta is rejected,
		/// and otherwise a path containing ogg or wav anywhere is accepted.
		/// </summary>
		private bool ValidFileType(string filename)
		{
			foreach(string fileType in fileTypes)
			if ((filename.IndexOf(".meta")) > -1 )
				return false;
			else
			if (( filename.IndexOf(fileType)) > -1 ) 
				return true;
			return false;
		}

		private bool IsInt(string str)
		{
			int i;
			return int.TryParse( str, out i );
		}

		private IEnumerator loadFile(String path)
		{
			
			WWW www = new WWW("file://" + path);
			AudioClip myAudioClip = www.GetAudioClip();
			// Yields the WWW request until the streamed clip reports that it can play, then
			// fetches the clip again as a non-3D clip.
			while (!myAudioClip.isReadyToPlay)
				yield return www;

			AudioClip clip = www.GetAudioClip(false);

			
			// Traced for C:\snd\sfx_hit_2.wav: the backslash split leaves sfx_hit_2.wav, the
			// segment before the last dot is sfx_hit_2, the slash split leaves it unchanged, and
			// the underscore split gives sfx, hit, 2.
			string[] parts = path.Split('\\');
			clip.name = parts[parts.Length-1];
			parts = clip.name.Split ('.');
			clip.name = parts[parts.Length-2];
			parts = clip.name.Split ('/');
			clip.name = parts[parts.Length-1];
			parts = clip.name.Split ('_');

			int number = 0;
			string name;


			// With three or more parts, a numeric last part becomes the index and the two parts
			// before it form the name, so sfx_hit_2 gives item sfx_hit at index 2; a non-numeric
			// last part is dropped and the index stays 0.
			if (parts.Length > 2)
			{
				if(IsInt (parts[parts.Length-1]))
				{
					number = Convert.ToInt32 (parts[parts.Length-1]);
				}
				//now sound effects

				name =  parts[parts.Length-3] + "_" + parts[parts.Length-2];

				Debug.Log ("Replacing audio item: " + name + "_" + number);
				

			}
			else
			if (parts.Length > 1)
			{


				// With two parts, music_3 gives name music at index 3, while jump_big keeps both
				// parts as the name at index 0.
				if(IsInt (parts[parts.Length-1]))
				{
					number = Convert.ToInt32 (parts[parts.Length-1]);
					name =  parts[parts.Length-2];
		
					Debug.Log ("Replacing audio item: " + name + "_" + number);
				}
				else
				{
					name =  parts[parts.Length-2] + "_" + parts[parts.Length-1];

					
					Debug.Log ("Replacing audio item: " + name);
				}


			}
			else
			{
				number = 0;
				name =  parts[parts.Length-1];
				
				
				Debug.Log ("Replacing audio item: " + name);
				
			}

			// A direct match takes the clip at the parsed index if that sub-item exists. Otherwise
			// the name with _number appended is tried and its first sub-item replaced, so music_3
			// lands in an item called music_3 when no item called music exists.
			AudioItem audioItem = AudioController.GetAudioItem(name);

			if (audioItem!=null)
			{
				if (number < audioItem.subItems.Length)
				{
					audioItem.subItems[number].Clip=clip;
					Debug.Log ("Replacement succesful!");
				}
				else
				{
					Debug.Log ("Can't find sub item: " + number);
				}
				yield break;
			}
			
			audioItem = AudioController.GetAudioItem(name + "_" + number);
			
			if (audioItem!=null)
			{
				
				audioItem.subItems[0].Clip=clip;
				Debug.Log ("Replacement succesful!");
			}
			else
			{
				Debug.Log ("Can't find audio item: " + name);
			}

		}

		public void SetVolume(string categoryId, float volume)
		{
		}

		public void Pause()
		{
		}

		public void Resume()
		{
		}

		public void PlayMusic(string soundId, float delay = 0)
		{
		
		}

		public void PauseMusic()
		{
		}

		public void ResumeMusic()
		{
		}

		public void StopMusic()
		{
			
		}

		public void PlaySound(string soundId)
		{
		
		}

		public void StopSound(string soundId)
		{
			
		}

		public void PlaySound(string soundId, float pitch, float volume = 1)
		{
			
		}

		public void PlaySoundDelayed(string soundId, float delay)
		{
		
		}

		public void PlaySoundDelayed(string soundId, float delay, float pitch)	{
			
		}

		public void SetSoundVolume(float volume)
		{
		
		}

		public void SetMusicVolume(float volume)
		{
			
		}
		

	}

}

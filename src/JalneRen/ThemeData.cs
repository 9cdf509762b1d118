/*
 * Keeps the catalogue of game themes in two static collections reached through a lazily created
 * singleton: a list, which fixes their order, and a dictionary keyed by theme id. Load first
 * restores the saved ThemeInfo array. Init then rebuilds the list from the Themes JSON resource,
 * reusing any ThemeInfo already in the dictionary, so saved progress such as unlocked, used and
 * selected survives while the definition fields are refreshed. The remaining methods read or
 * change that progress and write it back through Save, which serializes the list under the same
 * key that Load reads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using Random = UnityEngine.Random;
using JsonFx.Json;

namespace JalneRen {
	public class ThemeData {
		
		// Constants
		const string _keyThemeData = "Themes";
		
		// Singleton
		private static ThemeData _instance;
		/// <summary>
		/// Created on first access. Reset, Init callers and several queries reach the static state
		/// through _instance, so they assume this getter has already run.
		/// </summary>
		public static ThemeData instance {
			get {
				if (_instance == null) {
					_instance = new ThemeData();
				}
				return _instance;
			}
		}
		// Variables
		static List<ThemeInfo> _themes = new List<ThemeInfo>();
		/// <summary>
		/// Can hold more than _themes: Init clears only the list, so ids restored by Load but
		/// closed in the JSON stay here while _themes holds just the entries kept by the last Init,
		/// in JSON order.
		/// </summary>
		static Dictionary<string, ThemeInfo> _themesById = new Dictionary<string, ThemeInfo>();
		
		// Public methods
		///////////////////////////////////////////////////////
		/// <summary>
		/// Load the saved data and initialize data for all themes
		/// </summary>
		public void Load() {
			// When nothing is saved the state is reset, and Reset also builds the themes from the
			// JSON.
			SavedData savedData = SavedData.Load(_keyThemeData);
			if (savedData != null) {
				try {
					ThemeInfo[] themeInfos = JsonReader.Deserialize<ThemeInfo[]>(savedData.decryptedData);
					foreach (ThemeInfo themeInfo in themeInfos) {
						_themes.Add(themeInfo);
						// Dictionary.Add throws on a duplicate id. That exception, like a
						// deserialize error, lands in the catch and resets everything, discarding
						// the saved progress.
						_themesById.Add(themeInfo.themeId, themeInfo);
					}
				} catch(Exception ex) {
					Debug.Log(string.Empty + ex);
					Reset();
				}
			}
			else {
				Reset();
			}
			// Runs after either path. Init clears _themes first, so running it again after Reset
			// has done so does not duplicate entries, and restored ThemeInfo objects are picked up
			// by id.
			Init();
		}
		///////////////////////////////////////////////////////
		public void Save() {
			// Writes the whole list, definition fields and progress alike; themes present only in
			// _themesById are not written.
			SavedData.Save(_themes, _keyThemeData);
		}
		///////////////////////////////////////////////////////
		public void Reset() {
			_themes.Clear();
			_themesById.Clear();
			// Both collections are emptied before Init, so every theme is rebuilt with progress
			// fields at their defaults, except the flags forced for Mountain.
			PlayerPrefs.DeleteKey(_keyThemeData);
			_instance.Init();
			// Saves at once so the fresh state replaces the deleted entry.
			Save();
		}
		///////////////////////////////////////////////////////
		private void AddThemeInfo(string themeId, string textId, String unlockStat, int unlockValue,
			string backgroundTopElement, string backgroundBottomElement, string backgroundTileElement, string backgroundStretchedElement, string cloudElement, 
			string ballElement, string ballHighlightElement, string ballExtraElement, 
			float ballTextOffsetY, float backgroundOffsetY, 
			string preview,
			string scenePrefab,
			List<float> cameraTransform,
			float cameraFieldOfView,
			bool fogOpen,
			List<float> fogColor,
			int fogMode,
			float fogStart,
			float fogEnd,
			float fogDensity,
			string skybox,
			List<float> ambientColor) {
			
			// Reuse old ThemeInfo if already exists
			ThemeInfo themeInfo = null;
			// A reused entry keeps its progress fields (unlocked, used, record, selected,
			// unlockAnimationDone), while every definition field below is overwritten from the
			// JSON.
			if (_themesById.ContainsKey(themeId)) {
				themeInfo = _themesById[themeId];
			}
			else {
				themeInfo = new ThemeInfo();
				_themesById.Add(themeId, themeInfo);
			}
			// Added to _themes whether new or reused. Init clears the list first and JSON keys are
			// unique, so each id appears once per Init.
			_themes.Add(themeInfo);
			themeInfo.themeId = themeId;
			themeInfo.textId = textId;
			themeInfo.unlockStat = unlockStat;
			themeInfo.unlockValue = unlockValue;
			themeInfo.backgroundTopElement = backgroundTopElement;
			themeInfo.backgroundBottomElement = backgroundBottomElement;
			themeInfo.backgroundTileElement = backgroundTileElement;
			themeInfo.backgroundStretchedElement = backgroundStretchedElement;
			themeInfo.cloudElement = cloudElement;
			themeInfo.ballElement = ballElement;
			themeInfo.ballHighlightElement = ballHighlightElement;
			themeInfo.ballExtraElement = ballExtraElement;
			themeInfo.ballTextOffsetY = ballTextOffsetY;
			themeInfo.backgroundOffsetY = backgroundOffsetY;
			themeInfo.preview = preview;
			
			themeInfo.scenePrefab = scenePrefab;
			themeInfo.cameraTransform = cameraTransform;
			themeInfo.cameraFieldOfView = cameraFieldOfView;
			themeInfo.fogOpen = fogOpen;
			themeInfo.fogColor = fogColor;
			themeInfo.fogMode = fogMode;
			themeInfo.fogStart = fogStart;
			themeInfo.fogEnd = fogEnd;
			themeInfo.fogDensity = fogDensity;
			themeInfo.skybox = skybox;
			themeInfo.ambientColor = ambientColor;

			// Mountain is the fallback id used by GetActiveThemeId and ThemeManager, so its flags
			// are forced on at every Init, even over saved values.
			if (themeInfo.themeId.Equals("Mountain")) {
				themeInfo.unlocked = true;
				themeInfo.selected = true;
				themeInfo.unlockAnimationDone = true;
			}
		}
		///////////////////////////////////////////////////////
		public void Init() {
			// Only the list is cleared; the dictionary keeps its objects so AddThemeInfo can reuse
			// them.
			_themes.Clear();
			// The asset must exist, since a null result makes txt.text throw. Parse errors and
			// missing keys are not caught here.
			TextAsset txt = (TextAsset) Resources.Load("Data/Themes", typeof(TextAsset));
			var dict = MiniJsonExtensions.dictionaryFromJson(txt.text);

			var themesDict = (Dictionary<string, object>) dict[_keyThemeData];

			foreach (KeyValuePair<string, object> pair in themesDict)
			{
				string themeId = pair.Key;
				IDictionary itemDict = (IDictionary) pair.Value;

				string open = (string) itemDict["open"];

				// Only the exact string false closes a theme. Closed themes stay out of _themes,
				// and so out of counts, random picks and saves.
				if (open.Equals("false")) {
					continue;
				}

				string textId = (string) itemDict["text"];
				String unlockStat = (string) itemDict["stat"];
				// Numbers are stored as strings in the JSON, hence Parse rather than a cast.
				// Decimals are written with a point, whatever the device's culture.
				int unlockValue = int.Parse((string) itemDict["value"]);
				
			 	string backgroundTopElement = (string) itemDict["backgroundTopElement"];
				string backgroundBottomElement = (string) itemDict["backgroundBottomElement"];
				string backgroundTileElement = (string) itemDict["backgroundTileElement"];
				string backgroundStretchedElement = (string) itemDict["backgroundStretchedElement"];
				string cloudElement = (string) itemDict["cloudElement"];
				string ballElement = (string) itemDict["ballElement"];
				string ballHighlightElement = (string) itemDict["ballHighlightElement"];
				string ballExtraElement = (string) itemDict["ballExtraElement"];
				float ballTextOffsetY = float.Parse((string) itemDict["ballTextOffsetY"], CultureInfo.InvariantCulture);
				float backgroundOffsetY = float.Parse((string) itemDict["backgroundOffsetY"], CultureInfo.InvariantCulture);
				string preview = (string) itemDict["preview"];
				
				string scenePrefab = (string) itemDict["scenePrefab"];
				List<float> cameraTransform = Zensano.Function.String2ListFloat((string) itemDict["cameraTransform"]);
				float cameraFieldOfView = float.Parse((string) itemDict["cameraFieldOfView"], CultureInfo.InvariantCulture);
				// Only the exact string true turns fog on; anything else, including True, leaves
				// it off.
				bool fogOpen = ((string) itemDict["fog"]).Equals("true");
				List<float> fogColor = Zensano.Function.String2ListFloat((string) itemDict["fogColor"]);
				int fogMode = int.Parse((string) itemDict["fogMode"]);
				float fogStart = float.Parse((string) itemDict["fogStart"], CultureInfo.InvariantCulture);
				float fogEnd = float.Parse((string) itemDict["fogEnd"], CultureInfo.InvariantCulture);
				float fogDensity = float.Parse((string) itemDict["fogDensity"], CultureInfo.InvariantCulture);
				string skybox = (string) itemDict["skybox"];
				List<float> ambientColor = Zensano.Function.String2ListFloat((string) itemDict["ambientColor"]);

				AddThemeInfo(themeId, textId, unlockStat, unlockValue,
					backgroundTopElement, backgroundBottomElement, backgroundTileElement, backgroundStretchedElement, cloudElement, 
					ballElement, ballHighlightElement, ballExtraElement, 
					ballTextOffsetY, backgroundOffsetY, 
					preview, 
                    scenePrefab, 
                    cameraTransform, 
                    cameraFieldOfView, 
                    fogOpen, 
                    fogColor, 
                    fogMode, 
                    fogStart, 
                    fogEnd, 
                    fogDensity, 
                    skybox, 
                    ambientColor);
			}
			
			// Frees the text asset once every entry has been copied out.
			Resources.UnloadAsset(txt);
		}
		///////////////////////////////////////////////////////
		public ThemeInfo GetActiveThemeInfo() {
			// An unknown id falls back to the first theme in list order, which needs at least one
			// theme in _themes.
			string activeThemeId = _instance.GetActiveThemeId();
			if (_themesById.ContainsKey(activeThemeId)) {
				return _themesById[activeThemeId];
			}
			return _themes[0];
		}
		///////////////////////////////////////////////////////
		public ThemeInfo GetThemeInfo(int idx) {
			// Only the upper bound is checked; an index at or past the count returns null.
			if (idx < _themes.Count) {
				return _themes[idx];
			}
			return null;
		}
		///////////////////////////////////////////////////////
		public ThemeInfo GetThemeInfo(string themeId) {
			if (_themesById.ContainsKey(themeId)) {
				return _themesById[themeId];
			}
			return null;
		}
		///////////////////////////////////////////////////////
		public int GetThemeCount() {
			return _themes.Count;
		}
		///////////////////////////////////////////////////////
		public string GetActiveThemeId() {
			// A null, empty or Light setting is rewritten to Mountain in Settings; this change is
			// not saved here.
			if (Settings.instance.activeTheme == null || Settings.instance.activeTheme.Equals(String.Empty) || Settings.instance.activeTheme.Equals("Light")) {
				Settings.instance.activeTheme = "Mountain";
			}
			return Settings.instance.activeTheme;
		}
		///////////////////////////////////////////////////////
		public int CountThemesLeftToUnlock() {
			int amountLeft = 0;
			// Together with CountUnlockedThemes this adds up to GetThemeCount.
			foreach (ThemeInfo themeInfo in _themes) {
				if (!themeInfo.unlocked) {
					amountLeft++;
				}
			}
			return amountLeft;
		}
		///////////////////////////////////////////////////////
		public int CountUnlockedThemes() {
			int count = 0;
			foreach (ThemeInfo themeInfo in _themes) {
				if (themeInfo.unlocked) {
					count++;
				}
			}
			return count;
		}
		///////////////////////////////////////////////////////
		public ThemeInfo GetRandomUnlockedThemeInfo() {
			// first, return an unlocked theme whose unlock animation is done and which was never used
			ShuffleBag<string> shuffleBag = new ShuffleBag<string>();
			bool anyUnlocked = false;
			// List order decides. The first unlocked, fully animated and never used theme is
			// returned at once. Every unlocked theme met before it goes into the bag, including
			// unlocked themes still waiting for their unlock animation.
			foreach (ThemeInfo themeInfo in _themes) {
				if (themeInfo.unlocked && themeInfo.unlockAnimationDone && themeInfo.used == 0) {
					return themeInfo;
				}
				else if (themeInfo.unlocked) {
					shuffleBag.Add(themeInfo.themeId, 1);
					anyUnlocked = true;
				}
			}
			if (!anyUnlocked) {
				// if none is unlocked, add first theme
				shuffleBag.Add(_themes[0].themeId, 1);
			}
			// The drawn id is looked up again, so the result comes from _themesById.
			return GetThemeInfo(shuffleBag.Next());
		}
		///////////////////////////////////////////////////////
		public void UnlockAllThemes() {
			foreach (ThemeInfo themeInfo in _themes) {
				// Marking the animation done as well means FindFirstUnlockedButUnAnimatedTheme
				// finds nothing afterwards.
				themeInfo.unlocked = true;
				themeInfo.unlockAnimationDone = true;
			}
			Save();
		}
		///////////////////////////////////////////////////////
		public void IncCurrentThemeUse() {
			string activeThemeId = GetActiveThemeId();
			ThemeInfo themeInfo = GetThemeInfo(activeThemeId);
			// A locked active theme is not counted, but the data is saved either way.
			if (themeInfo != null && themeInfo.unlocked) {
				themeInfo.used++;
			}
			_instance.Save();
		}
		///////////////////////////////////////////////////////
		public void UpdateUsedThemes() {
			int usedThemes = 0;
			foreach (ThemeInfo themeInfo in _themes) {
				// Counts themes that are unlocked and used at least once; the total replaces the
				// value in Stats, which is then saved.
				if (themeInfo.unlocked && themeInfo.used > 0) {
					usedThemes++;
				}
			}
			Stats.instance.nrOfUsedThemes = usedThemes;
			Stats.instance.Save();
		}
		///////////////////////////////////////////////////////
		public void CheckForThemesToUnlock() {
			foreach (ThemeInfo themeInfo in _themes) {
				if (!themeInfo.unlocked) {
					// The stat named by unlockStat is read from Stats; with unlockValue 50 the
					// theme unlocks once the stat reaches 50. unlockAnimationDone stays false, so
					// FindFirstUnlockedButUnAnimatedTheme returns the theme afterwards.
					long curentValue = themeInfo.GetCurrentValue();
					if (curentValue >= themeInfo.unlockValue) {
						themeInfo.unlocked = true;
					}
				}
			}
			_instance.Save();
		}
		///////////////////////////////////////////////////////
		public bool HasUnselectedUnlockedThemes() {
			foreach (ThemeInfo themeInfo in _themes) {
				// True for a theme that is unlocked but was never selected and never used.
				// ThemeManager.SwitchToTheme is where selected gets set.
				if (themeInfo.unlocked && !themeInfo.selected && themeInfo.used <= 0) {
					return true;
				}
			}
			return false;
		}
		///////////////////////////////////////////////////////
		public ThemeInfo FindFirstUnlockedButUnAnimatedTheme() {
			// Returns the first pending theme in list order, so repeated calls give the same theme
			// until its unlockAnimationDone is set.
			foreach (ThemeInfo themeInfo in _themes) {
				if (themeInfo.unlocked && !themeInfo.unlockAnimationDone) {
					return themeInfo;
				}
			}
			return null;
		}
		///////////////////////////////////////////////////////
				
	}
}

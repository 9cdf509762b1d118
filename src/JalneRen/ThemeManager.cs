/*
 * Holds the active colour palette as public Color fields that other code reads directly, on one
 * component created on demand. Init reads Data/ThemeColors and builds a Theme per entry, filling
 * its fields by name from hex strings, then forces a switch to the saved theme. SwitchToTheme
 * copies Mountain's colours and then the chosen theme's over them, stores the choice in Settings,
 * marks the theme selected in ThemeData and raises ThemeSwitched. The platform colour helpers
 * derive hues from the platform number instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace JalneRen {
	public class ThemeManager : MonoBehaviour {

		private static ThemeManager _instance;
		
		[Header("GAME")]
		public Color backgroundColor;
		public Color backgroundBottomColor;
		
		[Header("GUI")]
		public Color menuColor;
		
		public Color dialogColor;
		public Color dialogTextColor;
		
		public Color bottomBarColor;
		
		public Color textColor;
		public Color effectsColor;
		public Color unlockEffectColor;
		
		public Color headerColor;
		
		public Color buttonColor;
		public Color buttonRetryColor;
		public Color buttonTextColor;
		public Color menuButtonBadgeColor;
		
		public Color tapToStartColor;
		public Color gameOverHightLightColor;
		
		public Color shadowColor;

		public Color ballTextColor;

		public Color bulletColor;
		public Color selectionColor;

		public Color progressBackColor;
		public Color progressFillColor;
		
		public Color newBadgeColor;
		
		public Color ballColor1;
		public Color ballColor2;
		public Color ballColor3;
		public Color ballColor4;
		public Color ballColor5;

		public delegate void ThemeManagerEventHandler();

		/// <summary>
		/// Keeps insertion order, which the dictionary does not promise.
		/// </summary>
		private static List<string> _themeIds = new List<string>();
		private static Dictionary<string, Theme> _themes = new Dictionary<string, Theme>();

		public int nrOfThemes { get { return _themes.Keys.Count; } }

		private ThemeManager() {
		}
		///////////////////////////////////////////////////////
		public static ThemeManager instance {
			// Unity runs Awake during AddComponent, so ThemeSwitched is already subscribed when
			// the new instance is returned.
			get {
				if (_instance == null) {
					GameObject go = new GameObject();
					go.name = "ThemeManager";
					_instance = go.AddComponent<ThemeManager>();
				}
				return _instance;
			}
		}
		///////////////////////////////////////////////////////
		public event ThemeManagerEventHandler ThemeSwitched;
		///////////////////////////////////////////////////////
		private void Awake() {
			// The empty handler keeps ThemeSwitched non-null, which OnValidate relies on when it
			// raises the event without a check.
			ThemeSwitched += OnSwitched;
		}
		///////////////////////////////////////////////////////
		private void OnSwitched() {
		}
		///////////////////////////////////////////////////////
		public void Init () {
			TextAsset txt = (TextAsset) Resources.Load("Data/ThemeColors", typeof(TextAsset));
			var dict = MiniJsonExtensions.dictionaryFromJson(txt.text);

			var themesDict = (Dictionary<string, object>) dict["Themes"];

			foreach (KeyValuePair<string, object> pair in themesDict)
			{
				string themeId = pair.Key;
				IDictionary itemDict = (IDictionary) pair.Value;

				Theme theme = new Theme();
				System.Type themeType = theme.GetType();
				bool invalidTheme = false;
				System.Reflection.FieldInfo[] fields = themeType.GetFields();
				// Every public field of Theme is read from the entry under its own name. A key
				// missing from the JSON becomes white, not the black default of GetColorFromDict.
				foreach (System.Reflection.FieldInfo colorField in fields) {
					string name = colorField.Name;
					System.Reflection.FieldInfo themeField = theme.GetType().GetField(name);
					if (themeField != null) {
						Color finalColor = GetColorFromDict(itemDict, name, "#ffffff");
						themeField.SetValue(theme, finalColor);
					} else {
						invalidTheme = true;
						Debug.Log("WARNING: Color field unknown: " + name);
					}
				}
				if (!invalidTheme) {
					_themeIds.Add(themeId);
					_themes.Add(themeId, theme);
				}
			}

			Resources.UnloadAsset(txt);
			// Forced, so the colours load even when the saved id already matches. GetActiveThemeId
			// may first rewrite an empty or Light setting to Mountain.
			_instance.SwitchToTheme(ThemeData.instance.GetActiveThemeId(), true);
		}
		///////////////////////////////////////////////////////
		private int GetIntFromDict(IDictionary itemDict, string key, int defaultValue=0) {
			string value = (string) itemDict[key];
			// A missing key reads as null and returns defaultValue, which is 0 unless given.
			if (value != null) {
				return int.Parse(value);
			} 
			return defaultValue;
		}
		///////////////////////////////////////////////////////
		private float GetFloatFromDict(IDictionary itemDict, string key, float defaultValue=4.0f) {
			string value = (string) itemDict[key];
			// A missing key returns defaultValue, which is 4 unless given.
			if (value != null) {
				return float.Parse(value);
			} 
			return defaultValue;
		}
		///////////////////////////////////////////////////////
		private Color GetColorFromDict(IDictionary itemDict, string key, string defaultValue="#000000") {
			string value = (string) itemDict[key];
			if (value != null) {
				return NMMath.HexToColor(value);
			} 
			return NMMath.HexToColor(defaultValue);
		}
		///////////////////////////////////////////////////////
		private List<Color> GetColorListFromDict(IDictionary itemDict, string key) {
			string value = (string) itemDict[key];
			List<Color> list = new List<Color>();
			if (value != null) {
				// Comma-separated hex colours, each trimmed, so "#ff0000, #00ff00" gives two
				// colours; a missing key gives an empty list.
				string[] colors = value.Split(',');
				foreach (string color in colors) {
					list.Add(NMMath.HexToColor(color.Trim()));
				}
			}
			return list;
		}
		///////////////////////////////////////////////////////
		private TrailTypes GetTrailTypeFromDics(IDictionary itemDict, string key, TrailTypes defaultValue) {
			string value = (string) itemDict[key];
			if (value != null) {
				// 0 means Smooth and any other integer Cycle.
				if (int.Parse(value) == 0) {
					return TrailTypes.Smooth;
				} else {
					return TrailTypes.Cycle;
				}
			} 
			return defaultValue;
		}
		///////////////////////////////////////////////////////
		public void RefreshTheme() {
			// Raises ThemeSwitched without changing any colours, so listeners can re-read the
			// current ones.
			if (ThemeSwitched != null) {
				ThemeSwitched();
			}
		}
		///////////////////////////////////////////////////////
		public void CopyThemeColors(Theme theme) {
			
			System.Type themeType = theme.GetType();
			System.Reflection.FieldInfo[] fields = themeType.GetFields();
			foreach (System.Reflection.FieldInfo colorField in fields) {
				// Each Theme field is copied into the ThemeManager field of the same name; the
				// types must match or SetValue throws.
				System.Reflection.FieldInfo field = GetType().GetField(colorField.Name);
				if (field != null) {
					field.SetValue(this, colorField.GetValue(theme));
				}
				else {
					Debug.Log("WARNING: Color field unknown: " + colorField.Name);	
				}
				
			}
		}
		///////////////////////////////////////////////////////
		public void SwitchToTheme(string themeId, bool force=false) {
			// The same id without force does nothing, and no event fires.
			if (themeId.Equals(Settings.instance.activeTheme) && !force) {
				return;
			}
			Settings.instance.activeTheme = themeId;
			// The id is saved before it is checked; an unknown id is replaced by Mountain below.
			Settings.instance.Save();

			// Mountain's colours go in first, so an unknown id leaves the Mountain palette in
			// place. For a known id the second copy overwrites the same fields.
			if (_themes.ContainsKey("Mountain")) {
				CopyThemeColors(_themes["Mountain"]);
			}

			// Returns before ThemeSwitched, so listeners are not told about this fallback.
			if (!_themes.ContainsKey(themeId)) {
				Settings.instance.activeTheme = "Mountain";
				Settings.instance.Save();
				return;
			}
			Theme theme = _themes[themeId];
			if (theme != null) {
				CopyThemeColors(theme);
			}

			// ThemeInfo exists only for themes kept by ThemeData.Init. The selected flag feeds
			// HasUnselectedUnlockedThemes.
			ThemeInfo themeInfo = ThemeData.instance.GetThemeInfo(themeId);
			if (themeInfo != null) {
				themeInfo.selected = true;
				ThemeData.instance.Save();
			}
			
			if (ThemeSwitched != null) {
				ThemeSwitched();
			}
		}
		///////////////////////////////////////////////////////
		private void OnValidate() {
			if (_instance != null) {
				ThemeSwitched();
			}
		}
		///////////////////////////////////////////////////////
		public Theme GetTheme(string themeId) {
			if (_themes.ContainsKey(themeId)) {
				return _themes[themeId];
			}
			return null;
		}
		///////////////////////////////////////////////////////
		public Color GetPlatformColor(int platformNr) {
			// Integer division gives one lap per ten platforms, so platform 25 is lap 2 with hue
			// 0.2. The hue climbs 0.1 per lap and RXMath.Mod wraps it into the range 0 to 1.
			int lap = platformNr/10;
			float hue = RXMath.Mod(lap*0.1f, 1); // get a different color for each lap
			float saturation = 0.83f;
			float lightness = 0.45f;
			return RXColor.ColorFromHSL(hue, saturation, lightness);
		}
        ///////////////////////////////////////////////////////
        public Color GetPlatformTopColor(int platformNr) {
			int lap = platformNr/10;
			float hue = RXMath.Mod(lap*0.1f, 1); // get a different color for each lap
			float saturation = 0.83f;
			// Same hue as GetPlatformColor for the same platform, but lightness 0.5 instead of
			// 0.45, so the top comes out slightly lighter.
			float lightness = 0.5f;
			return RXColor.ColorFromHSL(hue, saturation, lightness);
		}
        ///////////////////////////////////////////////////////
	}
}

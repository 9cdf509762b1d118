namespace JalneRen
{
	// The start-up loader: atlases and fonts, then the saved and bundled game data, then the saved language.
	public class Assets
	{
		private static Assets _instance;

		// The font of the ordinary labels and buttons.
		public static string font = "Font";

		private static readonly string[] _fonts = { "Font", "Font_Small", "Font_Big", "Font_Huge", "Font_Score" };

		public bool loaded;

		public static Assets instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Assets();
				}
				return _instance;
			}
		}

		public void Load()
		{
			if (loaded)
			{
				return;
			}
			Futile.atlasManager.LoadAtlas("Atlases/Game");
			foreach (string name in _fonts)
			{
				Futile.atlasManager.LoadFont(name, "Fonts/" + name, "Atlases/Fonts/" + name, 0f, 0f);
			}
			// Stats and the theme and cannon lists read Settings; ThemeManager.Init reads ThemeData.
			Settings.instance.Load();
			Stats.instance.Load();
			CannonData.instance.Load();
			ThemeData.instance.Load();
			ThemeManager.instance.Init();
			TextManager textManager = TextManager.GetInstance();
			string language = Settings.instance.language;
			if (!string.IsNullOrEmpty(language) && language != textManager.language)
			{
				textManager.LoadLanguage(language);
			}
			loaded = true;
		}
	}
}

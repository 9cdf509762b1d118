namespace JalneRen
{
	// The screen-filling backdrop at the bottom of the background stage, in the theme's background colour.
	public class Background : FContainer
	{
		private static Background _instance;

		private FSprite _fill;

		public static Background instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Background();
				}
				return _instance;
			}
		}

		public void Init(FStage stage)
		{
			if (_fill == null)
			{
				_fill = new FSprite("Blank");
				AddChild(_fill);
				ThemeManager.instance.ThemeSwitched += UpdateColors;
			}
			_fill.width = Futile.screen.width * 1.5f;
			_fill.height = Futile.screen.height * 1.5f;
			stage.AddChildAtIndex(this, 0);
			UpdateColors();
		}

		public void UpdateColors()
		{
			if (_fill != null)
			{
				_fill.color = ThemeManager.instance.backgroundColor;
			}
		}

		// Drops the theme's background art for plain colours from now on.
		public void SwitchToPlainBackground()
		{
			Core.usePlainBackground = true;
			BallBlastGame.instance.SwitchToPlainBackground();
			UpdateColors();
		}
	}
}

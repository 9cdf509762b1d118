namespace JalneRen
{
	public enum BallBlastMainStates { Loading, Game }

	public enum BallStates { Spawning, Appearing, Normal, Obsolete }

	public enum BossMessageStates { Closed, Opening, Open, Smashing, Shaking, Closing }

	public enum ButtonUpgradeModes { Bullet_Frequency, Bullet_Power, Coins, Offline, Triple_Coins, Buy_Cannon }

	// The main cannon is created without a type, so Main is the default.
	public enum CannonTypes { Main, Normal, Satellite }

	public enum DialogAnimations { SlideDown, SlideUp, SlideLeft, SlideRight, GrowShrink }

	public enum DialogModes { FixedSize, Scrolling, Fullscreen }

	public enum DialogShopTabs { Themes, Cannons }

	public enum FloaterStates { Appearing, Floating, Disappearing, Collecting, Done }

	public enum GameModes { Normal, Easy, Levels }

	public enum LaserStates { Disabled, Appearing, Normal, Disappearing }

	// A level in play is Unknown, and LevelProgress counts a level in play as Normal, so both are
	// one value.
	public enum LevelResult { Unknown, Normal = Unknown, Won, Lost }

	public enum MenuStates { Closed, Opening, Open, Closing }

	public enum PowerUpStates { Appearing, Opening, Waiting, Done }

	public enum PowerUpTypes { Coins, Shield, Freeze, Split, Coins2, Satellite, Ghost, Laser }

	public enum QualityLevel { Low, High }

	// Cannon.Reset sets every cannon, the main one too, to Following, and the game takes Alive as
	// the state of a cannon in play, so both are one value.
	public enum SatelliteStates { Alive, Following = Alive, Hit, Obsolete }

	public enum ScoreBoardStates { Hidden, Game, Game_Over }

	public enum SecondChanceResult { Unknown, Watch_Ad, Extra_Life, Declined }

	public enum SecondChanceStates { Closed, Opening, Open, Closing }

	public enum SpecialTypes { BossEight, BossMini, PowerUpContainerSpecial }

	public enum TrailTypes { Smooth, Cycle }
}

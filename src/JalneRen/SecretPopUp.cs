/*
 * Debug overlay drawn with Unity's immediate-mode GUI. Its buttons wipe saved progress, grant
 * coins, unlock skins and cannons, and toggle gameplay and display flags on Core. The constructor
 * uses reflection to list each public field of Theme and read the ThemeManager field of the same
 * name as a hex string; OnGUI shows these in a scrolling list of text fields. Closing destroys the
 * component, and its OnDestroy detaches the colour input helper.
 */
using System;
using System.Reflection;
using UnityEngine;
using JsonFx.Json;
using Voodoo.Sauce;
namespace JalneRen
{
public class SecretPopUp : MonoBehaviour
{
	public string[] colorNames;
	public string[] colors;
	public Rect windowRect = new Rect(1, 1, 1, 1);
	private Vector2 scrollPosition = Vector2.zero;
	
	private ColorInputHelper _helper;
	private static FDebugFrameRateGraph _fpsGraph;
	
	public SecretPopUp ()
	{
		// Names come from Theme's fields, but values are read from ThemeManager by the same name;
		// a name with no matching field leaves its colors entry null.
		Type themeType = (new Theme()).GetType();
		FieldInfo[] themeFields = themeType.GetFields();
		colorNames = new string[themeFields.Length];
		
		for (int i = 0 ; i < themeFields.Length ; ++i)
		{
			FieldInfo fi = themeFields[i];
			colorNames[i] = fi.Name;
		}
		
		_helper = new ColorInputHelper(this);
		
		colors = new string[colorNames.Length];
		
		for (int i = 0; i < colorNames.Length; i++)
		{
			FieldInfo fi = ThemeManager.instance.GetType().GetField(colorNames[i]);
			if (fi != null)
			{
				Color color = (Color) fi.GetValue(ThemeManager.instance);
				colors[i] = NMMath.ColorToHex(color, string.Empty);
			}
		}
	}
	
	void OnDestroy()
	{
		_helper.RemoveFromContainer();
	}
	
	/// <summary>
	/// Resets and saves each persisted store, restores the default theme and cannon, refreshes the
	/// menu and starts a new game, so no screen keeps stale values.
	/// </summary>
	private void ResetPressed()
	{
		Stats.instance.Reset();
		Stats.instance.Save();
		Settings.instance.Reset();
		Settings.instance.Save();
		OfflineManager.instance.Reset();
		ThemeData.instance.Reset();
		ThemeData.instance.Save();
		CannonData.instance.Reset();
		CannonData.instance.Save();
		
		ThemeManager.instance.SwitchToTheme("Mountain", true);
		Settings.instance.activeCannon = "Default";
		BallBlastGame.instance.SetCannonSkin();
		
		Menu.instance.Reset();
		Menu.instance.UpdateLabels();
		Menu.instance.UpdateProgress();
		
		MessageBar.instance.AddMessageToQueue("Reset", "All progress reset", "Message", 1f, 3f);
		
		BallBlastGame.instance.StartNewGame();
	}
	
	private void UnlockAllThemesPressed()
	{
		MessageBar.instance.AddMessageToQueue("Unlocked", "All skins unlocked", "Message", 1f, 3f);
		ThemeData.instance.UnlockAllThemes();
		Menu.instance.UpdateProgress();
	}
	
	private void UnlockAllCannonsPress()
	{
		MessageBar.instance.AddMessageToQueue("Unlocked", "All cannons unlocked", "Message", 1f, 3f);
		CannonData.instance.UnlockAllCannons();
		Menu.instance.UpdateProgress();
	}
	
	void OnGUI()
	{
		// Scales all GUI drawing by Futile.displayScale.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Futile.displayScale, Futile.displayScale, 1));	
		
		GUILayout.Space(30f);
		GUILayout.Label(string.Empty + Application.productName + " - " + "Version: 1.9" + " (" + 35 + ")", new GUILayoutOption[0]);

		GUILayout.BeginHorizontal();
		// Destroys only this component; OnDestroy then removes the helper.
		if (GUILayout.Button ("Close"))
			Destroy(this);
		if (GUILayout.Button ("Reset"))
		{
			ResetPressed();
		}
		GUILayout.EndHorizontal();
		
		
		GUILayout.Space(10f);
		
		GUILayout.BeginHorizontal();
		
		if (GUILayout.Button ("Add coins"))
		{
			// Each press doubles the grant: amounts run 2, 4, 8 and so on up to 4,194,304 (2^22),
			// where the cap holds them. The counter lives only as long as this component.
			coinAddCount++;
			coinAddCount = Math.Min(22, coinAddCount);
			int amount = (int) Math.Pow(2, coinAddCount);
			
			Stats.instance.coinsBalance += amount;
			Stats.instance.Save();
			Menu.instance.UpdateProgress();
			Menu.instance.UpdateLabels();
		}
		
		if (GUILayout.Button ("Record mode"))
		{
			Core.recordMode = true;
			MessageBar.instance.AddMessageToQueue("Record", "Record mode enabled", "Message", 1f, 3f);
		}
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		// Opens the cohort debug menu and closes this popup; the label asks for a restart
		// afterwards.
		if (GUILayout.Button ("Pick cohort (restart after!)"))
		{
			VoodooSauce.ShowCohortDebugMenu();
			Destroy(this);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button ("Unlock All Skins"))
		{
			UnlockAllThemesPressed();
		}
		if (GUILayout.Button ("Unlock All Cannons"))
		{
			UnlockAllCannonsPress();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button ("Plain background"))
		{	
			Background.instance.SwitchToPlainBackground();
			MessageBar.instance.AddMessageToQueue("Background", "Plain background enabled", "Message", 1f, 3f);
		}
		if (GUILayout.Button ("Disable ads"))
		{	
			// Records the choice on Core and hides the banner at once.
			Core.adsDisabledFromSecretPopup = true;
			VoodooSauce.HideBanner();
			MessageBar.instance.AddMessageToQueue("Ads", "Disabled", "Message", 0.6f, 1f);
		}
		// Each toggle below flips a Core flag and posts a message naming its new state.
		if (GUILayout.Button ("Numbers"))
		{
			if (true == Core.hideBallNumbers)
			{
				Core.hideBallNumbers = false;
				MessageBar.instance.AddMessageToQueue("Numbers", "Ball numbers are now: ON", "Message", 0.6f, 1f);
			}
			else
			{
				Core.hideBallNumbers = true;
				MessageBar.instance.AddMessageToQueue("Numbers", "Ball numbers are now: OFF", "Message", 0.6f, 1f);
			}
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button ("Coin color"))
		{
			if (true == Core.useSingleColorCoins)
			{
				Core.useSingleColorCoins = false;
				MessageBar.instance.AddMessageToQueue("Coin color", "Single color coins: OFF", "Message", 0.6f, 1f);
			}
			else
			{
				Core.useSingleColorCoins = true;
				MessageBar.instance.AddMessageToQueue("Coin color", "Single color coins: ON", "Message", 0.6f, 1f);
			}
		}
		if (GUILayout.Button ("Coins"))
		{
			if (true == Core.disableCoins)
			{
				Core.disableCoins = false;
				MessageBar.instance.AddMessageToQueue("Coins", "Coins are: ON", "Message", 0.6f, 1f);
			}
			else
			{
				Core.disableCoins = true;
				MessageBar.instance.AddMessageToQueue("Coins", "Coins are: OFF", "Message", 0.6f, 1f);
			}
		}
		if (GUILayout.Button ("Floaters"))
		{
			if (true == Core.hideFloaters)
			{
				Core.hideFloaters = false;
				MessageBar.instance.AddMessageToQueue("Floaters", "Floaters are now: ON", "Message", 0.6f, 1f);
			}
			else 
			{
				Core.hideFloaters = true;
				MessageBar.instance.AddMessageToQueue("Floaters", "Floaters are now: OFF", "Message", 0.6f, 1f);

			}
		}
		if (GUILayout.Button ("Spikes"))
		{
			if (Core.spikesEnabled)
			{
				Core.spikesEnabled = false;
				MessageBar.instance.AddMessageToQueue("Spikes", "Spikes are now: OFF", "Message", 0.6f, 1f);
			}
			else
			{
				Core.spikesEnabled = true;
				MessageBar.instance.AddMessageToQueue("Spikes", "Spikes are now: ON", "Message", 0.6f, 1f);
			}
			
			// Balls are reset so the spikes change applies to the current game.
			BallBlastGame.instance.ResetBalls();
		}
		GUILayout.EndHorizontal();
		
		
		// Colors
		GUILayout.Label("Colors");
		
		// The scroll view sits at fixed coordinates, with a content area 1500 tall that starts at
		// y 220.
		scrollPosition = GUI.BeginScrollView(new Rect(20f, 270f, 170f, 200f), scrollPosition, new Rect(0, 220, 150, 1500));
		
		for (int i = 0; i < colorNames.Length; i++)
		{
			GUILayout.Label(colorNames[i]);
			// Each field accepts at most 8 characters, the length of an RRGGBBAA hex string, and
			// edits are written back into the colors array.
			colors[i] = GUILayout.TextField(colors[i], 8, new GUILayoutOption[] { GUILayout.MaxWidth(120f) });
		}
		
		GUI.EndScrollView();
	}
	
	private int coinAddCount = 0;
}
}

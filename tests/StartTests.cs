/*
 * Drives the game through GameRun.Start, which returns the Commands used to read the screen, and
 * checks the active scene, game state, log and open menu after start-up. The first test then
 * starts again under a culture that writes decimals with a comma, and restores the previous
 * culture in a finally block. The second test saves an upgrade count and writes a remote-settings
 * file into the save directory before a start that keeps the save. It then deletes the file and
 * starts once more to check that the saved stats and prices change back.
 */
using System.Globalization;
using System.IO;
using Example;
using JalneRen;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLoadsTheMainSceneAndTheGameReachesTheIdleMenu()
        {
            Commands commands = GameRun.Start();
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.Equal(GameStates.Idle, BallBlastGame.instance.state);
            Assert.Contains("ballsNeededInCurrentLevel: 20", GameRun.Log.ToString());
            Assert.Equal(MenuStates.Open, Menu.instance.menuState);
            Assert.Contains("MainUI/Object/tutorialText: Swipe to shoot", GameRun.Screen(commands));

            // On a device that writes decimals with a comma, the bundled data still reads right.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so these checks fail if the bundled
            // data is parsed with the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                GameRun.Start();
                Assert.Equal(0.01f, ThemeData.instance.GetThemeInfo("Mountain").fogDensity);
                Assert.Equal(15.7f, CannonData.instance.GetCannonInfo("Default").wheelLenght);
            }
            finally
            {
                // Restoring in finally keeps the German culture from leaking into later tests,
                // even when an assert above throws.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void J37RemoteSettingsFileSetsTheSavedStatsAndThePrices()
        {
            GameRun.Reset();
            // Two upgrades are saved, so the price shown after start is the one for the third
            // upgrade.
            Stats.instance.bulletFrequencyUpgradesBought = 2;
            Stats.instance.Save();
            string remote = Path.Combine(GameRun.SaveDir, "remote-settings.json");
            File.WriteAllText(remote, "{\"baseCoinsPerHour\":350,\"startPrice\":9}");
            // keepSave keeps the stats saved above for this start instead of starting from a reset
            // save.
            Commands commands = GameRun.Start(keepSave: true);
            Assert.Contains("\"baseCoinsPerHour\":350", SavedData.Load("Stats").decryptedData);
            Assert.Contains("\"startPrice\":9", SavedData.Load("Stats").decryptedData);
            // 9 x 1.2 x 1.19 for the third upgrade.
            Assert.Contains("MainUI/Object/speedTabUI/tabBtValueText: 12", GameRun.Screen(commands));
            File.Delete(remote);
            // The same saved stats are started again without the file, so only the remote settings
            // differ between the two runs.
            commands = GameRun.Start(keepSave: true);
            Assert.Contains("\"baseCoinsPerHour\":175", SavedData.Load("Stats").decryptedData);
            Assert.Contains("MainUI/Object/speedTabUI/tabBtValueText: 7", GameRun.Screen(commands));
        }
    }
}

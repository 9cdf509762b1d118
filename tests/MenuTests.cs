/*
 * Drives the main menu, shop, dialogs and settings through the text command runner. Each test
 * checks the outcome in four places: the live stats and settings singletons, the decrypted saved
 * data, the rendered screen text, and the shared run log. Every test begins with Start, which can
 * keep the previous save and add coins, then lets the menu settle. Clicks go through Click, which
 * refuses hidden targets. Buy is a chain of such clicks on the upgrade tabs, and it depends on the
 * unlock order: fire rate first, then fire power, then coins, then offline.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Example;
using JalneRen;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Coins are added after the game has loaded, so they land on top of whatever balance the
        /// fresh or kept save held. The wait then gives the menu one round of updates before any
        /// assertion runs.
        /// </summary>
        private static Commands Start(bool keepSave = false, long coins = 0)
        {
            Commands c = GameRun.Start(keepSave);
            Stats.instance.coinsBalance += coins;
            c.Run("wait 1");
            return c;
        }

        private static string Saved(string key)
        {
            // Returns the decrypted text stored under the key. Assertions can then search it for
            // JSON fragments such as "\"soundFxOn\":false".
            return SavedData.Load(key).decryptedData;
        }

        private static T[] SavedList<T>(string key)
        {
            // Parses a saved JSON array into T[]. The Cannons and Themes keys are read this way so
            // single entries can be inspected.
            return JsonFx.Json.JsonReader.Deserialize<T[]>(Saved(key));
        }

        // Walks existing children only: Find on placeholder-backed objects makes missing ones.
        private static GameObject Node(string path)
        {
            // The first segment must name a root object that GameObject.Find can reach. Each later
            // segment takes the first direct child with that exact name, and First throws when
            // none matches, so a wrong path fails the test at once.
            string[] names = path.Split('/');
            Transform node = GameObject.Find(names[0]).transform;
            foreach (string name in names.Skip(1))
            {
                node = Children(node).First(t => t.name == name);
            }
            return node.gameObject;
        }

        private static Transform[] Children(Transform node)
        {
            // Takes a snapshot of the direct children by index; grandchildren are not included.
            return Enumerable.Range(0, node.childCount).Select(node.GetChild).ToArray();
        }

        private static bool Shown(string path)
        {
            // Uses activeSelf, the object's own flag, so this can be true while a parent is
            // hidden. Click uses activeInHierarchy for that reason.
            return Node(path).activeSelf;
        }

        private static void Click(Commands c, string path)
        {
            // Asserting visibility first makes a click on a locked or closed screen fail the test
            // instead of passing silently. The wait after the click lets the game react before the
            // caller checks anything.
            Assert.True(Node(path).activeInHierarchy, path + " is hidden");
            c.Run("click " + path);
            c.Run("wait 1");
        }

        /// <summary>
        /// Tabs are clicked in the given order, each followed by the wait inside Click. Order
        /// matters because a later tab stays locked until the earlier upgrade is bought.
        /// </summary>
        private static void Buy(Commands c, params string[] tabs)
        {
            foreach (string tab in tabs)
            {
                Click(c, "MainUI/Object/" + tab);
            }
        }

        [Fact]
        public void J18FireRateUpgradeTakesThePriceAndSaves()
        {
            // With 10 coins, the first fire-rate upgrade costs 1 (10 → 9) and the second costs 3
            // (9 → 6). One upgrade gives 4 shots per second. The saved JSON is checked
            // immediately, so the purchase itself writes Stats.
            Commands c = Start(coins: 10);
            Buy(c, "speedTabUI");
            Assert.Equal(1, Stats.instance.bulletFrequencyUpgradesBought);
            Assert.Equal(9, Stats.instance.coinsBalance);
            Assert.Equal(4f, Core.bulletsPerSecond);
            Assert.Contains("\"bulletFrequencyUpgradesBought\":1", Saved("Stats"));
            Assert.Contains("MainUI/Object/speedTabUI/tabValueText: 4 shots/s", GameRun.Screen(c));
            Assert.Contains("GameAnalytics.Progression Complete bulletFrequencyUpgrade 1", GameRun.Log.ToString());
            Buy(c, "speedTabUI");
            Assert.Equal(6, Stats.instance.coinsBalance);
        }

        [Fact]
        public void J19FirePowerIsLockedUntilTheFirstFireRateUpgrade()
        {
            Commands c = Start(coins: 10);
            // Clicked before any fire-rate upgrade, the fire tab buys nothing. The count stays 0
            // and no coin is spent, as the later 10 − 1 − 1 = 8 shows.
            Buy(c, "fireTabUI");
            Assert.Equal(0, Stats.instance.bulletPowerUpgradesBought);
            Buy(c, "speedTabUI", "fireTabUI");
            Assert.Equal(1, Stats.instance.bulletPowerUpgradesBought);
            Assert.Equal(8, Stats.instance.coinsBalance);
            // Fire power 1.1 is displayed on the tab as 110%.
            Assert.Equal(1.1f, Core.firePower, 3);
            Assert.Contains("\"bulletPowerUpgradesBought\":1", Saved("Stats"));
            Assert.Contains("MainUI/Object/fireTabUI/tabValueText: 110%", GameRun.Screen(c));
        }

        [Fact]
        public void J20CoinUpgrade()
        {
            Commands c = Start(coins: 10);
            // Locked until both fire rate and fire power are bought. After the three purchases the
            // balance is 10 − 1 − 1 − 1 = 7.
            Buy(c, "coinTabUI");
            Assert.Equal(0, Stats.instance.coinUpgradesBought);
            Buy(c, "speedTabUI", "fireTabUI", "coinTabUI");
            Assert.Equal(1, Stats.instance.coinUpgradesBought);
            Assert.Equal(7, Stats.instance.coinsBalance);
            Assert.Equal(1.1f, Core.coinSpeed, 3);
            Assert.Contains("\"coinUpgradesBought\":1", Saved("Stats"));
            Assert.Contains("MainUI/Object/coinTabUI/tabValueText: 110%", GameRun.Screen(c));
        }

        [Fact]
        public void J21OfflineUpgrade()
        {
            Commands c = Start(coins: 10);
            // The offline click here comes before the coin upgrade, so it buys nothing. The second
            // Buy unlocks and buys it, leaving 10 − 4 = 6.
            Buy(c, "speedTabUI", "fireTabUI", "offLineTabUI");
            Assert.Equal(0, Stats.instance.offlineUpgradesBought);
            Buy(c, "coinTabUI", "offLineTabUI");
            Assert.Equal(1, Stats.instance.offlineUpgradesBought);
            Assert.Equal(6, Stats.instance.coinsBalance);
            Assert.Equal(1.1f, Core.offlineSpeed, 3);
            Assert.Contains("\"offlineUpgradesBought\":1", Saved("Stats"));
            Assert.Contains("MainUI/Object/offLineTabUI/tabValueText: 110%", GameRun.Screen(c));
        }

        [Fact]
        public void UpgradeNeedsTheCoins()
        {
            // With no coins, the click leaves both the count and the balance untouched; the
            // balance does not go below zero.
            Commands c = Start(coins: 0);
            Buy(c, "speedTabUI");
            Assert.Equal(0, Stats.instance.bulletFrequencyUpgradesBought);
            Assert.Equal(0, Stats.instance.coinsBalance);
        }

        [Fact]
        public void J22FreeUpgradeOfferedAtStartIsPaidWithAVideo()
        {
            // The first run writes a fresh save. Raising playTimeWithNoFreeUpgrade and saving it
            // means the kept-save restart comes up with one free upgrade on offer.
            Start();
            Stats.instance.playTimeWithNoFreeUpgrade = 1000;
            Stats.instance.Save();
            Commands c = Start(keepSave: true);
            Assert.Equal(1, Stats.instance.currentFreeUpgradeAvailable);
            Assert.Contains("MainUI/Object/speedTabUI/tabBtValueText: Free", GameRun.Screen(c));
            // The free upgrade is paid for with a video, so the balance stays 0 while the count
            // rises. The log records the video call with its placement.
            Buy(c, "speedTabUI");
            Assert.Equal(1, Stats.instance.bulletFrequencyUpgradesBought);
            Assert.Equal(0, Stats.instance.coinsBalance);
            Assert.Equal(0, Stats.instance.currentFreeUpgradeAvailable);
            Assert.Contains("video_ads_log placement=23", GameRun.Log.ToString());
        }

        [Fact]
        public void J23IdleScreenMirrorsTheStats()
        {
            // The same 345 balance must show in both the coin counter and the coin bar.
            Commands c = Start(coins: 345);
            string screen = GameRun.Screen(c);
            Assert.Contains("MainUI/Object/coinText: 345", screen);
            Assert.Contains("MainUI/Object/coinBarText: 345", screen);
            Assert.Contains("MainUI/Object/tutorialText: Swipe to shoot", screen);
            Assert.Equal(MenuStates.Open, Menu.instance.menuState);
        }

        [Fact]
        public void J24CannonShopRandomUnlockThenSelect()
        {
            Commands c = Start(coins: 100);
            Click(c, "MainUI/Object/cannonButton");
            Assert.True(Menu.instance.dialogOpen);
            Assert.True(Shown("ShopUI/Object/cannonContent"));
            // A random unlock costs 50 (100 → 50). It both unlocks and selects a cannon other than
            // Default, and writes Settings and Cannons.
            c.Run("click ShopUI/Object/randomButton");
            Assert.Equal(50, Stats.instance.coinsBalance);
            string won = Settings.instance.activeCannon;
            Assert.NotEqual("Default", won);
            Assert.Contains("\"activeCannon\":\"" + won + "\"", Saved("Settings"));
            Assert.True(SavedList<CannonInfo>("Cannons").Single(i => i.cannonId == won).unlocked);
            // Another cannon tapped while the bought one is still unlocking.
            c.Run("click ShopUI/Object/cannonLoop/content/cellTemplate(Clone)#1");
            // Without a wait after the purchase, the won cannon is still unlocking when the second
            // cell is chosen. That choice takes effect, and the active cannon becomes Default.
            c.Run("wait 1");
            Assert.Equal("Default", Settings.instance.activeCannon);
            // Reads the shop list's private _cannonViews field by reflection. This checks that the
            // view for the won cannon still reports unlocked after the other selection.
            IEnumerable views = (IEnumerable)typeof(CannonList).GetField("_cannonViews", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DialogShop.instance.cannonsList);
            Assert.True(views.Cast<CannonView>().Single(v => v.cannonId == won).unlocked);
            Click(c, "ShopUI/Object/closeButton");
            Assert.False(Menu.instance.dialogOpen);
        }

        [Fact]
        public void J25SelectingAnUnlockedThemeSwitchesTheScene()
        {
            Commands c = Start();
            // Moon is unlocked only in memory, so the shop shows it as selectable without any
            // save.
            ThemeData.instance.GetThemeInfo("Moon").unlocked = true;
            Click(c, "MainUI/Object/themeButton");
            Assert.True(Shown("ShopUI/Object/themeContent"));
            c.Run("click ShopUI/Object/themeLoop/content/cellTemplate(Clone)#2");
            c.Run("wait 1");
            Assert.Equal("Moon", Settings.instance.activeTheme);
            Assert.Contains("\"activeTheme\":\"Moon\"", Saved("Settings"));
            Assert.True(SavedList<ThemeInfo>("Themes").Single(i => i.themeId == "Moon").selected);
            // Gathers every loaded transform so the scene swap can be checked by name prefix.
            // Scene02 must be present and Scene01 gone.
            Transform[] all = UnityEngine.Object.FindObjectsOfType<Transform>();
            Assert.Contains(all, t => t.name.StartsWith("Scene02"));
            Assert.DoesNotContain(all, t => t.name.StartsWith("Scene01"));
        }

        [Fact]
        public void J26ThemeUnlockOpensTheAchievementDialog()
        {
            Commands c = Start(coins: 10);
            // gamesPlayed is raised before the purchase. The test expects buying an upgrade to be
            // the step that makes the game unlock Moon and open the achievement dialog.
            Stats.instance.gamesPlayed = 3;
            Buy(c, "speedTabUI");
            Assert.True(Shown("AchieveUI/Object"));
            Assert.Contains("AchieveUI/Object/desText: Play 3 games", GameRun.Screen(c));
            ThemeInfo moon = SavedList<ThemeInfo>("Themes").Single(i => i.themeId == "Moon");
            // Both flags are in the saved Themes list, so the unlock and its animation were marked
            // done and written before the dialog closed.
            Assert.True(moon.unlocked && moon.unlockAnimationDone);
            Click(c, "AchieveUI/Object/OKButton");
            Assert.False(Shown("AchieveUI/Object"));
            Assert.False(Menu.instance.dialogOpen);
        }

        [Fact]
        public void J27FreeChestThenTheVideoChest()
        {
            Commands c = Start();
            Click(c, "MainUI/Object/freeChestObject");
            Assert.True(Shown("MessageBoxUI/Object"));
            // The reward is read from the message box rather than fixed, and only has to be
            // positive.
            long reward = long.Parse(Node("MessageBoxUI/Object/coinNumberText").GetComponent<Text>().text);
            Assert.True(reward > 0);
            Click(c, "MessageBoxUI/Object/leftBtnObject");
            Assert.Equal(reward, Stats.instance.coinsBalance);
            Assert.False(Shown("MessageBoxUI/Object"));
            Assert.True(Shown("MainUI/Object/freeChestTimeText"));
            // The second chest, opened while the timer text shows, goes through a video ad. It
            // pays the same amount, giving 2 × reward, and clears hasWatchVideoChest in the save.
            Click(c, "MainUI/Object/freeChestObject");
            Click(c, "MessageBoxUI/Object/leftBtnObject");
            Assert.Contains("video_ads_log placement=21", GameRun.Log.ToString());
            Assert.Equal(2 * reward, Stats.instance.coinsBalance);
            Assert.False(Stats.instance.hasWatchVideoChest);
            Assert.Contains("\"hasWatchVideoChest\":false", Saved("Stats"));
        }

        [Fact]
        public void J29SettingsListOpensAndCloses()
        {
            Commands c = Start();
            Click(c, "MainUI/Object/settingButton");
            // The settings button toggles the button bar's target openness between 1 (open) and 0
            // (closed).
            Assert.Equal(1f, ButtonBar.instance._openDest);
            Click(c, "MainUI/Object/settingButton");
            Assert.Equal(0f, ButtonBar.instance._openDest);
        }

        [Fact]
        public void J30SoundToggleMutesAndSavesForTheNextStart()
        {
            Commands c = Start();
            Click(c, "MainUI/Object/soundButton");
            Assert.False(Settings.instance.soundFxOn);
            Assert.Contains("\"soundFxOn\":false", Saved("Settings"));
            Assert.False(Shown("MainUI/Object/soundButton/On"));
            Assert.Equal(0f, AudioManager.Instance.GetComponent<AudioSource>().volume);
            // Restarting with the kept save proves that the muted state and zero volume are
            // restored from Settings on load.
            c = Start(keepSave: true);
            Assert.False(Shown("MainUI/Object/soundButton/On"));
            Assert.Equal(0f, AudioManager.Instance.GetComponent<AudioSource>().volume);
            Click(c, "MainUI/Object/soundButton");
            Assert.True(Settings.instance.soundFxOn);
            Assert.True(Shown("MainUI/Object/soundButton/On"));
            Assert.Equal(1f, AudioManager.Instance.GetComponent<AudioSource>().volume);
        }

        [Fact]
        public void J31VibrationToggle()
        {
            Commands c = Start();
            Click(c, "MainUI/Object/vibrationButton");
            Assert.False(Settings.instance.vibrationOn);
            Assert.Contains("\"vibrationOn\":false", Saved("Settings"));
            Assert.False(Shown("MainUI/Object/vibrationButton/On"));
            // Turning vibration back on triggers a vibrate call, which shows up in the log.
            Click(c, "MainUI/Object/vibrationButton");
            Assert.True(Settings.instance.vibrationOn);
            Assert.Contains("Handheld.Vibrate", GameRun.Log.ToString());
        }

        [Fact]
        public void J32ChoosingChineseChangesTheTexts()
        {
            Commands c = Start();
            Click(c, "MainUI/Object/languageButton");
            Assert.True(Menu.instance.dialogOpen);
            // The third language cell (#2) selects ChineseSimplified. The wait lets the texts
            // refresh.
            c.Run("click LanguageUI/Object/languageList/content/cellTemplate(Clone)/Button#2");
            c.Run("wait 1");
            Assert.Equal("ChineseSimplified", Settings.instance.language);
            Assert.Contains("\"language\":\"ChineseSimplified\"", Saved("Settings"));
            Click(c, "LanguageUI/Object/closeButton");
            Assert.False(Menu.instance.dialogOpen);
            Assert.Contains("MainUI/Object/tutorialText: 滑动射击", GameRun.Screen(c));
            // The translated tutorial text must also appear after a kept-save restart, so the
            // language is applied on load.
            c = Start(keepSave: true);
            Assert.Contains("MainUI/Object/tutorialText: 滑动射击", GameRun.Screen(c));
        }

        [Fact]
        public void J33PrivacySettingsAndPolicyLink()
        {
            Commands c = Start();
            // The privacy button only logs a call to show consent settings; it opens no menu
            // dialog.
            Click(c, "MainUI/Object/privacyButton");
            Assert.Contains("VoodooSauce.ShowGDPRSettings", GameRun.Log.ToString());
            Assert.False(Menu.instance.dialogOpen);
            // The info button hands the policy link to Application.OpenURL, which the log records.
            Click(c, "MainUI/Object/privacyInfoButton");
            Assert.Contains("Application.OpenURL: https://www.publisher.example/app-privacy-policy", GameRun.Log.ToString());
        }

        [Fact]
        public void J35HandTutorialHidesAfterTheFirstFireRateUpgrade()
        {
            Commands c = Start(coins: 10);
            // The hand tutorial is shown at the start and hidden by the first fire-rate purchase.
            Assert.True(Shown("MainUI/Object/tutorialObject"));
            Buy(c, "speedTabUI");
            Assert.False(Shown("MainUI/Object/tutorialObject"));
        }

        [Fact]
        public void J36BannerShownAtStart()
        {
            // Start alone must log the banner call; no click is needed.
            Start();
            Assert.Contains("VoodooSauce.ShowBanner", GameRun.Log.ToString());
        }
    }
}

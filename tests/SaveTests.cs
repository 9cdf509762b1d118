/*
 * Exercises the save layer on its own. Restart mimics a new process by resetting the game and
 * calling each loader in startup order. One test changes settings, stats, cannons, themes and the
 * offline payout time, saves each, restarts with the save kept, and checks every value, including
 * the login streak and session-record rules applied on load. The other test feeds unreadable
 * Settings and Stats data and expects defaults.
 */
using System;
using JalneRen;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        /// <summary>
        /// A new process for the data layer: GameRun.Reset, then the loaders in the order Assets.Load
        /// calls them.
        /// </summary>
        internal static void Restart(bool keepSave)
        {
            // Order follows startup: Settings, then Stats, then the cannon and theme lists.
            // ThemeManager.Init runs last, once theme data is loaded.
            GameRun.Reset(keepSave);
            Settings.instance.Load();
            Stats.instance.Load();
            CannonData.instance.Load();
            ThemeData.instance.Load();
            ThemeManager.instance.Init();
        }

        [Fact]
        public void WhatTheGameSavesSurvivesARestart()
        {
            Restart(keepSave: false);
            Settings.instance.language = "ChineseSimplified";
            Settings.instance.soundFxOn = false;
            Settings.instance.Save();
            Stats.instance.coinsBalance = 1234;
            Stats.instance.currentLevel = 7;
            Stats.instance.consecutiveDays = 4;
            Stats.instance.lastPlayedDate = DateTime.Today.AddDays(-1);
            // Saved while an ad held the session: the next load keeps the session record once.
            Stats.instance.scoreSessionRecord = 300;
            Stats.instance.skipNextSessionReset = true;
            Stats.instance.Save();
            CannonData.instance.GetCannonInfo("Tank").unlocked = true;
            CannonData.instance.GetCannonInfo("Tank").used = 2;
            CannonData.instance.Save();
            ThemeData.instance.GetThemeInfo("Moon").unlocked = true;
            ThemeData.instance.GetThemeInfo("Moon").used = 3;
            ThemeData.instance.Save();
            // The payout time carries sub-second ticks, so the round trip is checked to the exact
            // tick.
            DateTime payout = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Local).AddTicks(1234567);
            OfflineManager.instance.lastPayoutTime = payout;
            OfflineManager.instance.Save();

            Restart(keepSave: true);
            // Restart does not load OfflineManager, so it is loaded here before its time is
            // compared.
            OfflineManager.instance.Load();
            Assert.Equal("ChineseSimplified", Settings.instance.language);
            Assert.False(Settings.instance.soundFxOn);
            Assert.Equal(1234, Stats.instance.coinsBalance);
            Assert.Equal(7, Stats.instance.currentLevel);
            // Last played yesterday: the date came back, so the streak grows by one.
            Assert.Equal(5, Stats.instance.consecutiveDays);
            Assert.Equal(300, Stats.instance.scoreSessionRecord);
            // The skip flag is used up by the load that honoured it, so it comes back false.
            Assert.False(Stats.instance.skipNextSessionReset);
            CannonInfo tank = CannonData.instance.GetCannonInfo("Tank");
            Assert.True(tank.unlocked);
            Assert.Equal(2, tank.used);
            // prefabPath was never set by the test, so it comes from the loaded cannon data, not
            // from the changed fields.
            Assert.Equal("Prefabs/Cannon/Tank02", tank.prefabPath);
            Assert.False(CannonData.instance.GetCannonInfo("Space").unlocked);
            Assert.True(ThemeData.instance.GetThemeInfo("Moon").unlocked);
            Assert.Equal(3, ThemeData.instance.GetThemeInfo("Moon").used);
            Assert.False(ThemeData.instance.GetThemeInfo("Neon").unlocked);
            Assert.Equal(payout.Ticks, OfflineManager.instance.lastPayoutTime.Ticks);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UnreadableSettingsAndStatsFallBackToDefaults(bool passesTheCheck)
        {
            GameRun.Reset();
            foreach (string key in new[] { "Settings", "Stats" })
            {
                // The true row writes through SavedData, so the data passes the storage check but
                // holds invalid JSON. The false row writes a raw PlayerPrefs string that is not in
                // the saved format.
                if (passesTheCheck)
                {
                    SavedData.Save("{ not json", key);
                }
                else
                {
                    PlayerPrefs.SetString(key, "not saved data");
                }
            }
            // Non-default values are set first, so the assertions prove that Load replaced them
            // with defaults: sound on, empty language, zero coins, level 1.
            Settings.instance.soundFxOn = false;
            Stats.instance.coinsBalance = 50;
            Settings.instance.Load();
            Stats.instance.Load();
            Assert.True(Settings.instance.soundFxOn);
            Assert.Equal(string.Empty, Settings.instance.language);
            Assert.Equal(0, Stats.instance.coinsBalance);
            Assert.Equal(1, Stats.instance.currentLevel);
        }
    }
}

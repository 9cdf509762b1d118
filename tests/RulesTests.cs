/*
 * Covers three game rules. The first is how touches, pause clicks and app pause or resume move the
 * game between Idle, Playing and Paused. The second is theme unlock thresholds on int and long
 * stats, checked directly on ThemeData after a data-layer restart. The third is the offline
 * payout: a back-dated last payout time is picked up by the idle menu's check and credited, and
 * the credit survives a kept-save restart.
 */
using System;
using Example;
using JalneRen;
using Xunit;

namespace Tests
{
    public class RulesTests
    {
        [Fact]
        public void TouchesAndPauseRequestsMoveTheGameBetweenIdlePlayingAndPaused()
        {
            Commands commands = GameRun.Start();
            // Pause (7) has a handler only in Playing; elsewhere it changes nothing.
            commands.Run("click MainUI/Object/pauseButton");
            Assert.Equal(GameStates.Idle, BallBlastGame.instance.state);
            // A touch followed by a release on the play field is what starts play from Idle.
            commands.Run("touch 375 300");
            commands.Run("release");
            Assert.Equal(GameStates.Playing, BallBlastGame.instance.state);
            commands.Run("click MainUI/Object/pauseButton");
            Assert.Equal(GameStates.Paused, BallBlastGame.instance.state);
            // A second pause click while Paused keeps the game paused; only a tap resumes play.
            commands.Run("click MainUI/Object/pauseButton");
            Assert.Equal(GameStates.Paused, BallBlastGame.instance.state);
            commands.Run("tap 375 300");
            Assert.Equal(GameStates.Playing, BallBlastGame.instance.state);
            // Leaving the app asks for the same pause; coming back waits for a touch.
            commands.Run("pause");
            commands.Run("resume");
            Assert.Equal(GameStates.Paused, BallBlastGame.instance.state);
            commands.Run("tap 375 300");
            Assert.Equal(GameStates.Playing, BallBlastGame.instance.state);
        }

        [Fact]
        public void ThemeUnlocksWhenItsStatReachesTheValue()
        {
            // Reloads only the data layer, not the full game, so the theme rules can be driven
            // directly.
            SaveTests.Restart(keepSave: false);
            // Moon counts an int stat (gamesPlayed >= 3), Neon a long one (ballsBlastedTotal >= 100).
            Stats.instance.gamesPlayed = 2;
            Stats.instance.ballsBlastedTotal = 99;
            ThemeData.instance.CheckForThemesToUnlock();
            Assert.False(ThemeData.instance.GetThemeInfo("Moon").unlocked);
            Assert.False(ThemeData.instance.GetThemeInfo("Neon").unlocked);
            // Below both thresholds, nothing is reported as unlocked and waiting for its
            // animation.
            Assert.Null(ThemeData.instance.FindFirstUnlockedButUnAnimatedTheme());
            Stats.instance.gamesPlayed = 3;
            Stats.instance.ballsBlastedTotal = 100;
            ThemeData.instance.CheckForThemesToUnlock();
            Assert.True(ThemeData.instance.GetThemeInfo("Moon").unlocked);
            Assert.True(ThemeData.instance.GetThemeInfo("Neon").unlocked);
            // Both themes unlock at exactly their values, and Moon is the first one returned.
            Assert.Equal("Moon", ThemeData.instance.FindFirstUnlockedButUnAnimatedTheme().themeId);
        }

        /// <summary>
        /// Rows: 4 minutes pays nothing because it is under five. 600 minutes at 175 per hour pays
        /// 525, which is 175 × 3, well under the uncapped 1750. 6 minutes with one frequency
        /// upgrade at 60 per hour pays 60 × 6 / 60 = 6. In every row the offline dialog stays
        /// hidden.
        /// </summary>
        [Theory]
        [InlineData(4, 0, 175, 0)]
        [InlineData(600, 0, 175, 525)]
        [InlineData(6, 1, 60, 6)]
        public void OfflinePayoutNeedsFiveMinutesIsCappedAndIsCreditedSilentlyWhenSmallOrWithoutUpgrade(
            int minutesAway, int frequencyUpgrades, int coinsPerHour, long coins)
        {
            Commands commands = GameRun.Start();
            Stats.instance.bulletFrequencyUpgradesBought = frequencyUpgrades;
            Stats.instance.baseCoinsPerHour = coinsPerHour;
            // Back-dates the last payout by the row's minutes. Setting payoutNeeded makes the idle
            // menu's next check handle it.
            OfflineManager.instance.lastPayoutTime = DateTime.Now.AddMinutes(-minutesAway);
            OfflineManager.instance.payoutNeeded = true;
            // The idle menu checks for a payout every second.
            commands.Run("wait 1");
            Assert.Equal(coins, Stats.instance.coinsBalance);
            Assert.False(OffLineUI.Instance.transform.Find("Object").gameObject.activeSelf);
            Assert.False(OfflineManager.instance.payoutNeeded);
            // After the check, the payout time is reset to now and the flag is cleared, so the
            // same absence is not paid twice.
            Assert.True(OfflineManager.instance.GetMinutesSinceLastPayout() < 1);
            // Reloading Stats from the kept save shows that the credited balance was written, not
            // just held in memory.
            GameRun.Reset(keepSave: true);
            Stats.instance.Load();
            Assert.Equal(coins, Stats.instance.coinsBalance);
        }
    }
}

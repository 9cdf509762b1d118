/*
 * Plays the game through Commands to check its rules: starting a level, aiming and firing, popping
 * balls and collecting coins, and losing with the second-chance choices. It also covers offline
 * payouts, pausing, winning, bosses and power-ups. Tests read private game state through Field,
 * and many use Chase, which acts as a finger keeping the cannon under the lowest ball. Right after
 * GameRun.Start, tests often set values on Stats or Core to force a case, then assert on game
 * state, open screens, the shared log and saved data.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Example;
using JalneRen;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameplayTests
    {
        private static T Field<T>(object owner, string name)
        {
            // Looks up the field on the owner's runtime type only, so a private field declared on
            // a base class is not found, and GetValue on the missing field then throws.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static bool Open(string screen)
        {
            // A screen counts as open when its child named "Object" is active; a missing screen
            // makes GameObject.Find return null, and this line throws.
            return GameObject.Find(screen).transform.Find("Object").gameObject.activeSelf;
        }

        private static Cannon MainCannon()
        {
            return Field<Cannon>(BallBlastGame.instance, "_cannon");
        }

        // A player holding the finger down and keeping the cannon under the lowest ball, for at
        // most the given seconds or until done() holds.
        private static void Chase(Commands c, float seconds, Func<bool> done)
        {
            // y 300 is in the lower half of the screen, where the touch test shows that a touch
            // starts play, and the finger stays down for the whole chase.
            c.Run("touch 375 300");
            // t grows by 0.1 per pass and each pass runs 5 frames, so seconds limits the number of
            // passes: 90 allows about 900 passes, or 4500 frames.
            for (float t = 0; t < seconds && !done(); t += 0.1f)
            {
                Ball lowest = null;
                foreach (Ball ball in Field<ObjectPool<Ball>>(BallBlastGame.instance, "_balls").objects)
                {
                    if (lowest == null || ball.y < lowest.y)
                    {
                        lowest = ball;
                    }
                }
                // With no ball left the finger stays at the middle, 375. Otherwise the lowest
                // ball's position is mapped to screen x and clamped to between 20 and 730, which
                // keeps the touch on the 750-wide screen.
                float x = lowest == null ? 375 : lowest.container.LocalToScreen(new Vector2(lowest.x, lowest.y)).x;
                c.Run("move " + Mathf.Clamp(x, 20, 730) + " 300");
                c.Run("frames 5");
            }
            c.Run("release");
        }

        // Starts a level that balls can't be popped in (values of level 41 against the first fire
        // power) and walks the cannon into a ball.
        private static Commands LoseALevel(int hearts = 0)
        {
            Commands c = GameRun.Start();
            // Level 41 is forced against a fresh save's first fire power, so no ball can be popped
            // and the only way out of Playing is a hit on the cannon.
            Stats.instance.currentLevel = 41;
            Stats.instance.heartsBalance = hearts;
            Chase(c, 90, () => BallBlastGame.instance.state != GameStates.Playing);
            Assert.Equal(GameStates.SecondChance, BallBlastGame.instance.state);
            return c;
        }

        [Fact]
        public void TouchInTheLowerHalfStartsTheLevel()
        {
            Commands c = GameRun.Start();
            // A tap at 1200 is in the upper half, so the game must stay Idle.
            c.Run("tap 375 1200");
            c.Run("wait 0.5");
            Assert.Equal(GameStates.Idle, BallBlastGame.instance.state);
            c.Run("tap 375 300");
            c.Run("wait 0.5");
            Assert.Equal(GameStates.Playing, BallBlastGame.instance.state);
            Assert.Contains("SDKManager.CommonLog enter_level_1_log times=0", GameRun.Log.ToString());
            Assert.True(Open("ScoreBoardUI"));
            Assert.NotEqual(MenuStates.Open, Menu.instance.menuState);
        }

        [Fact]
        public void CannonFollowsTheFingerAndFiresWhileHeld()
        {
            Commands c = GameRun.Start();
            c.Run("touch 375 300");
            c.Run("move 600 300");
            c.Run("wait 1");
            Assert.True(Core.touched);
            float right = MainCannon().x;
            // Finger x 600 is 225 to the right of the middle, 375, so the cannon must have moved
            // clearly right of its centre x of 0.
            Assert.True(right > 150, "cannon x " + right);
            int fired = Field<ObjectPool<Bullet>>(BallBlastGame.instance, "_bulletPool").objects.Count;
            Assert.True(fired > 0);
            c.Run("move 150 300");
            c.Run("wait 1");
            Assert.True(MainCannon().x < -150, "cannon x " + MainCannon().x);
            c.Run("release");
            Assert.False(Core.touched);
            c.Run("wait 8");
            // After the release and 8 s, every bullet fired must have left the pool's objects
            // list.
            Assert.Empty(Field<ObjectPool<Bullet>>(BallBlastGame.instance, "_bulletPool").objects);
        }

        [Fact]
        public void BallsAreHitSplitPoppedAndTheirCoinsCollected()
        {
            Commands c = GameRun.Start();
            // A ball that reaches the cannon would end the level before the coins are in.
            MainCannon().MakeInvincible(1000);
            Chase(c, 40, () => Stats.instance.coinsBalance > 0 && Stats.instance.ballsPoppedInCurrentLevel > 1);
            Assert.True(Stats.instance.scoreGame > 0);
            Assert.Equal(Stats.instance.scoreGame, Stats.instance.scoreLevel);
            Assert.True(Stats.instance.ballsPoppedInCurrentLevel > 1);
            Assert.True(Stats.instance.ballsBlastedTotal > Stats.instance.ballsPoppedInCurrentLevel);
            Assert.True(Stats.instance.coinsBalance > 0);
            // GameRun.Start begins with no coins, so the whole balance must be coins collected
            // this game.
            Assert.Equal(Stats.instance.coinsBalance, Stats.instance.coinsCollectedGame);

            // A coin left lying blinks over its last 2 s, and its 3D model with it. The cannon waits
            // at the right edge, out of reach of a coin rolling in from the left.
            c.Run("touch 730 300");
            c.Run("frames 60");
            c.Run("release");
            Coin coin = Field<ObjectPool<Coin>>(BallBlastGame.instance, "_coins").GetObject();
            // The coin starts 10 inside the left edge of the play area at height 0, far from the
            // cannon that waits at the right.
            coin.Reset(-Core.playAreaHalfWidth + 10, 0, 1);
            Field<FContainer>(BallBlastGame.instance, "_coinsLayer").AddChild(coin);
            GameObject model = Field<Coin3DObject>(Field<CoinSprite>(coin, "coin"), "coin3DObject").transform.Find("Object").gameObject;
            bool blinked = false;
            for (int frame = 0; frame < 1200 && !coin.obsolete; frame++)
            {
                c.Run("frames 1");
                // blinked keeps any frame on which the coin's 3D model was hidden, so one blink is
                // enough over up to 1200 frames.
                blinked |= !model.activeSelf;
            }
            Assert.True(coin.obsolete);
            Assert.True(blinked);

            // A ball worth billions shows its value in short form.
            Ball big = Field<ObjectPool<Ball>>(BallBlastGame.instance, "_balls").objects[0];
            // 5,000,000,000 divided by one billion is 5.0, so the label reads "5.0b".
            big.Reset(1, 5000000000L);
            Assert.Equal("5.0b", big.ballObject.labelText);
        }

        [Fact]
        public void CannonHitLosesTheLevelAndOffersASecondChance()
        {
            Commands c = LoseALevel();
            Assert.Equal(LevelResult.Lost, BallBlastGame.instance.levelResult);
            // This was the first try at level 41, so the attempt count is 1.
            Assert.Equal(1, Stats.instance.currentLevelAttempts);
            c.Run("wait 1");
            Assert.True(Open("SecondChanceUI"));
            Assert.Contains("SecondChanceUI/Object/countdownText: 4", GameRun.Screen(c));
        }

        [Fact]
        public void WatchingTheAdRevivesTheCannon()
        {
            Commands c = LoseALevel();
            c.Run("wait 0.5");
            // With no hearts, as LoseALevel sets by default, the use-a-heart button must stay
            // hidden and only the ad can revive.
            Assert.False(SecondChanceUI.Instance.useExtraLife.activeSelf);
            c.Run("click SecondChanceUI/Object/watchButton");
            c.Run("wait 1.5");
            Assert.Equal(GameStates.Playing, BallBlastGame.instance.state);
            Assert.True(Core.secondChanceUsed);
            // Reviving must clear the cannon's gameOver flag and close the second-chance screen.
            Assert.False(MainCannon().gameOver);
            Assert.False(Open("SecondChanceUI"));
        }

        [Fact]
        public void UsingAHeartRevivesAndSpendsIt()
        {
            Commands c = LoseALevel(hearts: 2);
            c.Run("wait 0.5");
            c.Run("click SecondChanceUI/Object/useExtraLife");
            c.Run("wait 1.5");
            Assert.Equal(GameStates.Playing, BallBlastGame.instance.state);
            Assert.Equal(1, Stats.instance.heartsBalance);
            // Spending the heart must also reach the save: 2 hearts become 1 in memory and in the
            // saved Stats.
            Assert.Contains("\"heartsBalance\":1", SavedData.Load("Stats").decryptedData);
        }

        [Fact]
        public void RetryShowsTheScoreBoardAndATapGoesBackToTheMenu()
        {
            Commands c = LoseALevel();
            // The wait lets the second-chance countdown run before Retry is clicked.
            c.Run("wait 5.5");
            c.Run("click SecondChanceUI/Object/retryButton");
            c.Run("wait 1");
            Assert.Equal(GameStates.GameOver, BallBlastGame.instance.state);
            Assert.True(Open("ScoreBoardUI"));
            Assert.Equal(1, Stats.instance.gamesPlayed);
            c.Run("wait 6");
            c.Run("tap 375 300");
            c.Run("wait 2");
            Assert.Equal(GameStates.Idle, BallBlastGame.instance.state);
            Assert.False(Open("ScoreBoardUI"));
            Assert.Equal(0, Stats.instance.scoreGame);
            Assert.Equal(MenuStates.Open, Menu.instance.menuState);
            // The return to the menu must pass through the Payout state, which the log records as
            // the state changes.
            Assert.Contains("state: GameStates.Payout", GameRun.Log.ToString());
        }

        // A cold start an hour after the last payout.
        private static Commands StartAnHourAfterThePayout(int fireRateUpgrades)
        {
            // Reset first, so the Stats and OfflineManager values set next are the ones saved.
            // Start then passes keepSave so that its own Reset keeps those files, and the run
            // starts from them.
            GameRun.Reset();
            Stats.instance.bulletFrequencyUpgradesBought = fireRateUpgrades;
            Stats.instance.Save();
            // Setting the last payout an hour back is what makes the start pay for one offline
            // hour.
            OfflineManager.instance.lastPayoutTime = DateTime.Now.AddMinutes(-60);
            OfflineManager.instance.Save();
            return GameRun.Start(keepSave: true);
        }

        [Fact]
        public void OfflineHourIsPaidAtAColdStartSilentlyOrThroughTheDialog()
        {
            StartAnHourAfterThePayout(0);
            // With no fire-rate upgrade, the hour pays 175 coins at once and no dialog opens.
            Assert.Equal(175, Stats.instance.coinsBalance);
            Assert.False(Open("OffLineUI"));
            Commands c = StartAnHourAfterThePayout(1);
            Assert.True(Open("OffLineUI"));
            c.Run("click OffLineUI/Object/doubleButton");
            c.Run("wait 1");
            // With one upgrade the dialog opens, and Double pays twice 175, which is 350.
            Assert.Equal(350, Stats.instance.coinsBalance);
            Assert.Contains("OffLineUI.DoubleClick", GameRun.Log.ToString());
            c = StartAnHourAfterThePayout(1);
            c.Run("click OffLineUI/Object/collectButton");
            c.Run("wait 1");
            Assert.Equal(175, Stats.instance.coinsBalance);
            Assert.Equal(GameStates.Idle, BallBlastGame.instance.state);
            // After Collect pays the plain 175, the save must record that no payout is pending.
            Assert.Contains("\"payoutNeeded\":false", SavedData.Load("Offline").decryptedData);
        }

        [Fact]
        public void LosingFocusWhilePlayingPausesAndSavesTheOfflineClock()
        {
            Commands c = GameRun.Start();
            c.Run("tap 375 300");
            // Deleting the saved offline data first means the Load after the pause proves that
            // pausing wrote it again.
            PlayerPrefs.DeleteKey("Offline");
            c.Run("pause");
            Assert.NotNull(SavedData.Load("Offline"));
            c.Run("resume");
            Assert.True(OfflineManager.instance.payoutNeeded);
            Assert.Equal(GameStates.Paused, BallBlastGame.instance.state);
            Assert.Contains("state: GameStates.Paused", GameRun.Log.ToString());
        }

        [Fact]
        public void ClearingTheQuotaWinsAndALossOnTheNextLevelShowsThePoppedShareAndTriplesTheCoins()
        {
            Commands c = GameRun.Start();
            // A quota of one ball means the first pop wins level 1.
            Stats.instance.ballsNeededInCurrentLevel = 1;
            Chase(c, 60, () => BallBlastGame.instance.state != GameStates.Playing);
            Assert.Equal(GameStates.GameOver, BallBlastGame.instance.state);
            Assert.Equal(LevelResult.Won, BallBlastGame.instance.levelResult);
            Assert.Equal(1, Stats.instance.highestLevelBeaten);
            c.Run("wait 1");
            Assert.Equal(2, Stats.instance.currentLevel);
            Assert.Contains("\"currentLevel\":2", SavedData.Load("Stats").decryptedData);
            c.Run("wait 5");
            c.Run("tap 375 300");
            c.Run("wait 2");
            Assert.Equal(GameStates.Waiting, BallBlastGame.instance.state);
            // Level 2 needs 22 balls, and it waits for a second tap before play starts.
            Assert.Equal(22, Stats.instance.ballsNeededInCurrentLevel);
            c.Run("tap 375 300");
            Assert.Equal(GameStates.Playing, BallBlastGame.instance.state);

            // A loss after the win shows the popped share, and its bonus video triples the coins.
            Assert.Contains("ScoreBoardUI/Object/lastNumberText: 22", GameRun.Screen(c));
            Stats.instance.ballsNeededInCurrentLevel = 25;
            Stats.instance.ballsPoppedInCurrentLevel = 6;
            Stats.instance.coinsBalance = 30;
            Stats.instance.coinsCollectedGame = 10;
            // Without fire power no ball pops, and the cannon runs into one.
            Core.firePower = 0f;
            c.Run("frames 1");
            // With 25 needed and 6 popped, 25 minus 6 leaves 19.
            Assert.Contains("ScoreBoardUI/Object/lastNumberText: 19", GameRun.Screen(c));
            Chase(c, 90, () => BallBlastGame.instance.state != GameStates.Playing);
            Assert.Equal(LevelResult.Lost, BallBlastGame.instance.levelResult);
            c.Run("wait 5.5");
            c.Run("click SecondChanceUI/Object/retryButton");
            c.Run("wait 1");
            string card = GameRun.Screen(c);
            // 6 of 25 popped is 24%, and the bonus is twice the 10 coins collected, which is 20.
            // So the bonus video turns 10 collected coins into three times as many.
            Assert.Contains("ScoreBoardUI/Object/completedText: 24% completed", card);
            Assert.Contains("ScoreBoardUI/Object/bonusText: 20", card);
            c.Run("click ScoreBoardUI/Object/bonusButton");
            // The balance of 30 plus the bonus of 20 gives 50. The second click below must add
            // nothing, so the bonus is paid only once.
            Assert.Equal(50, Stats.instance.coinsBalance);
            c.Run("click ScoreBoardUI/Object/bonusButton");
            Assert.Equal(50, Stats.instance.coinsBalance);
            Assert.Contains("\"coinsBalance\":50", SavedData.Load("Stats").decryptedData);
        }

        [Fact]
        public void EveryFifthLevelIsABossThatWinsTheLevelWhenBeaten()
        {
            Commands c = GameRun.Start();
            Stats.instance.currentLevel = 5;
            c.Run("touch 375 300");
            c.Run("wait 1");
            // Level 5 starts with one boss and no ordinary balls.
            Assert.Equal(1, BallBlastGame.instance.nrOfActiveBosses);
            Assert.Equal(0, BallBlastGame.instance.nrOfActiveBalls);
            Assert.True(Stats.instance.bossPowerInCurrentLevel > 0);
            // Fire power is set to the boss's power so the chase can beat it within 30 s.
            Core.firePower = Stats.instance.bossPowerInCurrentLevel;
            Chase(c, 30, () => BallBlastGame.instance.state != GameStates.Playing);
            Assert.Equal(LevelResult.Won, BallBlastGame.instance.levelResult);
            Assert.Equal(5, Stats.instance.highestLevelBeaten);
            Assert.Contains("BallBlastGame.SpawnPowerUpCoins", GameRun.Log.ToString());
            Assert.True(Open("ScoreBoardUI"));
            Assert.True(ScoreBoardUI.Instance.leftBossIcon.activeSelf);
        }

        [Fact]
        public void PoppedContainersDropPowerUpsThatTheCannonPicksUp()
        {
            Commands c = GameRun.Start();
            Stats.instance.currentLevel = 3;
            Stats.instance.currentLevelAttempts = 10;
            // The large quota keeps the level from ending before a power-up drops, fire power 100
            // pops the containers quickly, and invincibility keeps the cannon alive.
            Stats.instance.ballsNeededInCurrentLevel = 200;
            c.Run("tap 375 300");
            Core.firePower = 100;
            MainCannon().MakeInvincible(1000);
            List<Cannon> satellites = Field<List<Cannon>>(BallBlastGame.instance, "_satellites");
            // Any of the five effects counts: freeze, split, a satellite, an active shield or an
            // active laser.
            Func<bool> powered = () => Core.frozen || Core.split || satellites.Count > 0 || MainCannon().IsShieldActive() || MainCannon().isLaserActive;
            Chase(c, 120, powered);
            Assert.True(powered());

            // Side bullets blink over the split's last 2 s. A second split caught while they are
            // blinked out runs its own 15 s, and they are drawn again once it ends.
            c = GameRun.Start();
            c.Run("tap 375 300");
            MainCannon().MakeInvincible(1000);
            FContainer sideBullets = Field<FContainer>(BallBlastGame.instance, "_bulletsSubLayer");
            DropOnTheCannon(c, PowerUpTypes.Split);
            // Up to 2400 frames are run, waiting for the split's side bullets to be hidden by the
            // end-of-effect blink.
            for (int frame = 0; frame < 2400 && sideBullets.isVisible; frame++)
            {
                c.Run("frames 1");
            }
            Assert.True(Core.split);
            DropOnTheCannon(c, PowerUpTypes.Split);
            // Right after the second split is caught, the side bullets are still hidden.
            Assert.False(sideBullets.isVisible);
            for (int frame = 0; frame < 2400 && Core.split; frame++)
            {
                c.Run("frames 1");
            }
            Assert.False(Core.split);
            // Once the second split has run out, the side bullets must be drawn again rather than
            // left hidden from the earlier blink.
            Assert.True(sideBullets.isVisible);
        }

        // Drops a power-up on the cannon, as AddPowerUpOnSpot drops the type the bag gives.
        private static void DropOnTheCannon(Commands c, PowerUpTypes type)
        {
            Coin coin = Field<ObjectPool<Coin>>(BallBlastGame.instance, "_coins").GetObject();
            // The coin is placed at the cannon's position with the chosen power-up type, so the
            // next frame picks it up.
            coin.Reset(MainCannon().x, MainCannon().y, type);
            Field<FContainer>(BallBlastGame.instance, "_coinsLayer").AddChild(coin);
            c.Run("frames 1");
        }

        [Fact]
        public void J12LaserPickupShakesBurnsBallsAndEndsThreeSecondsAfterItsLastHit()
        {
            Commands c = GameRun.Start();
            BallBlastGame game = BallBlastGame.instance;
            List<Ball> balls = Field<ObjectPool<Ball>>(game, "_balls").objects;
            c.Run("tap 375 300");
            c.Run("wait 1");
            // The cannon waits on the side away from the first ball, which is still entering.
            c.Run("touch 375 300");
            // The cannon moves to the side opposite the first ball: to 40 when the ball is right
            // of the middle, or to 710 when it is not.
            c.Run("move " + (balls[0].x > 0 ? 40 : 710) + " 300");
            c.Run("wait 0.5");
            c.Run("release");
            c.Run("wait 1");
            DropOnTheCannon(c, PowerUpTypes.Laser);
            Assert.True(MainCannon().isLaserActive);
            Assert.True(MainCannon().cannonObject.laserObject.activeSelf);
            // Without a finger on the screen the game runs in slow motion (0.65): 3 s of beam
            // without a hit take about 4.6 s, and it fades out over about 0.8 s more.
            c.Run("wait 4");
            Assert.Equal(LaserStates.Normal, MainCannon().laser.laserState);
            // While the beam hits nothing, the game shakes at 2.
            Assert.Equal(2f, Field<float>(game, "_shakeAmount"));
            c.Run("wait 2.5");
            // After the 4 s wait and this 2.5 s one, 6.5 s have passed, which is more than the
            // beam's time plus its fade-out, so the laser must be off.
            Assert.False(MainCannon().isLaserActive);
            Assert.False(MainCannon().cannonObject.laserObject.activeSelf);
            // No ball was hit while the cannon waited to the side, so the score is still 0 and the
            // balls remain.
            Assert.Equal(0, Stats.instance.scoreGame);
            Assert.NotEmpty(balls);
            c.Run("wait 0.5");
            // Half a second after the laser ends, the shake has fallen below 1.
            Assert.True(Field<float>(game, "_shakeAmount") < 1f);

            // Picked up again and held under the balls, the beam wears them down without a shot.
            DropOnTheCannon(c, PowerUpTypes.Laser);
            Chase(c, 10, () => Stats.instance.ballsBlastedTotal > 0);
            Assert.True(Stats.instance.ballsBlastedTotal > 0);
            Assert.True(Stats.instance.scoreGame > 0);
            // While the laser is active no bullet is fired, so the balls blasted were worn down by
            // the beam alone.
            Assert.Empty(Field<ObjectPool<Bullet>>(game, "_bulletPool").objects);
        }
    }
}

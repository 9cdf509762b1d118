/*
 * Holds the game's shared state as static fields that other code reads and writes: timing, layout,
 * touch input, coin targets, feature flags and derived gameplay stats. The three UpdateFireStats
 * methods recompute firing and ball-value stats from the upgrade counts in Stats.instance for
 * easy, normal and level play, and must be called again after those counts change.
 * CalcNrOfContainedBallsForSize doubles a count once per size step.
 */
using UnityEngine;

namespace JalneRen {
    public class Core {
        /// <summary>
        /// Per-frame time step read by update code such as CoinDummy and CoinSprite.
        /// </summary>
        public static float time;
        public static float slowmo = 1f;
        public static bool recordMode = false;

        public static int cellsWide = 8;
        public static int cellsHigh = 12;
        public static float cellWidth;
        public static float cellHeight;
        public static float gameScale = 1f;
        public static float gameScaleInv = 1f;

        public static float playAreaWidth;
        public static float playAreaHeight;
        public static float playAreaHalfWidth;
        public static float playAreaHalfHeight;
        public static float baseY;
        public static float verticalScale;

        /// <summary>
        /// Read from Futile.screen once, when the class is first used. The screen must exist by
        /// then, and later size changes are not picked up here.
        /// </summary>
        public static float gameWidth = Futile.screen.width;
        public static float gameHeight = Futile.screen.height;
        public static float gameHalfWidth = Futile.screen.halfWidth;
        public static float gameHalfHeight = Futile.screen.halfHeight;

        public static float guiWidth;
        public static float guiHeight;
        public static float guiHalfWidth;
        public static float guiHalfHeight;

        public static float guiScale = 1f;
        public static float guiScaleInv = 1f;

        public static float baseDialogWidth;

        public static float gravity = -500;
        public static float bulletSpeed = 250;
        public static int initialFireFrequency = 3;
        /// <summary>
        /// Static initializers run in textual order, so this sees initialFireFrequency = 3 and
        /// becomes 197.
        /// </summary>
        public static int maxBulletFrequencyUpgrades = 200 - initialFireFrequency;
        public static float initialFirePower = 1f;
        public static float additionalFirePowerPerUpgrade = 0.1f;
        public static float ballAppearSpeed = 1;
        public static Vector2 offset;
        public static Vector2 offsetDest;
        public static Vector2 offsetVelocity;
        public static float topY;
        public static float bottomY;
        public static float safeAreaTop;
        public static float safeAreaBottom;

        public static GameModes gameMode = GameModes.Normal;
        public static bool secondChanceUsed = false;

        public static bool touched;
        public static Vector2 touchStart;
        /// <summary>
        /// CoinDummy.Reset aims each coin's launch from this position.
        /// </summary>
        public static Vector2 touchPos;
        public static double touchTime;

        public static float tutorialProgress;

        /// <summary>
        /// Target point that every CoinDummy eases toward as its progress reaches 1.
        /// </summary>
        public static float coinCollectX;
        public static float coinCollectY;

        public static FContainer foregroundLayerBackground;
        public static FContainer effectsLayerBack;
        public static FContainer effectsLayerFront;

        public static ParticleSystems particleSystem;

        //G-A-M-E-P-L-A-Y
        public static float initialCoinSpeed = 1f;
        public static float additionalCoinSpeedPerUpgrade = 0.1f;
        public static float initialOfflineCoinsPerHour = 1f;
        public static float additionalOfflineCoinsPerUpgrade = 0.1f;

        //Calculated at level start and when stats are updated
        public static float fireSpeed;
        public static float bulletsPerSecond;
        public static float firePower;
        public static float firePowerAtStartOfLevel;
        public static int maxBallValue;
        public static int ballRedValue;
        public static float coinSpeed;
        public static float offlineSpeed;

        public static bool usePlainBackground = false;
        public static bool adsDisabledFromSecretPopup = false;
        public static bool useSpaceBullets = false;
        public static bool useCandyBullets = false;
        public static bool hideBallNumbers = false;
        public static bool hideFloaters = false;
        /// <summary>
        /// Read by CoinSprite.UpdateColors; a change shows only on coins whose colours are updated
        /// afterwards.
        /// </summary>
        public static bool useSingleColorCoins = false;
        public static bool disableCoins = false;
        public static bool spikesEnabled = false;
        public static bool pauseEnabled = false;
        public static bool slowmoEnabled = false;
        public static bool extraLivesEnabled = false;
        public static bool positiveDeath = false;
        public static bool powerUpsEnabled = false;
        public static bool bossesEnabled = false;
        public static bool bossesV2Enabled = false;
        public static bool powerUpsV2Enabled = false;
        public static bool powerUpsV3Enabled = false;
        public static bool newPowerUpBall = false;
        public static bool powerUpBrown = false;
        public static bool powerUpBlack = false;
        public static bool powerUpCandy = false;
        public static bool tabbedShop = false;

        /// <summary>
        /// Bullets per second are 3 plus frequency upgrades, and fireSpeed is the interval between
        /// shots, floored at 0.05 s. Example: 7 upgrades give 10 per second and 0.1 s, while 17 or
        /// more hit the floor.
        /// </summary>
        public static void UpdateFireStatsEasy() {
            bulletsPerSecond = initialFireFrequency + Stats.instance.bulletFrequencyUpgradesBought;
            fireSpeed = 1f / bulletsPerSecond;
            fireSpeed = Mathf.Max(fireSpeed, 0.05f);
            firePower = initialFirePower + (Stats.instance.bulletPowerUpgradesBought * additionalFirePowerPerUpgrade);

            coinSpeed = initialCoinSpeed + (Stats.instance.coinUpgradesBought * additionalCoinSpeedPerUpgrade);
            offlineSpeed = initialOfflineCoinsPerHour + (Stats.instance.offlineUpgradesBought * additionalOfflineCoinsPerUpgrade);

            // Easy mode caps ball value at 5 × firePower × bulletsPerSecond, truncated. At 10 per
            // second with firePower 1.5 this gives 75, and ballRedValue 15; ballRedValue never
            // drops below 10.
            maxBallValue = (int)(5 * firePower * bulletsPerSecond);
            ballRedValue = (int)(1 * firePower * bulletsPerSecond);
            ballRedValue = Mathf.Max(10, ballRedValue);
        }

        public static void UpdateFireStatsNormal() {
            bulletsPerSecond = initialFireFrequency + Stats.instance.bulletFrequencyUpgradesBought;
            fireSpeed = 1f / bulletsPerSecond;
            fireSpeed = Mathf.Max(fireSpeed, 0.05f);
            firePower = initialFirePower + (Stats.instance.bulletPowerUpgradesBought * additionalFirePowerPerUpgrade);

            coinSpeed = initialCoinSpeed + (Stats.instance.coinUpgradesBought * additionalCoinSpeedPerUpgrade);
            offlineSpeed = initialOfflineCoinsPerHour + (Stats.instance.offlineUpgradesBought * additionalOfflineCoinsPerUpgrade);

            // Same as the easy version except the factor is 6, so the example above gives 90.
            maxBallValue = (int)(6 * firePower * bulletsPerSecond);
            ballRedValue = (int)(1 * firePower * bulletsPerSecond);
            ballRedValue = Mathf.Max(10, ballRedValue);
        }

        public static void UpdateFireStatsLevels() {
            bulletsPerSecond = initialFireFrequency + Stats.instance.bulletFrequencyUpgradesBought;
            fireSpeed = 1f / bulletsPerSecond;
            fireSpeed = Mathf.Max(fireSpeed, 0.05f);
            firePower = initialFirePower + (Stats.instance.bulletPowerUpgradesBought * additionalFirePowerPerUpgrade);

            coinSpeed = initialCoinSpeed + (Stats.instance.coinUpgradesBought * additionalCoinSpeedPerUpgrade);
            offlineSpeed = initialOfflineCoinsPerHour + (Stats.instance.offlineUpgradesBought * additionalOfflineCoinsPerUpgrade);

            // Ball values use the power bought by level start, so upgrades bought mid-level change
            // firePower but not maxBallValue or ballRedValue.
            firePowerAtStartOfLevel = initialFirePower + (Stats.instance.bulletPowerUpgradesBoughtAtLevelStart * additionalFirePowerPerUpgrade);

            maxBallValue = (int)(5 * firePowerAtStartOfLevel * bulletsPerSecond);
            ballRedValue = (int)(1 * firePowerAtStartOfLevel * bulletsPerSecond);
            ballRedValue = Mathf.Max(10, ballRedValue);
        }

        /// <summary>
        /// Returns 2 to the power of size − 1: size 1 gives 1, size 4 gives 8, and any size below 1
        /// gives 1. Sizes above 31 go past the int range.
        /// </summary>
        public static int CalcNrOfContainedBallsForSize(int size) {
            int containedBalls = 1;
            for (int i = 1; i < size; i++) {
                containedBalls *= 2;
            }
            return containedBalls;
        }

        public static bool frozen = false;
        public static float frozenTimer = 0f;

        public static bool split = false;
        public static float splitTimer = 0f;
    }
}

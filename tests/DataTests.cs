using System;
using System.Collections.Generic;
using System.Linq;
using JalneRen;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        private static IEnumerable<ThemeInfo> Themes()
        {
            return Enumerable.Range(0, ThemeData.instance.GetThemeCount()).Select(i => ThemeData.instance.GetThemeInfo(i));
        }

        [Fact]
        public void CannonsAndThemesHoldTheIdsTheCodeUsesAndEveryThemeHasColours()
        {
            SaveTests.Restart(keepSave: false);
            foreach (string id in new[] { "Default", "Tank", "Spaceship", "Space" })
            {
                Assert.NotNull(CannonData.instance.GetCannonInfo(id));
            }
            Assert.True(CannonData.instance.GetCannonInfo("Default").unlocked);
            foreach (string id in new[] { "Mountain", "Moon", "Neon", "Confetti", "Splatter" })
            {
                Assert.NotNull(ThemeData.instance.GetThemeInfo(id));
            }
            Assert.Contains(Themes(), theme => theme.themeId.StartsWith("Candy_"));
            Color mountain = ThemeManager.instance.backgroundColor;
            foreach (ThemeInfo theme in Themes())
            {
                // An id missing from the colours falls back to Mountain.
                ThemeManager.instance.SwitchToTheme(theme.themeId, true);
                Assert.Equal(theme.themeId, Settings.instance.activeTheme);
                theme.GetCurrentValue();
            }
            Assert.NotEqual(mountain, ThemeManager.instance.backgroundColor);
            Assert.DoesNotContain("WARNING", GameRun.Log.ToString());
        }

        [Fact]
        public void EveryLanguageHoldsEveryTextTheCodeAsksFor()
        {
            SaveTests.Restart(keepSave: false);
            string[] keys = ("BEST_SCORE BONUS_COINS BOSS_FIGHT BUY CLAIM COINS COLLECT CONFIRM DAILY_RECORD DOUBLE " +
                "DOUBLE_CHEST EARNED_WHILE_AWAY EXTRA_CANNON EXTRA_LIFE FEVER FIRE_FREQUENCE FIRE_FREQUENCE_VALUE " +
                "FIRE_POWER FREE FREEZE GHOST LANGUAGE LEVEL LEVEL_CLEARED LEVEL_COMPLETED MAX NEW NEW_RECORD NO " +
                "OFFLINE_EARNINGS OK PAUSED RANDOM RESIDUE RETRY SESSION_RECORD SHIELD SKINS SPLIT SWIPE_TO_SHOOT " +
                "TAP_TO_CONTINUE UNLOCK UPGRADE UPGRADE_YOUR_CANNON VIEW YES YOU_EARNED").Split(' ');
            // Formatted with string.Format; a theme's text is formatted with its unlock value.
            string[] formatted = new[] { "BEST_SCORE", "FIRE_FREQUENCE_VALUE", "LEVEL", "LEVEL_CLEARED", "LEVEL_COMPLETED" }
                .Concat(Themes().Select(theme => theme.textId.ToUpper())).ToArray();
            foreach (string language in TextManager.languages)
            {
                Assert.True(TextManager.GetInstance().LoadLanguage(language), language);
                Dictionary<string, object> texts = (Dictionary<string, object>)MiniJsonExtensions.dictionaryFromJson(
                    Resources.Load<TextAsset>("Languages/" + language).text)[language];
                string[] missing = keys.Concat(formatted).Where(key => !texts.ContainsKey(key)).ToArray();
                Assert.True(missing.Length == 0, language + " lacks " + string.Join(" ", missing));
                string[] unformatted = formatted.Where(key => !((string)texts[key]).Contains("{0}")).ToArray();
                Assert.True(unformatted.Length == 0, language + " has no {0} in " + string.Join(" ", unformatted));
            }
        }

        [Fact]
        public void EveryPathTheCodeLoadsResolves()
        {
            SaveTests.Restart(keepSave: false);
            // Each prefab with the component its loader takes from it.
            List<KeyValuePair<string, Type>> prefabs = new List<KeyValuePair<string, Type>>();
            foreach (string path in Enumerable.Range(1, 6).Select(i => "Prefabs/Ball/Ball_0" + i))
            {
                prefabs.Add(new KeyValuePair<string, Type>(path, typeof(BallObject)));
            }
            foreach (string path in new[] { "Coins/Coins_0", "Coins/Coins_1", "Coins/Coins_2", "PowerUp/Shield", "PowerUp/Freeze",
                "PowerUp/Split", "PowerUp/Coins2", "PowerUp/Satellite", "PowerUp/Laser" })
            {
                prefabs.Add(new KeyValuePair<string, Type>("Prefabs/" + path, typeof(Coin3DObject)));
            }
            prefabs.Add(new KeyValuePair<string, Type>("Prefabs/Particle/BallDust", typeof(ParticleManager)));
            prefabs.Add(new KeyValuePair<string, Type>("Prefabs/Particle/BallExplosion", typeof(ParticleManager)));
            prefabs.Add(new KeyValuePair<string, Type>("Prefabs/UI/BallLabel", typeof(BallLabel)));
            prefabs.Add(new KeyValuePair<string, Type>("Prefabs/UI/BallOutline", typeof(BallOutline)));
            prefabs.Add(new KeyValuePair<string, Type>("Prefabs/UI/Coin2DObject", typeof(Coin2DObject)));
            prefabs.Add(new KeyValuePair<string, Type>("Prefabs/Bullet/Tank01@Bullet", typeof(BulletObject)));
            foreach (string id in new[] { "Default", "Tank", "Spaceship", "Space" })
            {
                CannonInfo cannon = CannonData.instance.GetCannonInfo(id);
                prefabs.Add(new KeyValuePair<string, Type>(cannon.prefabPath, typeof(CannonObject)));
                prefabs.Add(new KeyValuePair<string, Type>(cannon.bulletPath, typeof(BulletObject)));
            }
            foreach (ThemeInfo theme in Themes())
            {
                prefabs.Add(new KeyValuePair<string, Type>(theme.scenePrefab, typeof(Transform)));
                Assert.True(Resources.Load<Material>(theme.skybox) != null, theme.skybox);
            }
            foreach (KeyValuePair<string, Type> prefab in prefabs)
            {
                GameObject loaded = Resources.Load<GameObject>(prefab.Key);
                Assert.True(loaded != null && loaded.GetComponent(prefab.Value) != null, prefab.Key);
            }
        }
    }
}

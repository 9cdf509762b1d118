using JalneRen;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        [Fact]
        public void SettingsSurviveASaveAndAFreshLoad()
        {
            Settings.instance.Reset();
            Settings.instance.language = "ChineseSimplified";
            Settings.instance.soundFxOn = false;
            Settings.instance.Save();
            Settings.instance.Load();
            Assert.Equal("ChineseSimplified", Settings.instance.language);
            Assert.False(Settings.instance.soundFxOn);
        }

        [Fact]
        public void UnreadableSettingsFallBackToDefaults()
        {
            PlayerPrefs.SetString("Settings", "not saved data");
            Settings.instance.Load();
            Assert.True(Settings.instance.soundFxOn);
            Assert.Equal(string.Empty, Settings.instance.language);
        }
    }
}

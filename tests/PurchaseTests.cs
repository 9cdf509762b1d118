/*
 * Checks that the no-ads button makes the player VIP only once the store reports payment. The
 * first click logs the attempt and an unpaid purchase and changes nothing. The second click, made
 * while the store is set to pay, sets isVip and hides the button. The flag is then read back from
 * the kept save.
 */
using Example;
using JalneRen;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PurchaseTests
    {
        [Fact]
        public void NoAdsClickMakesThePlayerVipOnlyWhenTheStorePays()
        {
            Commands commands = GameRun.Start();
            GameObject noAdsButton = GameObject.Find("MainUI/Object/noAdsButton");
            commands.Run("click MainUI/Object/noAdsButton");
            Assert.Contains("SDKManager.CommonLog click_no_ads_log", GameRun.Log.ToString());
            Assert.Contains("AppStore.Purchase no_ads unpaid", GameRun.Log.ToString());
            Assert.False(Stats.instance.isVip);
            Assert.True(noAdsButton.activeSelf);
            // The store's paid flag is set only inside try and cleared in finally, so a failing
            // click cannot leave later tests with a store that always pays.
            try
            {
                AppStore.SetPaidForTest(true);
                commands.Run("click MainUI/Object/noAdsButton");
            }
            finally
            {
                AppStore.SetPaidForTest(false);
            }
            Assert.True(Stats.instance.isVip);
            Assert.False(noAdsButton.activeSelf);
            // Resets with the save kept and reloads Stats, so isVip is checked from storage rather
            // than from memory.
            GameRun.Reset(keepSave: true);
            Stats.instance.Load();
            Assert.True(Stats.instance.isVip);
        }
    }
}

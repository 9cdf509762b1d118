/*
 * Offline-earnings upgrade tab. It builds a caption and a value label in a vertical spacer and
 * adds an offline upgrade button, and Tab.CreateContent then positions them and hooks the click.
 * UpdateContents shows the earnings rate as a percentage, lays out the labels left and the button
 * right, and shows the shine when the upgrade is affordable and the tab is enabled. A purchase
 * increments Stats.offlineUpgradesBought.
 */
using UnityEngine;

namespace JalneRen
{
    public class TabOffline : Tab
    {
        public TabOffline(string tabElementName, float tabX, float pageWidth, float pageHeight, UnityEngine.Color tabColor) : base(tabElementName, tabX, pageWidth, pageHeight, tabColor)
        {
        }

        public override void CreateContent()
        {
            _infoSpacer = new FSpacer(FSpacerType.Vertical, false);
            _infoSpacer.spacing = Defines.GUI_SPACING * 2.0f;
            _infoSpacer.y = Core.safeAreaBottom * 0.5f;

            _labelText = new NMLabel(Assets.font, TextManager.GetInstance().GetText("OFFLINE_EARNINGS"), Defines.textFontSizeTiny, -1, -1);
            _labelText.shouldDestroyOnRemoveFromStage = false;
            _infoSpacer.AddChild(_labelText);

            _labelValue = new NMLabel(Assets.font, "0", Defines.textFontSize, -1, -1);
            _labelValue.shouldDestroyOnRemoveFromStage = false;
            _infoSpacer.AddChild(_labelValue);

            _infoSpacer.UpdatePositions();

            AddChild(_infoSpacer);

            _buttonUpgrade = new ButtonUpgrade(ButtonUpgradeModes.Offline, _tabColor);
            AddChild(_buttonUpgrade);

            // Placed last because the base reads _infoSpacer and _buttonUpgrade, both created
            // above.
            base.CreateContent();
        }

        public override long GetPriceForUpgrade()
        {
            return (Stats.instance.CalcCurrentOfflineUpgradePrice(true));
        }

        public override void UpgradeBought()
        {
            // Incremented ahead of the price deduction in Tab.UpgradeDone; the new count becomes
            // the progression event's score.
            Stats.instance.offlineUpgradesBought++;
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "offlineUpgrade", Stats.instance.offlineUpgradesBought);
        }

        public override void UpdateContents()
        {
            _labelText.text = TextManager.GetInstance().GetText("OFFLINE_EARNINGS");
            // Base hourly offline rate plus a fixed step per upgrade, times 100 and rounded: a sum
            // of 0.75 reads "75%".
            int power = Mathf.RoundToInt((Core.initialOfflineCoinsPerHour + Stats.instance.offlineUpgradesBought * Core.additionalOfflineCoinsPerUpgrade) * 100f);
            _labelValue.text = string.Format("{0}%", power);

            _infoSpacer.UpdatePositions();
            // Each label's left edge sits four GUI spacings inside the tab's left edge; with width
            // 600 and a label 120 wide, x is -300 + 60 + 4 spacings. The button gets the mirrored
            // right-edge offset.
            _labelText.x = (0 - width) * 0.5f + _labelText.width * 0.5f + Defines.GUI_SPACING * 4.0f;
            _labelValue.x = (0 - width) * 0.5f + _labelValue.width * 0.5f + Defines.GUI_SPACING * 4.0f;
            _buttonUpgrade.UpdateLabels();
            _buttonUpgrade.x = width * 0.5f - _buttonUpgrade.width * 0.5f - Defines.GUI_SPACING * 4.0f;

            // Shine for upgrade availability
            _buttonShineAnimation.isVisible = _buttonUpgrade.canAffordUpgrade && _enabled;
        }

        public override void TabOpened()
        {
            base.TabOpened();
            MainUI.Instance.SetTabSelect(this, true);
        }

        public override void TabClosed()
        {
            base.TabClosed();
            MainUI.Instance.SetTabSelect(this, false);
        }
    }
}

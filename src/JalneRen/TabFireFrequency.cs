/*
 * Fire-frequency upgrade tab. It builds a caption and a value label in a vertical spacer plus a
 * frequency upgrade button, then lets Tab.CreateContent place them and hook the click.
 * UpdateContents refreshes the text and layout and shows the shine when the upgrade is affordable
 * and the tab is enabled. A purchase increments Stats.bulletFrequencyUpgradesBought, which drives
 * the displayed value.
 */
namespace JalneRen
{
    public class TabFireFrequency : Tab
    {
        public TabFireFrequency(string tabElementName, float tabX, float pageWidth, float pageHeight, UnityEngine.Color tabColor) : base(tabElementName, tabX, pageWidth, pageHeight, tabColor)
        {
        }

        public override void CreateContent()
        {
            _infoSpacer = new FSpacer(FSpacerType.Vertical, false);
            _infoSpacer.spacing = Defines.GUI_SPACING * 2.0f;
            _infoSpacer.y = Core.safeAreaBottom * 0.5f;

            _labelText = new NMLabel(Assets.font, TextManager.GetInstance().GetText("FIRE_FREQUENCE"), Defines.textFontSizeTiny, -1, -1);
            _labelText.shouldDestroyOnRemoveFromStage = false;
            _infoSpacer.AddChild(_labelText);

            _labelValue = new NMLabel(Assets.font, "0m", Defines.textFontSize, -1, -1);
            _labelValue.shouldDestroyOnRemoveFromStage = false;
            _infoSpacer.AddChild(_labelValue);

            _infoSpacer.UpdatePositions();

            AddChild(_infoSpacer);

            _buttonUpgrade = new ButtonUpgrade(ButtonUpgradeModes.Bullet_Frequency, _tabColor);
            AddChild(_buttonUpgrade);

            // Called last, because the base positions _infoSpacer and _buttonUpgrade, which must
            // already exist.
            base.CreateContent();
        }

        public override long GetPriceForUpgrade()
        {
            return Stats.instance.CalcCurrentBulletFrequencePrice(true);
        }

        public override void UpgradeBought()
        {
            // Increments before Tab.UpgradeDone deducts the captured price; the new count is
            // reported as the progression score.
            Stats.instance.bulletFrequencyUpgradesBought++;
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "bulletFrequencyUpgrade", Stats.instance.bulletFrequencyUpgradesBought);
        }

        public override void UpdateContents()
        {
            _labelText.text = TextManager.GetInstance().GetText("FIRE_FREQUENCE");
            // Unlike the sibling tabs, this shows a plain count rather than a percentage: the base
            // frequency plus one per upgrade, filled into a localized template. Three upgrades
            // over a base of 2 pass 5.
            _labelValue.text = string.Format(TextManager.GetInstance().GetText("FIRE_FREQUENCE_VALUE"), Stats.instance.bulletFrequencyUpgradesBought + Core.initialFireFrequency);

            _infoSpacer.UpdatePositions();
            // Both labels sit four GUI spacings in from the left edge; for width 600 and a label
            // 80 wide, x is -300 + 40 + 4 spacings. The button mirrors this on the right.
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

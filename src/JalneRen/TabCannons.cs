/*
 * Cannon tab with no page content. It builds no page-covering button, hides the background, and
 * does nothing on open or close. Its shine shows while locked cannons remain and the current
 * cannon price fits the coin balance.
 */
namespace JalneRen
{
    public class TabCannons : Tab
    {
        public TabCannons(string tabElementName, float tabX, float pageWidth, float pageHeight, UnityEngine.Color tabColor) : base(tabElementName, tabX, pageWidth, pageHeight, tabColor, false)
        {
        }

        public override void CreateContent()
        {
            _background.isVisible = false;
        }

        public override void UpdateContents()
        {
            _buttonShineAnimation.isVisible = CannonData.instance.CountCannonsLeftToUnlock() > 0 && Stats.instance.CalcCurrentCannonPrice() <= Stats.instance.coinsBalance;
        }

        public override void TabOpened()
        {
        }

        public override void TabClosed()
        {
        }
    }
}

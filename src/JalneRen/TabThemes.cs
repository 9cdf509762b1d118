/*
 * Theme tab with no page content: no page-covering button, a hidden background, and no art change
 * on open or close. Its shine shows while an unlocked theme remains unselected.
 */
namespace JalneRen
{
    public class TabThemes : Tab
    {
        public TabThemes(string tabElementName, float tabX, float pageWidth, float pageHeight, UnityEngine.Color tabColor) : base(tabElementName, tabX, pageWidth, pageHeight, tabColor,false)
        {
        }

        public override void CreateContent()
        {
            _background.isVisible = false;
        }

        public override void UpdateContents()
        {
            _buttonShineAnimation.isVisible = ThemeData.instance.HasUnselectedUnlockedThemes();
        }

        public override void TabOpened()
        {
        }

        public override void TabClosed()
        {
        }
    }
}

/*
 * Runs a full-screen shop with two tabs, themes and cannons, each backed by a scrolling list. The
 * constructor builds a container for the active list, a top bar with an unlocked counter, a tab
 * bar and a close button, then creates both lists and shows the requested tab. Switching tabs
 * moves one list on screen, parks the other off-screen and hidden, and tells ShopUI which page is
 * showing. Theme changes recolour the header and tabs while the shop is on stage. Buying a cannon
 * refreshes the unlocked counter.
 */
using UnityEngine;

namespace JalneRen
{
    public class DialogShop : Dialog
    {
        public static DialogShop instance = null;
        private FSpacer _headerSpacer;
        private NMLabel _headerLabel;
        private FSpacer _unlockedSpacer;
        private FSprite _unlockedBadge;
        private NMLabel _labelUnlocked;
        private FSprite _headerBackground;
        private TabManager _tabManager;
        private Tab _tabThemes;
        private Tab _tabCannons;
        private FSpacer _tabSpacer;
        private FSprite _tabBarBackground;
        private FButton _buttonClose;
        /// <summary>
        /// Added as the first child in the constructor, so the lists inside it sit beneath the
        /// header, tab bar and close button added later.
        /// </summary>
        private FContainer _activeContent;
        private ThemesList _themesList;
        private CannonList _cannonsList;
        /// <summary>
        /// The tab currently shown. It is set from the constructor argument and then by
        /// ThemePageClick and CannonPageClick.
        /// </summary>
        private DialogShopTabs _currentTab;

        public DialogShop(DialogShopTabs tabToOpen) : base("DialogShop")
        {
            GameRoomMgr.Instance.AddFNode(this);
            instance = this;
            this._activeContent = new FContainer();
            this.AddChild(this._activeContent);
            _currentTab = tabToOpen;
            CreateTopBar();
            CreateTabBar();
            CreateCloseButton();
            // Combined height of the header and tab-strip backgrounds, handed to both lists. This
            // is why CreateTopBar and CreateTabBar must run before the lists are created.
            float headerSize = this._headerBackground.height + this._tabBarBackground.height;
            CreateThemesList(headerSize);
            CreateCannonsList(headerSize);
            Tab tabTarget = this._tabThemes;
            if (tabToOpen == DialogShopTabs.Cannons)
            {
                tabTarget = this._tabCannons;
            }
            // The tab manager is switched to the requested tab, and the content is switched
            // separately to match it.
            this._tabManager.SwitchToTab(tabTarget);
            SwitchToContent(_currentTab);
            // These handlers are attached after the initial switch, so building the dialog does
            // not run the click methods through them.
            this._tabThemes.TabPressed += delegate (Tab tab)
            {
                ThemePageClick();
            };
            this._tabCannons.TabPressed += delegate (Tab tab)
            {
                CannonPageClick();
            };
            // Tints the backdrop with the opening tab's colour moved 75% toward white. Pure red
            // (1, 0, 0) becomes (1, 0.75, 0.75). UpdateBackgroundColor applies the same blend on
            // later tab clicks.
            this._darkenColor = UnityEngine.Color.Lerp(tabTarget.tabColor, UnityEngine.Color.white, 0.75f);
            this._darkenAlpha = 1f;
            UpdateColors();
        }

        public ThemesList themesList
        {
            get
            {
                return this._themesList;
            }
        }

        public CannonList cannonsList
        {
            get
            {
                return this._cannonsList;
            }
        }

        public string headerLabelStr
        {
            get
            {
                if (this._headerLabel != null)
                {
                    return this._headerLabel.text;
                }
                return string.Empty;
            }
        }

        public string labelUnlockedStr
        {
            get
            {
                if (this._labelUnlocked != null)
                {
                    return this._labelUnlocked.text;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Handles a backdrop that is either an FButton, whose sprite is tinted, or a plain
        /// FSprite. Any other type of node is left unchanged.
        /// </summary>
        private void UpdateBackgroundColor(UnityEngine.Color c)
        {
            if (_darkener is FButton)
            {
                FButton darkenerButton = _darkener as FButton;
                darkenerButton.sprite.color = UnityEngine.Color.Lerp(c, UnityEngine.Color.white, 0.75f);
            }else if(_darkener is FSprite){
                FSprite darkenerSprite = _darkener as FSprite;
                darkenerSprite.color = UnityEngine.Color.Lerp(c, UnityEngine.Color.white, 0.75f);
            }
        }

        /// <summary>
        /// Moves the list container in front of the backdrop so the lists are not hidden behind it.
        /// The theme subscription made here is removed in HandleRemovedFromStage.
        /// </summary>
        public override void HandleAddedToStage()
        {
            ThemeManager.instance.ThemeSwitched += UpdateColors;
            if (_darkener != null && _activeContent != null)
            {
                _activeContent.MoveInFrontOfOtherNode(_darkener);
            }
            base.HandleAddedToStage();
        }

        public override void HandleRemovedFromStage()
        {            
            ThemeManager.instance.ThemeSwitched -= UpdateColors;
            base.HandleRemovedFromStage();
        }

        /// <summary>
        /// Depends on the header, tab bar and close button existing, so it can only run after the
        /// constructor has built them.
        /// </summary>
        private void UpdateColors() {
            _headerLabel.color = ThemeManager.instance.headerColor;
            _headerBackground.color = ThemeManager.instance.dialogColor;
            _tabBarBackground.color = ThemeManager.instance.dialogColor;
            _buttonClose.SetColors(ThemeManager.instance.headerColor, ThemeManager.instance.gameOverHightLightColor);
            _tabThemes.UpdateContents();
            _tabCannons.UpdateContents();
        }

        private void CreateThemesList(float headerSize)
        { 
            _themesList = new ThemesList(headerSize);
            this._activeContent.AddChild(_themesList);
        }

        private void CreateCannonsList(float headerSize)
        {
            _cannonsList = new CannonList(headerSize);
            this._activeContent.AddChild(_cannonsList);
            // Recomputes the unlocked counter from cannons and themes together. For example, 3 of
            // 10 cannons plus 5 of 12 themes gives "8/22". The label is then re-laid out, and the
            // cannon tab is refreshed if it exists.
            _cannonsList.CannonBought += delegate ()
            {
                string unlockedStr = string.Format("{0}/{1}", CannonData.instance.CountUnlockedCannons()+ ThemeData.instance.CountUnlockedThemes(), CannonData.instance.GetCannonCount()+ ThemeData.instance.GetThemeCount());
                this._labelUnlocked.text = unlockedStr;
                this._unlockedSpacer.UpdatePositions();
                if (_tabCannons != null) {
                    _tabCannons.UpdateContents();
                }
            };
        }

        /// <summary>
        /// Hides both lists by moving them to x = -1000 and making them invisible, then shows only
        /// the one matching newContent and reports its page to ShopUI: 1 for themes, 2 for cannons.
        /// If that list or the container is missing, or the value matches neither case, both stay
        /// hidden.
        /// </summary>
        private void SwitchToContent(DialogShopTabs newContent)
        {
            if (_themesList != null)
            {
                _themesList.x = -1000f;
                _themesList.isVisible = false;
            }
            if (_cannonsList != null)
            {
                _cannonsList.x = -1000f;
                _cannonsList.isVisible = false;
            }
            switch (newContent)
            {
                case DialogShopTabs.Themes:
                    {
                        if (_themesList != null && _activeContent != null)
                        {
                            _themesList.x = 0f;
                            _themesList.isVisible = true;       
                            ShopUI.Instance.ChangePage(1);
                        }
                        break;
                    }                
                case DialogShopTabs.Cannons:
                    {
                        if (_cannonsList != null && _activeContent != null)
                        {
                            _cannonsList.x = 0f;
                            _cannonsList.isVisible = true;
                            ShopUI.Instance.ChangePage(2);
                        }                        
                        break;
                    }                
            }
        }

        private void CreateTopBar()
        {
            this._headerSpacer = new FSpacer(FSpacerType.Vertical, false);
            this._headerSpacer.spacing = Defines.GUI_SPACING;
            this._headerSpacer.marginLeft = 10f;
            this._headerSpacer.marginRight = 10f;
            this._headerSpacer.marginBottom = Defines.GUI_SPACING;
            // Reserves space above the title for the coin bar, the top safe area and four spacing
            // units, so the title sits below them.
            AddDummy(CoinBar.instance.height + Core.safeAreaTop + Defines.GUI_SPACING*4f, this._headerSpacer);
            this._headerLabel = new NMLabel(Assets.font, TextManager.GetInstance().GetText("SKINS"), Defines.textFontSizeHeader);
            this._headerSpacer.AddChild(this._headerLabel);
            this._unlockedSpacer = new FSpacer(FSpacerType.Horizontal, false);
            this._unlockedSpacer.spacing = Defines.GUI_SPACING;
            this._unlockedBadge = new FSprite("Lock_Tiny_Open");
            this._unlockedBadge.y = 3f;
            this._unlockedBadge.color = ThemeManager.instance.dialogTextColor;
            this._unlockedSpacer.AddChild(this._unlockedBadge);
            // The same "unlocked/total" sum of cannons and themes that the CannonBought handler
            // recomputes.
            string unlockedStr = string.Format("{0}/{1}", CannonData.instance.CountUnlockedCannons()+ ThemeData.instance.CountUnlockedThemes(), CannonData.instance.GetCannonCount()+ ThemeData.instance.GetThemeCount());
            this._labelUnlocked = new NMLabel(Assets.font, unlockedStr, Defines.textFontSize);
            this._labelUnlocked.color = ThemeManager.instance.dialogTextColor;
            this._unlockedSpacer.AddChild(this._labelUnlocked);
            this._unlockedSpacer.UpdatePositions();
            this._headerSpacer.AddChild(this._unlockedSpacer);
            this._headerSpacer.UpdatePositions();
            base.AddChild(this._headerSpacer);
            // The header background is sized only after the header has been laid out, so its
            // height matches the header's measured height. It is drawn behind the header's labels.
            this._headerBackground = new FSprite("Blank");
            this._headerBackground.width = Core.guiWidth;
            this._headerBackground.height = this._headerSpacer.height;
            this._headerSpacer.AddStaticChild(this._headerBackground);
            this._headerBackground.MoveToBack();
            // Aligns the header's top edge with the top of the screen. With guiHalfHeight 480 and
            // a header 200 high, y = 380, so the header spans 280 to 480.
            this._headerSpacer.y = Core.guiHalfHeight - this._headerSpacer.halfHeight;

            
        }

        private void CreateTabBar()
        {
            this._tabSpacer = new FSpacer(FSpacerType.Horizontal, false);
            // Each tab page gets the screen height left below the header.
            float pageHeight = Core.guiHeight - this._headerSpacer.height;
            this._tabThemes = new TabThemes("Button_Theme", -Core.guiHalfWidth + Defines.GUI_SPACING, Core.guiWidth, pageHeight, RXColor.GetColorFromHex(0xFF5A00));
            this._tabThemes.CreateContent();
            this._tabSpacer.AddChild(this._tabThemes);
            // The cannons tab starts half a themes-tab width past the themes tab's x position.
            this._tabCannons = new TabCannons("Button_Cannons", this._tabThemes.tabX + this._tabThemes.tabWidth * 0.5f, Core.guiWidth, pageHeight, RXColor.GetColorFromHex(0xCA07E8));
            this._tabCannons.CreateContent();
            this._tabSpacer.AddChild(this._tabCannons);
            this._tabManager = new TabManager();
            this._tabManager.AddTab(this._tabThemes);
            this._tabManager.AddTab(this._tabCannons);
            this._tabCannons.MoveToFront();
            // Places the tab spacer from the bottom of the screen using the cannons tab's height
            // and button height. The strip background is then raised by half a tab-button height
            // above the tab's centre.
            this._tabSpacer.y = -Core.guiHalfHeight + this._tabCannons.height * 0.5f - this._tabCannons.tabButtonHeight;
            this._tabBarBackground = new FSprite("Blank");
            this._tabBarBackground.y = this._tabCannons.height * 0.5f + this._tabCannons.tabButtonHeight * 0.5f;
            this._tabBarBackground.width = Core.guiWidth;
            this._tabBarBackground.height = this._tabThemes.tabButtonHeight;
            this._tabSpacer.AddStaticChild(this._tabBarBackground);
            this._tabBarBackground.MoveToBack();
            base.AddChild(this._tabSpacer);
            // Moved behind everything else in the dialog, so the header and close button draw over
            // the tab pages.
            this._tabSpacer.MoveToBack();
        }

        private void CreateCloseButton()
        {
            this._buttonClose = new FButton("Button_Close");
            // Right-aligns the close button one spacing unit in from the screen edge and centres
            // it vertically on the tab-button strip just under the header. It uses
            // _headerBackground and _tabThemes, so it must be called after CreateTopBar and
            // CreateTabBar.
            this._buttonClose.x = Core.guiWidth * 0.5f - this._buttonClose.sprite.width - Defines.GUI_SPACING;
            this._buttonClose.y = Core.guiHalfHeight - this._headerBackground.height - this._tabThemes.tabButtonHeight * 0.5f;
            AddChild(this._buttonClose);
            this._buttonClose.SignalRelease += delegate (FButton a)
            {
                CloseClick();
            };
            
        }

        /// <summary>
        /// The themes list scrolls only while it is on stage. The cannons list scrolls whenever it
        /// exists, even while parked off-screen.
        /// </summary>
        public override void HandleUpdate()
        {
            base.HandleUpdate();
            if (this._themesList.stage != null)
            {
                this._themesList.UpdateScroll();
            }
            if (this._cannonsList != null)
            {
                this._cannonsList.UpdateScroll();
            }
        }

        public void CloseClick()
        {
            Hide(DialogAnimations.SlideRight);
        }

        public override void StartClose()
        {
            base.StartClose();
            ShopUI.Instance.CloseUI();
        }

        public override void StartOpen()
        {
            base.StartOpen();
            ShopUI.Instance.OpenUI();
        }

        /// <summary>
        /// Tints the backdrop with the tab's colour, then shows its list. CannonPageClick does the
        /// same for cannons.
        /// </summary>
        public void ThemePageClick()
        {
            UpdateBackgroundColor(_tabThemes.tabColor);
            _currentTab = DialogShopTabs.Themes;
            SwitchToContent(_currentTab);
        }

        public void CannonPageClick()
        {
            UpdateBackgroundColor(_tabCannons.tabColor);
            _currentTab = DialogShopTabs.Cannons;
            SwitchToContent(_currentTab);
        }
    }
}

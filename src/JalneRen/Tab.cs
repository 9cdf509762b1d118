/*
 * Builds one tabbed page of the upgrade menu: a page background, a clickable tab drawn above the
 * page's top edge, a shine animation and a particle system for purchase sparkles. Subclasses fill
 * the page in CreateContent, refresh it in UpdateContents, and supply the price and the
 * bookkeeping for one upgrade. A press on the tab runs UpdateContents, brings the tab forward,
 * calls TabOpened and raises TabPressed so a listener can close the other tabs. A press on the
 * upgrade button runs TabUpgradeClick, which checks funds, plays a pitch-rising click, and
 * completes the purchase either at once or, for a free upgrade, after a rewarded video.
 */
using UnityEngine;

namespace JalneRen
{
    public class Tab : FSpacer
    {
        public delegate void TabEventHandler(Tab tab);
        /// <summary>
        /// Raised by TabButtonPressed after the tab has opened. The button sound plays only when
        /// something is subscribed.
        /// </summary>
        public event TabEventHandler TabPressed;

        public bool enabled
        {
            get { return _enabled; }
        }

        public float tabX
        {
            get { return _tab.x; }
        }

        public float tabWidth
        {
            get { return _tab.width; }
        }

        public float tabHeight
        {
            get { return _tab.height; }
        }

        public float tabButtonHeight
        {
            get { return _tabButton.sprite.height; }
        }

        public Color tabColor
        {
            get { return _tabColor; }
        }

        public NMLabel labelText
        {
            get { return _labelText; }
        }

        public NMLabel labelValue
        {
            get { return _labelValue; }
        }

        public ButtonUpgrade buttonUpgrade
        {
            get { return _buttonUpgrade; }
        }

        /// <summary>
        /// Adds the tab's own offset to the button's local position, which gives the button's
        /// position in the tab's parent coordinates.
        /// </summary>
        public Vector2 upgradeButtonPos
        {
            get
            {
                return new Vector2(_buttonUpgrade.x + x, _buttonUpgrade.y + y);
            }
        }

        protected FSprite _tabBackground;
        protected FSprite _tabBackgroundSelected;
        private FSprite _tab;
        private FSprite _badge;
        protected FSprite _background;
        protected FSprite _topBorder;

        protected ButtonShineAnimation _buttonShineAnimation;

        /// <summary>
        /// Vertical shift applied to the tab artwork, the shine and the hit button, relative to the
        /// invisible _tab sprite.
        /// </summary>
        private float tabButtonOffset = -5f;
        private FButton _pageButton;
        protected FButton _tabButton;

        protected FSpacer _infoSpacer;
        protected NMLabel _labelText;
        protected NMLabel _labelValue;
        protected ButtonUpgrade _buttonUpgrade;
        protected Color _tabColor;
        protected bool _enabled = true;
        /// <summary>
        /// Price captured by TabUpgradeClick before the purchase. UpgradeDone deducts this value,
        /// so the cost charged is that of the level just bought, even after UpgradeBought has
        /// advanced the counter.
        /// </summary>
        protected long _price;

        private ParticleSystems _particleSystem;
        /// <summary>
        /// Time of the previous accepted upgrade click, and the number of clicks that followed
        /// within 0.25 seconds. Together they raise the pitch of the upgrade sound.
        /// </summary>
        private double _lastUpgradeTime = 0;
        private int _upgradeCombo = 0;

        public Tab(string tabElementName, float tabX, float pageWidth, float pageHeight, Color tabColor, bool pageShouldEatClick = true) : base(FSpacerType.Horizontal, false)
        {
            _tabColor = tabColor;
            _background = new FSprite("Tab_Bottom");
            _background.width = pageWidth;
            _background.height = pageHeight;
            _background.color = Color.Lerp(tabColor, Color.white, 0.75f);
            AddChild(_background);
            UpdatePositions();

            // Thin strip along the page's top edge in the full tab color. It is created hidden.
            _topBorder = new FSprite("Blank");
            _topBorder.y = pageHeight * 0.5f;
            _topBorder.width = pageWidth;
            _topBorder.height = 5;
            _topBorder.color = tabColor;
            _topBorder.isVisible = false;
            AddStaticChild(_topBorder);

            // A button the size of the page, laid over the background, with no handler attached.
            // It is created only when pageShouldEatClick is true.
            if (pageShouldEatClick)
            {
                _pageButton = new FButton("Empty");
                _pageButton.sprite.width = _background.width;
                _pageButton.sprite.height = _background.height;

                _pageButton.x = _background.x;
                _pageButton.y = _background.y;

                AddStaticChild(_pageButton);
            }

            // _tab is never shown; the other tab parts copy its size and position. tabX is its
            // left edge: with tabX 40 and a tab 120 wide, the centre lands at 100. Its y puts its
            // bottom edge on the page's top edge, because the page is centred on the origin.
            _tab = new FSprite("Tab");
            _tab.color = tabColor;
            _tab.x = tabX + _tab.width * 0.5f;
            _tab.y = pageHeight * 0.5f + _tab.height * 0.5f;
            AddStaticChild(_tab);
            _tab.isVisible = false;

            // The normal and selected artwork share one spot and are swapped by TabOpened and
            // TabClosed. Both are moved behind the other children.
            _tabBackground = new FSprite("Tab_Nomarl");
            _tabBackground.x = tabX + _tab.width * 0.5f;
            _tabBackground.y = pageHeight * 0.5f + _tab.height * 0.5f + tabButtonOffset;
            AddStaticChild(_tabBackground);
            _tabBackground.MoveToBack();

            _tabBackgroundSelected = new FSprite("Tab_Select");
            _tabBackgroundSelected.x = tabX + _tab.width * 0.5f;
            _tabBackgroundSelected.y = pageHeight * 0.5f + _tab.height * 0.5f + tabButtonOffset;
            AddStaticChild(_tabBackgroundSelected);
            _tabBackgroundSelected.MoveToBack();
            _tabBackgroundSelected.isVisible = false;

            // Icon named by tabElementName, tinted with the theme text color and placed 5 units
            // below the tab centre.
            _badge = new FSprite(tabElementName);
            _badge.x = _tab.x;
            _badge.y = _tab.y - 5;
            _badge.color = ThemeManager.instance.textColor;
            AddStaticChild(_badge);

            _buttonShineAnimation = new ButtonShineAnimation("Tab_Shine_", 8);
            AddStaticChild(_buttonShineAnimation);
            _buttonShineAnimation.x = _tab.x;
            _buttonShineAnimation.y = _tab.y + tabButtonOffset;

            // Invisible hit area the size of _tab; its release signal is what opens the tab.
            _tabButton = new FButton("Empty");
            _tabButton.sprite.width = _tab.width;
            _tabButton.sprite.height = _tab.height;
            _tabButton.x = _tab.x;
            _tabButton.y = _tab.y + tabButtonOffset;
            AddStaticChild(_tabButton);

            _particleSystem = new ParticleSystems(16, 16);

            _tabButton.SignalRelease += TabButtonPressed;

            // The labels don't exist yet, so this call does nothing here. It takes effect at the
            // end of CreateContent and on every theme switch.
            UpdateColors();

            ThemeManager.instance.ThemeSwitched += UpdateColors;
        }

        /// <summary>
        /// Sets both labels to white whatever the theme. The null check lets it run before
        /// CreateContent and on tabs that never build labels, and it assumes _labelValue exists
        /// whenever _labelText does.
        /// </summary>
        public void UpdateColors()
        {
            if (_labelText != null)
            {
                _labelText.color = Color.white;
                _labelValue.color = Color.white;
            }
        }

        /// <summary>
        /// Spawns a sparkle burst at a point in this tab's local coordinates. The particles advance
        /// only while Update is registered, which is while the tab is on stage.
        /// </summary>
        public void AddParticleBlast(float xPos, float yPos)
        {
            ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Particles/Sparkle", this);
            Effects.InitEmitter_Medal_Star_Blast(emitter, new Vector2(xPos, yPos), 25);
        }

        /// <summary>
        /// Per-frame particle updates follow stage membership: they are registered here and dropped
        /// in HandleRemovedFromStage.
        /// </summary>
        public override void HandleAddedToStage()
        {
            base.HandleAddedToStage();
            ListenForUpdate(Update);
        }

        public override void HandleRemovedFromStage()
        {
            RemoveListenForUpdate();
            base.HandleRemovedFromStage();
        }

        /// <summary>
        /// Must run after a subclass has created _infoSpacer and _buttonUpgrade, which is why
        /// subclasses call it last. It puts both at one height near the page top: for a page 800
        /// high and a spacer 100 high, y is 400 - 50 - 25 minus three GUI spacings. Each call adds
        /// another release handler to the upgrade button.
        /// </summary>
        public virtual void CreateContent()
        {
            _infoSpacer.y = (_background.height * 0.5f) - (_infoSpacer.height * 0.5f) - (Defines.GUI_SPACING * 3.0f) - 25;
            _buttonUpgrade.y = (_background.height * 0.5f) - (_infoSpacer.height * 0.5f) - (Defines.GUI_SPACING * 3.0f) - 25;

            UpdateColors();

            _buttonUpgrade.SignalRelease += delegate (FButton button) { TabUpgradeClick(); };
        }

        /// <summary>
        /// Callback for the rewarded video offered on a free upgrade. A watched video completes the
        /// purchase; otherwise only the button and menu are refreshed and nothing is bought.
        /// </summary>
        private void RewardedVideoComplete(bool videoWatched)
        {
            if (videoWatched)
            {
                UpgradeDone();
            }
            else
            {
                _buttonUpgrade.UpdateLabels();
                Menu.instance.CheckTabUnlocks();
                Menu.instance.UpdateLabels();
            }
        }

        /// <summary>
        /// Order matters. The subclass counter is bumped first, then the price captured earlier is
        /// taken from the balance and the stats are saved, and only then do the particle burst and
        /// menu refreshes show the new level. A price of 0 also resets the free-upgrade play timer.
        /// </summary>
        private void UpgradeDone()
        {
            UpgradeBought();
            Stats.instance.coinsBalance -= _price;
            if (_price == 0) // free upgrade
            {
                Stats.instance.playTimeWithNoFreeUpgrade = 0;
            }
            Stats.instance.Save();
            AddParticleBlast(_infoSpacer.x + _labelValue.x, _infoSpacer.y + _labelValue.y);
            Core.UpdateFireStatsNormal();
            _buttonUpgrade.UpdateLabels();
            Menu.instance.CheckTabUnlocks();
            Menu.instance.UpdateLabels();
            Menu.instance.UpdateProgress();
            BallBlastGame.instance.CheckForNewThemeUnlock();
        }

        public virtual void UpdateContents()
        {
        }

        /// <summary>
        /// Defaults to 0, which TabUpgradeClick treats as a free upgrade, so every purchasable tab
        /// overrides it.
        /// </summary>
        public virtual long GetPriceForUpgrade()
        {
            return 0;
        }

        public virtual void UpgradeBought()
        {
        }

        /// <summary>
        /// Swaps the tab artwork to the selected version. Tabs with no page content override this
        /// and TabClosed with empty bodies.
        /// </summary>
        public virtual void TabOpened()
        {
            _tabBackground.isVisible = false;
            _tabBackgroundSelected.isVisible = true;
        }

        public virtual void TabClosed()
        {
            _tabBackground.isVisible = true;
            _tabBackgroundSelected.isVisible = false;
        }

        /// <summary>
        /// Does nothing while the tab is disabled. The default argument lets TabManager.SwitchToTab
        /// call it directly, in addition to the button's release signal. The order is: refresh the
        /// contents, bring this tab above its sibling tabs, show the selected art, then notify
        /// listeners.
        /// </summary>
        public void TabButtonPressed(FButton button = null)
        {
            if (_enabled)
            {
                UpdateContents();
                MoveToFront();
                TabOpened();
                if(TabPressed != null)
                {
                    SoundPlayer.instance.PlaySound("Button");
                    TabPressed(this);
                }
            }
        }
        /// <summary>
        /// Reports the state to MainUI and swaps the artwork. When disabled, the normal and
        /// selected sprites both show the same inactive element, so opening gives no visual change,
        /// and TabButtonPressed ignores presses.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
            MainUI.Instance.SetTabActive(this, enabled);
            if(_enabled)
            {
                _tabBackground.SetElementByName("Tab_Nomarl");
                _tabBackgroundSelected.SetElementByName("Tab_Select");
            } else
            {
                _tabBackground.SetElementByName("Tab_UnActive");
                _tabBackgroundSelected.SetElementByName("Tab_UnActive");
            }
        }
        public void Update()
        {
            // Update the running particles
            _particleSystem.Update(Core.time, 0, 0);
        }
        /// <summary>
        /// Returns true when the purchase is accepted, not when it has finished. For a free upgrade
        /// with a video available, the upgrade arrives later through RewardedVideoComplete, or not
        /// at all.
        /// </summary>
        public bool TabUpgradeClick()
        {
            _price = GetPriceForUpgrade();
            // Both the button's own affordability flag and the balance check must pass.
            if (_buttonUpgrade.canAffordUpgrade && Stats.instance.coinsBalance >= _price)
            {
                SoundPlayer.instance.PlaySound("Button");
                // Clicks less than 0.25 s apart build a combo; a slower click resets it to 0.
                if (Time.timeSinceLevelLoad - _lastUpgradeTime < 0.25f)
                {
                    _upgradeCombo++;
                }
                else
                {
                    _upgradeCombo = 0;
                }
                _lastUpgradeTime = Time.timeSinceLevelLoad;
                // Pitch rises linearly from 1.0 at combo 0 to 1.3 at combo 10 and stays there.
                // Combo 5 gives 0.5 and a pitch of 1.15; combo 14 clamps to 1.3.
                float upgradePitch = NMMath.Lerp(1.0f, 1.3f, Mathf.Clamp01(((float)_upgradeCombo / 10)));
                SoundPlayer.instance.PlaySound("Upgrade", upgradePitch, 1);
                AudioManager.Instance.PlayNewSound("Upgrade", false, null);
                // A zero price marks a free upgrade. The free-upgrade flag in Stats is cleared at
                // once, then a rewarded video is offered if one is available; otherwise the
                // upgrade is granted immediately.
                if (_price == 0)
                {
                    Stats.instance.currentFreeUpgradeAvailable = 0;

                    if (VoodooSauce.IsRewardedVideoAvailable())
                    {
                        Zensano.SDKManager.ShowVideoAds(Zensano.VideoAdPlacement.FreeUpgrade, (result) =>
                        {
                            RewardedVideoComplete(result);
                        });
                    }
                    else
                    {
                        UpgradeDone();
                    }
                }
                else
                {
                    UpgradeDone();
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

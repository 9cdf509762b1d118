/*
 * Shows one theme: its preview, a lock icon if it is still locked, its unlock condition and, when
 * the condition has a target value, a progress label and bar. In Unlock mode the dialog also adds
 * a "NEW" header, rotating rays, sparkle particles and a delayed unlock sound, all centred on the
 * preview once EndContent has placed it. While on stage, Update blinks the lock between closed and
 * open, spins the rays and advances the particles. The OK button hides the dialog with an
 * animation chosen by the mode. StartOpen and StartClose also open and close the AchieveUI panel.
 */
namespace JalneRen
{
    /// <summary>
    /// Normal shows a theme's details. Unlock adds the celebration effects and the "NEW" header.
    /// </summary>
    public enum DialogThemeModes
    {
        Normal,
        Unlock
    }
    public class DialogTheme : DialogBallBlast
    {
        //Attributes
        public static DialogTheme instance = null;

        private ThemeInfo _themeInfo;
        private ThemeView _themeView;
        private FSprite _lock;
        private NMLabel _labelUnlock;
        private NMLabel _labelProgress;
        private NMButton _buttonOk;
        /// <summary>
        /// Seconds left before the lock sprite flips. It starts at 0, so the first Update flips it
        /// straight away.
        /// </summary>
        private float _lockAnimationProgress;
        private bool _lockAnimationLocked;
        private FSprite _progressBarBottom;
        private FWipeSprite _progressBarTop;
        private DialogThemeModes _mode;
        private FSprite _rays1;
        private FSprite _rays2;
        private ParticleSystems _particleSystem;
        private FContainer _particleLayer;

        public DialogTheme(ThemeInfo themeInfo, DialogThemeModes mode) : base("DialogTheme")
        {
            GameRoomMgr.Instance.AddFNode(this);
            instance = this;
            _themeInfo = themeInfo;
            _mode = mode;
            StartContent();
            // The particle layer and both ray sprites are added before the theme preview, so they
            // draw behind it.
            if (mode == DialogThemeModes.Unlock)
            {
                _particleSystem = new ParticleSystems(32, 8);
                _particleLayer = new FContainer();
                _content.AddStaticChild(_particleLayer);
                ParticleEmitter blastEmitter = _particleSystem.AddParticleEmitter("Particles/Speck", _particleLayer);
                Effects.InitEmitter_Theme_Unlocked_Sparkle_Blast(blastEmitter, UnityEngine.Vector2.zero, 100, ThemeManager.instance.unlockEffectColor);
                ParticleEmitter sprayEmitter = _particleSystem.AddParticleEmitter("Particles/Speck", _particleLayer);
                Effects.InitEmitter_Theme_Unlocked_Sparkle_Spray(sprayEmitter, UnityEngine.Vector2.zero, ThemeManager.instance.unlockEffectColor);

                _rays1 = new FSprite("Particles/Rays");
                _rays1.color = ThemeManager.instance.unlockEffectColor;
                _rays1.shader = FShader.Additive;
                _rays1.scale = 2f;
                _content.AddStaticChild(_rays1);
                _rays2 = new FSprite("Particles/Rays");
                _rays2.color = ThemeManager.instance.unlockEffectColor;
                _rays2.shader = FShader.Additive;
                _rays2.scale = 2f;
                _content.AddStaticChild(_rays2);
                // The sound is delayed by 0.25 seconds.
                SoundPlayer.instance.PlaySoundDelayed("Unlock", 0.25f);
            }
            if (_mode == DialogThemeModes.Unlock)
            {
                AddHeader(TextManager.GetInstance().GetText("NEW"));
            }
            _themeView = new ThemeView(themeInfo.themeId, false);
            _content.AddChild(_themeView);
            FSpacer unlockSpacer = new FSpacer(FSpacerType.Horizontal, false);
            unlockSpacer.spacing = Defines.GUI_SPACING;
            // The lock icon exists only for locked themes. Update and UpdateColors check for null
            // before using it.
            if (_themeInfo.unlocked == false)
            {
                _lock = new FSprite("Lock_Small");
                _lock.y = 3;
                unlockSpacer.AddChild(_lock);
            }
            float maxWidth = 150;
            // The unlock text key is the theme's textId in upper case. Its text is used as a
            // format string, with unlockValue filling the first placeholder.
            string unlockTextId = themeInfo.textId;
            unlockTextId = unlockTextId.ToUpper();
            _labelUnlock = CreateSmallLabel(string.Format(TextManager.GetInstance().GetText(unlockTextId), themeInfo.unlockValue));
            Effects.WrapToFitWidth(_labelUnlock, maxWidth);
            
            unlockSpacer.AddChild(_labelUnlock);
            unlockSpacer.UpdatePositions();
            _content.AddChild(unlockSpacer);
            // The progress section is built only when there is a target, which also keeps the fill
            // ratio below from dividing by zero.
            if (themeInfo.unlockValue > 0)
            {
                AddDummy(5f);
                //Progress Texts

                FSpacer spacerProgress = new FSpacer(FSpacerType.Vertical, false);
                spacerProgress.spacing = Defines.GUI_SPACING * 0.5f;
                long currentValue = themeInfo.GetCurrentValue();
                string textProg = string.Format("{0}/{1}", currentValue, themeInfo.unlockValue);
                // At 100000 or more, both numbers switch to the shortened ToSimpleK form. For
                // example, 99999 still prints in full.
                if (currentValue >= 100000) {
                    textProg = string.Format("{0}/{1}", currentValue.ToSimpleK(), themeInfo.unlockValue.ToSimpleK());
                }
                _labelProgress = CreateSmallLabel(textProg);

                spacerProgress.AddChild(_labelProgress);

                _progressBarBottom = new FSprite("Progress_Bar");
                spacerProgress.AddChild(_progressBarBottom);

                _progressBarTop = new FWipeSprite("Progress_Bar_Fill");
                // The fill is the fraction of the target reached. Example: 30 of 120 gives 0.25.
                _progressBarTop.wipeLeftAmount = (float)currentValue / (float)themeInfo.unlockValue;
                spacerProgress.AddStaticChild(_progressBarTop);

                spacerProgress.UpdatePositions();
                _content.AddChild(spacerProgress);
                // The fill is a static child, so after layout it is placed by hand over the bar's
                // final position.
                _progressBarTop.x = _progressBarBottom.x;
                _progressBarTop.y = _progressBarBottom.y;
            }

            FSpacer buttonSpacer = new FSpacer(FSpacerType.Horizontal, false);
            buttonSpacer.spacing = Defines.GUI_SPACING;
            _buttonOk = CreateButton(TextManager.GetInstance().GetText("OK"));
            buttonSpacer.AddChild(_buttonOk);
            buttonSpacer.UpdatePositions();
            _content.AddChild(buttonSpacer);
            
            EndContent(DialogModes.FixedSize);
            // The effects are placed only after EndContent, so they take the preview's final
            // position.
            if (_mode == DialogThemeModes.Unlock)
            {
                _rays1.x = _themeView.x;
                _rays1.y = _themeView.y;
                _rays2.x = _rays1.x;
                _rays2.y = _rays1.y;
                _particleLayer.x = _rays1.x;
                _particleLayer.y = _rays1.y;
            }
            UpdateColors();

        }

        public ThemeInfo themeInfo
        {
            get
            {
                return _themeInfo;
            }
        }

        public DialogThemeModes mode
        {
            get
            {
                return _mode;
            }
        }

        /// <summary>
        /// This reads _labelUnlock directly, which the constructor always creates.
        /// </summary>
        public string labelUnlockStr { get { return _labelUnlock.text; } }

        public string labelProgressStr
        {
            get
            {
                if (_labelProgress != null) {
                    return _labelProgress.text;
                }
                return string.Empty;
            }
        }

        public string buttonOkStr { get { return _buttonOk.labelStr; } }

        private void UpdateColors() {
            if (_lock != null)
            {
                _lock.color = ThemeManager.instance.dialogTextColor;
            }
            _labelUnlock.color = ThemeManager.instance.dialogTextColor;
            // The bar sprites are created together with _labelProgress, so one null check covers
            // all three.
            if (_labelProgress != null)
            {
                _labelProgress.color = ThemeManager.instance.dialogTextColor;
                _progressBarBottom.color = ThemeManager.instance.progressBackColor;           
                _progressBarTop.color = ThemeManager.instance.progressFillColor;
            }
            _buttonOk.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
            _buttonOk.SetTextColor(ThemeManager.instance.buttonTextColor);
        }

        public override void HandleAddedToStage()
        {
            _buttonOk.SignalRelease += HandleButtonRelease;

            ListenForUpdate(Update);
            
            base.HandleAddedToStage();
        }

        public override void HandleRemovedFromStage()
        {
            _buttonOk.SignalRelease -= HandleButtonRelease;
            RemoveListenForUpdate();
            base.HandleRemovedFromStage();
        }

        /// <summary>
        /// The button's data is recorded before anything else. OK slides the dialog up in Normal
        /// mode and grows and shrinks it in Unlock mode. Any other button's data is read as a
        /// language code; if it differs from the current language, it is saved and the texts are
        /// reloaded.
        /// </summary>
        private void HandleButtonRelease(FButton button)
        {
            this._lastPressedButtonData = button.data;
            if (button == _buttonOk)
            {
                
                if (_mode == DialogThemeModes.Normal)
                {
                    Hide(DialogAnimations.SlideUp);
                }
                else
                {
                    Hide(DialogAnimations.GrowShrink);
                }
                
                if (_buttonClose != null) {
                    _buttonClose.SignalRelease -= HandleButtonRelease;
                }
            }
            else
            {
                string languageCode = (string)button.data;
                if (!TextManager.GetInstance().language.Equals(languageCode))
                {
                    Settings.instance.language = languageCode;
                    Settings.instance.Save();
                    TextManager.GetInstance().LoadLanguage(Settings.instance.language);
                }
            }
        }

        /// <summary>
        /// Runs only while the dialog is on stage, because it is registered in HandleAddedToStage
        /// and removed in HandleRemovedFromStage. The lock flips between closed and open every 0.5
        /// seconds. The two ray sprites turn at 20 and -50 per second in opposite directions, so
        /// their overlap keeps changing.
        /// </summary>
        private void Update()
        {
            if (_lock != null)
            {
                _lockAnimationProgress -= Core.time;
                if (_lockAnimationProgress < 0f)
                {
                    _lockAnimationLocked = !_lockAnimationLocked;
                    if (_lockAnimationLocked)
                    {
                        _lock.SetElementByName("Lock_Small");
                    }
                    else
                    {
                        _lock.SetElementByName("Lock_Small_Open");
                    }
                    _lockAnimationProgress = 0.5f;
                }
            }
            if (_rays1 != null)
            {
                _rays1.rotation += 20f * Core.time;
                _rays2.rotation -= 50f * Core.time;
            }
            if (_particleSystem != null)
            {
                _particleSystem.Update(Core.time, 0f, 0f);
            }
        }

        public override void HandleUpdate()
        {
            base.HandleUpdate();
        }

        public override void StartClose()
        {
            base.StartClose();
            AchieveUI.Instance.CloseUI();
        }

        public override void StartOpen()
        {
            base.StartOpen();
            AchieveUI.Instance.OpenUI();
        }

        /// <summary>
        /// Routes through the same handler as a tap on OK, so the mode still picks the hide
        /// animation.
        /// </summary>
        public void ClickOK()
        {
            HandleButtonRelease(_buttonOk);
        }
    }
}

/*
 * Shows the coins earned while the player was away and offers two ways to claim them: collect the
 * plain amount, or watch a rewarded video for a doubled amount. The constructor builds the labels
 * and buttons, scales the dialog down to fit the screen and tints the double button by ad
 * availability. Release handlers are attached in Opened. The first release detaches both buttons
 * before paying out through Stats, OfflineManager.PayoutDone and a coin burst. While no video is
 * available, HandleUpdate rechecks availability every quarter second.
 */
using Zensano;

namespace JalneRen
{
    public class DialogOfflinePayout : DialogBallBlast
    {
        //Attributes
        public static DialogOfflinePayout instance = null;
        /// <summary>
        /// Text fields are exposed through the *Str properties, which return an empty string when a
        /// label is missing.
        /// </summary>
        private NMLabel _text;
        private NMLabel _desText;
        private NMLabel _numberText;
        private NMButton _buttonTake;
        private NMButton _buttonTakeX2;
        private long _coinsEarned;
        /// <summary>
        /// Countdown to the next ad-availability check. It starts at 0, so the first HandleUpdate
        /// after a failed check rechecks at once.
        /// </summary>
        private float _timer;
        /// <summary>
        /// True while the rewarded video is unavailable. It keeps HandleUpdate polling, and turns
        /// false as soon as a video becomes available.
        /// </summary>
        private bool _checkForAvailableAd;

        public DialogOfflinePayout(long coinsEarned) : base("DialogOfflinePayout")
        {
            GameRoomMgr.Instance.AddFNode(this);
            instance = this;

            StartContent();
            _coinsEarned = coinsEarned;
            _text = CreateLabel(TextManager.GetInstance().GetText("EARNED_WHILE_AWAY"));
            _text.color = ThemeManager.instance.dialogTextColor;
            _text.FitToWidth(Futile.screen.width-(Defines.GUI_SPACING * 8f), -1);
            _content.AddChild(_text);
            FSpacer earningsSpacer = new FSpacer(FSpacerType.Vertical, false);
            earningsSpacer.marginTop = Defines.GUI_SPACING * 2;
            earningsSpacer.marginBottom = Defines.GUI_SPACING * 2;
            earningsSpacer.marginLeft = Defines.GUI_SPACING * 2;
            earningsSpacer.marginRight = Defines.GUI_SPACING * 2;
            earningsSpacer.spacing = Defines.GUI_SPACING * 2;
            _desText = CreateSmallLabel(TextManager.GetInstance().GetText("YOU_EARNED"));
            _desText.color = ThemeManager.instance.dialogTextColor;
            earningsSpacer.AddChild(_desText);
            FSpacer numberSpacer = new FSpacer(FSpacerType.Horizontal, false);
            numberSpacer.spacing = Defines.GUI_SPACING;
            Coin coinObj = new Coin(0.25f, Zensano.CoinObjectType.None);
            coinObj.scale = 2.5f;
            coinObj.y = 2f;
            numberSpacer.AddChild(coinObj);
            // The amount is shown in the shortened form produced by ToSimpleK, next to a coin icon
            // scaled to 2.5.
            _numberText = new NMLabel(Assets.font, _coinsEarned.ToSimpleK(), Defines.textFontSize, -1, -1);
            _numberText.color = ThemeManager.instance.dialogTextColor;
            _numberText.shouldDestroyOnRemoveFromStage = false;
            numberSpacer.AddChild(_numberText);
            numberSpacer.UpdatePositions();
            earningsSpacer.AddChild(numberSpacer);
            earningsSpacer.UpdatePositions();
            _content.AddChild(earningsSpacer);

            FSpacer buttonSpacer = new FSpacer(FSpacerType.Vertical, false);
            buttonSpacer.spacing = Defines.GUI_SPACING;
            _content.AddChild(buttonSpacer);
            _buttonTake = NMButton.CreateWithLabel
                 ("Button", Assets.font, Defines.buttonFontSize, ThemeManager.instance.buttonTextColor,
                 TextManager.GetInstance().GetText("COLLECT"), UnityEngine.Vector2.zero, true, 10f);
            _buttonTake.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
            buttonSpacer.AddChild(_buttonTake);

            _buttonTakeX2 = NMButton.CreateWithLabelAndBadge
             ("Button", Assets.font, Defines.buttonFontSize, ThemeManager.instance.buttonTextColor,
             TextManager.GetInstance().GetText("DOUBLE"), "Watch", UnityEngine.Vector2.zero,
                new UnityEngine.Vector2(0, 2), Defines.GUI_SPACING);
             _buttonTakeX2.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
            _buttonTakeX2.badge.color = ThemeManager.instance.buttonTextColor;
            buttonSpacer.AddChild(_buttonTakeX2);
            buttonSpacer.UpdatePositions();
            
            EndContent(DialogModes.FixedSize);
            // The darker panel behind the earnings is sized from earningsSpacer after its layout
            // and moved behind its children. Its colour is the dialog colour moved 25% toward
            // black.
            FSprite earningsBackground = new FSprite("Blank");
            earningsBackground.width = earningsSpacer.width;
            earningsBackground.height = earningsSpacer.height;
            earningsBackground.color = UnityEngine.Color.Lerp(ThemeManager.instance.dialogColor, UnityEngine.Color.black, 0.25f);
            earningsSpacer.AddStaticChild(earningsBackground);
            earningsBackground.MoveToBack();
            // Scales the dialog to fit both the screen width and the space between the top safe
            // area and mid-screen, and only ever shrinks it. Example: guiWidth 640 and content
            // width 800 give 0.8; (480 - 40) / 400 gives 1.1; the smaller value, 0.8, becomes the
            // scale.
            float wDim = Core.guiWidth / _content.width;
            float hDim = (Core.guiHalfHeight - Core.safeAreaTop) / _content.height;
            float scaleDim = UnityEngine.Mathf.Min(wDim, hDim);
            if (scaleDim < 1f)
            {
                this.scale = scaleDim;
            }
            // Raises the dialog by half its scaled content height, so a 400-high content at scale
            // 0.8 is moved up by 160.
            this.y = _content.halfHeight * this.scale;

            UpdateX2Button();
            
        }

        public string titleTextStr
        {
            get {
                if (_text != null) {
                    return _text.text;
                }
                return string.Empty;    
            }
            
        }

        public string desTextStr
        {
            get {
                if (_desText != null) {
                    return _desText.text;
                }
                return string.Empty;  
            }
        }

        public string numberTextStr { 
            get { 
                if (_numberText != null) {
                    return _numberText.text;
                } 
                return string.Empty; 
            } 
        }

        public NMButton buttonTake { get { return _buttonTake; } }

        public NMButton buttonTakeX2 { get { return _buttonTakeX2; } }

        /// <summary>
        /// When no rewarded video is available, the double button is greyed by moving its colour
        /// 85% toward grey, and polling is turned on. Otherwise it gets the normal button colour
        /// and polling stops.
        /// </summary>
        private void UpdateX2Button()
        {
            UnityEngine.Color c = ThemeManager.instance.buttonColor;
            if (VoodooSauce.IsRewardedVideoAvailable() == false)
            {
                c = UnityEngine.Color.Lerp(c, UnityEngine.Color.gray, 0.85f);
                _checkForAvailableAd = true;
            }
            else
            {
                _checkForAvailableAd = false;
            }
            _buttonTakeX2.SetColors(c,c);
        }

        /// <summary>
        /// Both buttons are detached before anything else, so later releases no longer reach this
        /// handler. Collect pays _coinsEarned at once and hides the dialog. Double only starts the
        /// video; the payout waits for RewardedVideoComplete.
        /// </summary>
        private void HandleButtonRelease(FButton button)
        {

            if (_buttonTake != null) {
                _buttonTake.SignalRelease -= HandleButtonRelease;
            }
            if (_buttonTakeX2 != null) {
                _buttonTakeX2.SignalRelease -= HandleButtonRelease;
            }
            if (button == _buttonTake)
            {
                Hide(DialogAnimations.SlideUp);
                _lastPressedButtonData = button.data;
                Stats.instance.coinsBalance += _coinsEarned;
                Stats.instance.Save();
                OfflineManager.instance.PayoutDone();
                BallBlastGame.instance.CreateCoinBurst(_coinsEarned);
            }
            if (button == _buttonTakeX2)
            {
                SDKManager.ShowVideoAds(24, result =>
                {
                    RewardedVideoComplete(result);
                });
            }
        }
        /// <summary>
        /// Routes through HandleButtonRelease, so it detaches the buttons and pays out exactly as a
        /// tap on the chosen button would.
        /// </summary>
        public void CollectReward(bool isDouble)
        {
            if (isDouble)
                HandleButtonRelease(_buttonTakeX2);
            else
            {
                HandleButtonRelease(_buttonTake);
            }
        }

        /// <summary>
        /// A watched video credits twice the earnings, for example 150 becomes 300. A skipped or
        /// failed video still credits the plain 150, so the player is paid either way. The coin
        /// burst is given the base amount in both cases.
        /// </summary>
        private void RewardedVideoComplete(bool videoWatched)
        {
            if (videoWatched)
            {
                Stats.instance.coinsBalance += _coinsEarned*2;
            }else
            {
                Stats.instance.coinsBalance += _coinsEarned;
            }
            Stats.instance.Save();
            Hide(DialogAnimations.SlideUp);
            OfflineManager.instance.PayoutDone();
            BallBlastGame.instance.CreateCoinBurst(_coinsEarned);
        }

        public override void Closed()
        {
            VoodooSauce.HideCrossPromo();
            base.Closed();
        }

        /// <summary>
        /// Button handlers are attached only here, once the dialog has opened, rather than in the
        /// constructor. The cross-promo shown here is hidden again in Closed.
        /// </summary>
        public override void Opened()
        {
            if (_buttonTake != null) {
                _buttonTake.SignalRelease += HandleButtonRelease;
            }
            if (_buttonTakeX2 != null) {
                _buttonTakeX2.SignalRelease += HandleButtonRelease;
            }
            VoodooSauce.ShowCrossPromo(null, null);
            base.Opened();
            OffLineUI.Instance.OpenUI();
        }

        public override void StartClose()
        {
            base.StartClose();
            OffLineUI.Instance.CloseUI();
        }

        public override void StartOpen()
        {
            base.StartOpen();
            OffLineUI.Instance.OpenUI();
        }

        /// <summary>
        /// Polls ad availability only while _checkForAvailableAd is set, resetting the countdown to
        /// 0.25 seconds after each check.
        /// </summary>
        public override void HandleUpdate()
        {
            if (_checkForAvailableAd)
            {
                _timer -= Core.time;
                if (_timer <= 0)
                {
                    UpdateX2Button();
                    _timer = 0.25f;
                }
            }
            base.HandleUpdate();
        }
        
    }
}

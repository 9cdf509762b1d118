/*
 * Drives the main-screen HUD. Each frame it copies labels from CoinBar and Menu, swings a tutorial
 * hand and animates the coin counter. It also slides panels in and out with position tweens and
 * forwards button clicks to game singletons. Awake publishes the static Instance and wires
 * handlers. OnEnable starts a periodic free-chest countdown, and OnDisable stops it. Chest rewards
 * go through CollectChestReward, which raises Stats coinsBalance and saves. UpdateLabel then sees
 * the larger balance and plays the coin-bar collect animation, so coin gains reach the HUD only
 * through that per-frame comparison.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Zensano;
using JalneRen;

public class MainUI : UIBase
{
    /// <summary>
    /// Set in Awake, so the most recently awakened MainUI is the one other classes reach.
    /// </summary>
    public static MainUI Instance = null;
    public Transform handTouch;
    public Transform handTouchBar;
    public BCTweenPosition pauseBCTweenPosition;
    public BCTweenPosition upBCTweenPosition;
    public BCTweenPosition centerBCTweenPosition;
    public BCTweenPosition downBCTweenPosition;
	public TweenList settingListTweenList;
	public TweenList coinBarTweenList;
    public BCTweenNumText coinBarText;
    public GameObject pauseButton;
    public GameObject settingButton;
    public GameObject themeButton;
    public GameObject cannonButton;
    public GameObject adsButton;
    public GameObject noAdsButton;
    public GameObject soundButton;
    public GameObject vibrationButton;
    public GameObject languageButton;
    public GameObject privacyButton;
    public GameObject privacyInfoButton;
    public GameObject tutorialObject;
    public GameObject freeChestObject;
    public GameObject freeChestOpen;
    public GameObject freeChestClose;
    public Text coinText;
    public Text tutorialText;
    public Text freeChestTimeText;
    public TabUI speedTabUI;
    public TabUI fireTabUI;
    public TabUI coinTabUI;
	public TabUI offLineTabUI;
	public Transform coinBarIcon;

	/// <summary>
	/// Measured once in Awake; UpdateHand scales the hand's swing by it, so a later resize of the
	/// bar does not change the swing range.
	/// </summary>
	private float handTouchBarWidth = 0;
    /// <summary>
    /// Sine phase in radians for the hand. It grows without limit while the panel is visible.
    /// </summary>
    private float tutorialProgress = 0;
	/// <summary>
	/// Guards CoinBarCollect so only one collect animation chain runs at a time; the chain's
	/// completion callback clears it.
	/// </summary>
	private bool isCollecting = false;

	void Awake()
    {
        Instance = this;

	    RectTransform handTouchBarRect = handTouchBar.GetComponent<RectTransform>();
    	handTouchBarWidth = handTouchBarRect.rect.size.x;
        
        // trigger
		EventTrigger.Get(pauseButton).onClick = PauseClick;
		EventTrigger.Get(settingButton).onClick = SettingClick;
		EventTrigger.Get(themeButton).onClick = ThemeClick;
		EventTrigger.Get(cannonButton).onClick = CannonClick;
		EventTrigger.Get(noAdsButton).onClick = NoAdsClick;
		EventTrigger.Get(soundButton).onClick = SoundClick;
		EventTrigger.Get(vibrationButton).onClick = VibrationClick;
		EventTrigger.Get(languageButton).onClick = LanguageClick;
		EventTrigger.Get(privacyButton).onClick = PrivacyClick;
		EventTrigger.Get(privacyInfoButton).onClick = PrivacyInfoClick;
        EventTrigger.AddClickByButton(freeChestObject, FreeChestClick);

        // value to text
        coinBarText.value2String = StringExtensions.ToSimpleK;

		// Sound and vibration toggles can only be set after game initialisation, so OnInited waits
		// for this event.
		UserEventManager.RegisterEvent("Init_Game_Finish", OnInited);

        // Added to a static callback and never removed. A "1_no_ads" result marks the player VIP
        // and saves; Update then hides the no-ads button.
        PayCallback.payCallback += (string result) =>
            {
                if (result.Equals("1_no_ads"))
                {
                    Stats.instance.isVip = true;
                    Stats.instance.Save();
                }
            };
	}

	void Update()
	{
        // objectNode is the "Object" child found by PrefabNode; while it is hidden, no per-frame
        // work is done.
        if (objectNode.activeSelf == false)
	    {
	        return;
	    }

        UpdateHand();
        UpdateLabel();
        
        // The tutorial closes itself as soon as the first fire-frequency upgrade is bought.
        if (tutorialObject.activeSelf && JalneRen.Stats.instance.bulletFrequencyUpgradesBought > 0)
        {
            HideTutorial();
        }

        if (noAdsButton.activeSelf && JalneRen.Stats.instance.isVip)
        {
            noAdsButton.SetActive(false);
        }
	}

    private void OnEnable()
    {
        RefreshUI();

        // 免费箱子倒计时
        Scheduler.CreateScheduler("MainUI.FreeChestCountdown", 0, 0, 1f, (param) =>
            {
                freeChestTimeText.text = Function.Time2MMSS((int)JalneRen.Stats.instance.freeChestLastTime);

                if (JalneRen.Stats.instance.freeChestLastTime <= 0)
                {
                    RefreshFreeChestState();
                }
            });
    }

    private void OnDisable()
    {
        // Stop is only called while a Scheduler instance still exists.
        if (null != Scheduler.Instance)
        {
            Scheduler.Stop("MainUI.FreeChestCountdown");
        }
    }

	public void RefreshUI()
	{
		Debug.Log("MainUI.RefreshUI");
		// Each TabUI gets its own index, in the same speed, fire, coin, offline order that
		// GetTabUI maps tabs to.
		speedTabUI.RefreshUI(0);
		fireTabUI.RefreshUI(1);
		coinTabUI.RefreshUI(2);
		offLineTabUI.RefreshUI(3);
	}

	protected void UpdateHand()
	{
		// hand
        tutorialProgress += Core.time * 2;
        // The negative factor makes the hand start by moving left. With a bar width of 500, x
        // swings between -200 and 200 (0.4 × 500), and the phase advances 2 radians per unit of
        // Core.time.
        float handPosX = Mathf.Sin(tutorialProgress) * handTouchBarWidth * -0.4f;
        handTouch.localPosition = new Vector3(handPosX, handTouch.localPosition.y, handTouch.localPosition.z);
	}

	protected void UpdateLabel()
	{
		// coins
        coinText.text = CoinBar.instance.labelCoins.text;
        // A balance above the tween target means coins were gained, so the collect bounce plays
        // first. Any difference then retargets the tween. With to=100 and a balance of 150, both
        // run; with a balance of 80, only the retarget runs. The cast to int drops any fraction.
        if (coinBarText.to < Stats.instance.coinsBalance)
        {
            CoinBarCollect();
        }
        if (coinBarText.to != Stats.instance.coinsBalance)
        {
            coinBarText.PlayForward((int)Stats.instance.coinsBalance);
        }

        // tutorial
        if (Menu.instance.tutorial != null)
        {
            tutorialText.text = Menu.instance.tutorial.labelSwipe.text;
        }
	}

    public void SetPauseEnabled(bool isShow)
    {
        if (isShow)
        {
            pauseBCTweenPosition.PlayForward();
        }
        else
        {
            pauseBCTweenPosition.PlayReverse();
        }
    }

    public void SetUpEnabled(bool isShow)
    {
        if (isShow)
        {
            upBCTweenPosition.PlayForward();
            // Showing the top panel switches to the normal background music; hiding it switches to
            // the in-game track.
            AudioManager.Instance.PlayBackgroundSound("Background_Normal");
        }
        else
        {
            upBCTweenPosition.PlayReverse();
            AudioManager.Instance.PlayBackgroundSound("Background_Game");
        }
    }

    public void SetCenterEnabled(bool isShow)
    {
        if (isShow)
        {
            centerBCTweenPosition.PlayForward();
        }
        else
        {
            centerBCTweenPosition.PlayReverse();
        }
    }

    public void SetDownEnabled(bool isShow)
    {
        if (isShow)
        {
            downBCTweenPosition.PlayForward();

            // The tutorial only appears when the player has coins but no fire-frequency upgrade.
            // Update hides it after the first purchase.
            if (JalneRen.Stats.instance.coinsBalance > 0 && JalneRen.Stats.instance.bulletFrequencyUpgradesBought <= 0)
            {
                ShowTutorial();
            }
        }
        else
        {
            downBCTweenPosition.PlayReverse();
        }
    }

	public void SetTabActive(Tab tab, bool isActive)
	{
		TabUI tabUI = GetTabUI(tab);
		if(null != tabUI)
		{
			tabUI.SetTabActive(isActive);
		}
	}

	public void SetTabSelect(Tab tab, bool isSelect)
	{
		TabUI tabUI = GetTabUI(tab);
		if(null != tabUI)
		{
			tabUI.SetTabSelect(isSelect);
		}
	}

	public void SetSettingListActive(bool isActive)
	{
		if (isActive)
        {
			settingListTweenList.PlayForward(0);
        }
        else
        {
			settingListTweenList.PlayReverse(0);
        }
	}

	public void SetSoundButton(bool isOn)
	{
		// Requires children named "On" and "Off". Only "On" is toggled here. The button's
		// targetGraphic follows whichever image matches the state, so press tinting applies to
		// that image.
		soundButton.transform.Find("On").gameObject.SetActive(isOn);
		
		Image image = null;
        if (isOn)
        {
            image = soundButton.transform.Find("On").GetComponent<Image>();
        }
        else
        {
            image = soundButton.transform.Find("Off").GetComponent<Image>();
        }
		soundButton.GetComponent<Button>().targetGraphic = image;
	}

	public void SetVibrationButton(bool isOn)
	{
		vibrationButton.transform.Find("On").gameObject.SetActive(isOn);

		Image image = null;
        if (isOn)
        {
            image = vibrationButton.transform.Find("On").GetComponent<Image>();
        }
        else
        {
            image = vibrationButton.transform.Find("Off").GetComponent<Image>();
        }
		vibrationButton.GetComponent<Button>().targetGraphic = image;
	}

    public void RefreshFreeChestState()
    {
        // The countdown label is visible only while time remains.
        freeChestTimeText.gameObject.SetActive(0 < JalneRen.Stats.instance.freeChestLastTime);

        // The closed chest (reward available) shows when a video chest is pending or the countdown
        // has finished. With freeChestLastTime = 30 and no pending video chest, the label and the
        // open chest show.
        bool isHasChest = JalneRen.Stats.instance.hasWatchVideoChest || (JalneRen.Stats.instance.freeChestLastTime <= 0);
        freeChestOpen.SetActive(!isHasChest);
        freeChestClose.SetActive(isHasChest);
    }

	public void ShowCoinBar(float time, float delay)
	{
		// After the delay, the bar slides in and a hide is scheduled `time` later.
		Scheduler.CreateScheduler("MainUI.ShowCoinBar", delay, 1, 0, (object param) =>
			{
				coinBarTweenList.PlayForward(0);
				HideCoinBar(time);
			});
	}

	public void HideCoinBar(float delay = 0)
	{
		Scheduler.CreateScheduler("MainUI.HideCoinBar", delay, 1, 0, (object param) =>
			{
				coinBarTweenList.PlayReverse(0);
			});
	}

    public void ShowTutorial()
    {
        // Moving to last sibling draws this panel above its siblings while the tutorial shows;
        // HideTutorial sends it back to first.
        transform.SetAsLastSibling();
        tutorialObject.SetActive(true);
    }

    public void HideTutorial()
    {
        transform.SetAsFirstSibling();
        tutorialObject.SetActive(false);
    }

    public void ShowFreeChest()
    {
        freeChestObject.SetActive(true);
    }

    public void HideFreeChest()
    {
        freeChestObject.SetActive(false);
    }

	public void CoinBarCollect()
	{
		if (isCollecting)
		{
			return;
		}

		isCollecting = true;

		// Group 2 is stopped so group 1 can play. When group 1 finishes, the guard is cleared and
		// group 2 plays.
		coinBarTweenList.Stop(2);
		coinBarTweenList.PlayForward(1, () =>
			{
				isCollecting = false;
				coinBarTweenList.PlayForward(2);
			});
	}

	public void OnInited(object param)
	{
		SetSoundButton(Settings.instance.soundFxOn);
		SetVibrationButton(Settings.instance.vibrationOn);
		vibrationButton.SetActive(Settings.instance.isVibrationAvailable);
	}

	/// <summary>
	/// Maps the concrete Tab subclass to its panel. Any other tab gives null, which SetTabActive
	/// and SetTabSelect treat as a no-op.
	/// </summary>
	public TabUI GetTabUI(Tab tab)
	{
		if (tab is TabFireFrequency)
		{
			return speedTabUI;
		}
        else if (tab is TabFirePower)
		{
			return fireTabUI;
		}
        else if (tab is TabCoins)
		{
			return coinTabUI;
		}
		else if (tab is TabOffline)
		{
			return offLineTabUI;
		}

		return null;
	}

	#region Button Event
    protected void PauseClick(GameObject go)
    {
        BallBlastGame.instance.PauseClick();
	}

    protected void SettingClick(GameObject go)
	{
        ButtonBar.instance.SettingClick();
	}

	protected void ThemeClick(GameObject go)
	{
		Menu.instance.ThemeClick();
	}

	protected void CannonClick(GameObject go)
	{
        Menu.instance.CannonClick();
	}

	protected void NoAdsClick(GameObject go)
	{
        // VIP players are ignored. Otherwise the click is logged and a "no_ads" charge starts; the
        // grant arrives through the PayCallback handler set in Awake.
        if (Stats.instance.isVip)
        {
            return;
        }
        SDKManager.CommonLog("click_no_ads_log", string.Empty);
        SDKManager.DoCharge("no_ads");
	}

	protected void SoundClick(GameObject go)
	{
		Menu.instance.SoundClick();
	}

	protected void VibrationClick(GameObject go)
	{
		Menu.instance.VibrationClick();
	}

	protected void LanguageClick(GameObject go)
	{
        Menu.instance.LanguageClick();
	}

	protected void PrivacyClick(GameObject go)
	{
        Menu.instance.PrivacyClick();
	}

	protected void PrivacyInfoClick(GameObject go)
	{
        Menu.instance.PrivacyInfoClick();
	}

    protected void FreeChestClick(GameObject go)
    {
        // Computed once per click and captured by every callback below, so the doubled offer uses
        // the same base amount.
        int coinValue = Function.GetChestReward();

        // 不是第一次打开
        if (0 < JalneRen.Stats.instance.freeChestLastTime)
        {
            // 还没看广告
            if (JalneRen.Stats.instance.hasWatchVideoChest)   
            {
                // Reached only when the countdown is still running and the video chest flag is
                // set; otherwise a click during the countdown does nothing. A successful video
                // grants coinValue and clears the flag.
                MessageBoxUI.Instance.OpenUI(string.Empty, TextManager.GetInstance().GetText("VIEW"), true, TextManager.GetInstance().GetText("CONFIRM"), () =>
                    {
                        SDKManager.ShowVideoAds(21, (bool result) =>
                            {
                                if (result)
                                {
                                    CollectChestReward(coinValue);
                                    JalneRen.Stats.instance.hasWatchVideoChest = false;
                                    JalneRen.Stats.instance.Save();
                                    RefreshFreeChestState();
                                }
                            });
                        // The box closes right after the ad is requested; the reward is granted
                        // later in the ad callback.
                        MessageBoxUI.Instance.CloseUI();
                    }, true, TextManager.GetInstance().GetText("NO"), () =>
                    {
                        MessageBoxUI.Instance.CloseUI();
                    });

                MessageBoxUI.Instance.ShowChest();
                MessageBoxUI.Instance.ShowCoin(coinValue);
            }
        }
        // 第一次打开
        else    
        {
            // Reached when the countdown has finished. Confirm grants coinValue, and the special
            // button offers a video for double.
            MessageBoxUI.Instance.OpenUI(string.Empty, string.Empty, true, TextManager.GetInstance().GetText("CONFIRM"), () =>
                {
                    CollectChestReward(coinValue);
                    MessageBoxUI.Instance.CloseUI();
                });

            MessageBoxUI.Instance.ShowChest();
            MessageBoxUI.Instance.ShowCoin(coinValue);
            MessageBoxUI.Instance.ShowSpecialButton(TextManager.GetInstance().GetText("DOUBLE_CHEST"), () =>
                {
                    MessageBoxUI.Instance.CloseUI();

                    MessageBoxUI.Instance.OpenUI(string.Empty, TextManager.GetInstance().GetText("VIEW"), true, TextManager.GetInstance().GetText("YES"), () =>
                        {
                            SDKManager.ShowVideoAds(22, (bool result) =>
                                {
                                    if(result)
                                    {
                                        // The doubled amount is granted on its own. The confirm
                                        // that grants the base amount was never pressed, so
                                        // coinValue 50 yields exactly 100.
                                        CollectChestReward(coinValue * 2);
                                    }
                                });
                            MessageBoxUI.Instance.CloseUI();
                        }, true, TextManager.GetInstance().GetText("NO"), () =>
                        {
                            MessageBoxUI.Instance.CloseUI();
                        });
                });

            // These state changes run as soon as the dialog opens, before the player chooses
            // anything.
            JalneRen.Stats.instance.hasWatchVideoChest = true;
            JalneRen.Stats.instance.playTimeWithNoFreeChest = 0;
            JalneRen.Stats.instance.Save();
            RefreshFreeChestState();
        }
    }

    protected void CollectChestReward(int coinValue)
    {        
        // UpdateLabel later detects this increase and animates the coin bar.
        JalneRen.Stats.instance.coinsBalance += coinValue;
        JalneRen.Stats.instance.Save();

        JalneRen.BallBlastGame.instance.CreateCoinBurst(coinValue);
    }
	#endregion
}

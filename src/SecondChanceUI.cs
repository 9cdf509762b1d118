/*
 * Shows the second-chance offer and polls SecondChance every frame for its texts, for which offers
 * are visible and for the countdown value. Each button forwards to a SecondChance method; the
 * watch option first plays a video ad and calls SecondChanceClick only when the ad reports
 * success. OpenUI hides the retry button and schedules ShowRetry to bring it back after
 * retryDelayTime. CloseUI cancels that schedule and deactivates the panel only after its closing
 * tween ends.
 */
using Zensano;
using JalneRen;

using UnityEngine;
using UnityEngine.UI;

public class SecondChanceUI : UIBase
{
	public static SecondChanceUI Instance = null;

	public TweenList tweenList;
	public GameObject watchExtraLife;
	public GameObject buyExtraLife;
	public GameObject useExtraLife;
	public GameObject watchButton;
	public GameObject retryButton;
	public Image progressImage;
    public Text countdownText;
    public Text watchDesText;
    public Text buyHeartText;
    public Text buyDesText;
    public Text buyBuyText;
    public Text useUpText;
    public Text useDesText;
    public Text useDownText;
    public Text retryText;

	public static float retryDelayTime = 5;

    void Awake()
    {
		Instance = this;
		// The watch button and the watch panel both trigger the same handler.
		EventTrigger.Get(watchButton).onClick = WatchExtraLifeClick;
		EventTrigger.Get(watchExtraLife).onClick = WatchExtraLifeClick;
		EventTrigger.Get(buyExtraLife).onClick = BuyExtraLifeClick;
		EventTrigger.Get(useExtraLife).onClick = UseExtraLifeClick;
		EventTrigger.Get(retryButton).onClick = RetryButtonClick;
    }

    // Update is called once per frame
    void Update()
    {
        if (!objectNode.activeSelf)
        {
            return;
        }

        UpdateLabel();
        UpdateVisible();

        // The cast truncates toward zero, so a value of 4.7 shows as 4.
        countdownText.text = ((int)SecondChance.instance.watchProfressTime).ToString();
    }

    protected void UpdateLabel()
    {
		watchDesText.text = SecondChance.instance.secondChanceDesStr;
		buyHeartText.text = SecondChance.instance.buyExtraLifeHeartStr;
		buyDesText.text = SecondChance.instance.buyExtraLifeDesStr;
		buyBuyText.text = SecondChance.instance.buyExtraLifeBuyStr;
		useDesText.text = SecondChance.instance.useExtraLifeDesStr;
		useDownText.text = SecondChance.instance.useExtraLifeDownStr;
		retryText.text = SecondChance.instance.retryStr;
    }

    protected void UpdateVisible() {
    	watchButton.SetActive(SecondChance.instance.secondChanceButtonIsVisible);
    	watchExtraLife.SetActive(SecondChance.instance.secondChanceButtonIsVisible);
    	buyExtraLife.SetActive(SecondChance.instance.buyExtraLifeButtonIsVisible);
    	useExtraLife.SetActive(SecondChance.instance.useExtraLifeButtonIsVisible);
    }

    public void RefreshUI()
    {
    }

    protected void ShowRetry(object param) {
        retryButton.SetActive(true);
    }

    // ================================ Local Events ================================
	public void WatchExtraLifeClick(GameObject go) {
		SDKManager.ShowVideoAds((int)PointType.Video.DoubleConfirm, delegate(bool result) {
			// With a false result SecondChanceClick is not called and the offer stays open.
			if (result) {
				SecondChance.instance.SecondChanceClick();
			}
		});
	}

	public void BuyExtraLifeClick(GameObject go) {
		SecondChance.instance.BuyExtraLife();
	}

	public void UseExtraLifeClick(GameObject go) {
		SecondChance.instance.UseExtraLife();
	}

	public void RetryButtonClick(GameObject go) {
		SecondChance.instance.SkipClick();
	}

    public override void OpenUI()
    {
        base.OpenUI();

        RefreshUI();

		tweenList.PlayForward(0);

		tweenList.PlayForward(1);

        // Hidden on every open so retry is offered only after the delay scheduled below.
        retryButton.SetActive(false);

        Scheduler.CreateScheduler("RetryDelayTime", retryDelayTime, 1, 0, ShowRetry);
    }

    public override void CloseUI()
    {
		tweenList.PlayReverse(0);

		// base.CloseUI runs in the completion callback, so objectNode stays active until the
		// reverse tween has played.
		tweenList.PlayReverse(1, () => {
			base.CloseUI();
        });

        // Stopped at once, so a pending ShowRetry cannot fire while the panel is closing or
        // closed.
        Scheduler.Stop("RetryDelayTime");
    }
}

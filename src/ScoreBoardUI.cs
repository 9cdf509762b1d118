/*
 * Drives the in-game and game-over score panel from values that ScoreBoard and Stats hold. While
 * objectNode is active, Update polls ScoreBoard every frame and copies its label strings and level
 * progress into the UI, so the text follows game state without explicit calls. ShowGame and
 * ShowGameOver both open the panel, hide every section through SetAllActive, then re-enable only
 * the sections for that screen and play their tweens. ShowGameOver also starts a named scheduler
 * that reveals the continue prompt later, and CloseUI stops it by that name.
 */
using Zensano;
using JalneRen;

using UnityEngine;
using UnityEngine.UI;

public class ScoreBoardUI : UIBase
{
	/// <summary>
	/// Set in Awake; other code reaches the panel through it.
	/// </summary>
	public static ScoreBoardUI Instance = null;

	public GameObject upObject;
	public GameObject centerObject;
	public GameObject downObject;
	public GameObject continueObject;
    public GameObject lastNumberObject;

	public TweenList upTweenList;
	public TweenList centerTweenList;
	public TweenList downTweenList;
	public TweenList continueTweenList;

	public GameObject upBottom;
	public GameObject centerBottom;
	public GameObject downBottom;

	public Image progressImage;
	public GameObject progressObject;

	public Button bonusButton;

	public GameObject leftBossIcon;
	public GameObject rightBossIcon;

	public Text scoreText;
	public Text bestText;
	public Text scoreSumText;
    public Text progressLeftText;
    public Text progressRightText;
    public Text lastDesText;
    public Text lastNumberText;
    public Text completedText;
    public Text bonusDesText;
    public Text bonusText;
    public Text continueText;

	/// <summary>
	/// Seconds passed to the scheduler in ShowGameOver before ShowContinue runs; being static, it
	/// is shared by all instances.
	/// </summary>
	public static float continueDelayTime = 5;

    void Awake()
    {	
    	Instance = this;

    	EventTrigger.Get(bonusButton.gameObject).onClick = BonusClick;
    }

    // Use this for initialization
    void Start()
    {
	    lastDesText.text = TextManager.GetInstance().GetText("RESIDUE");
    }

    // Update is called once per frame
    void Update()
    {
        // Polling is skipped while the panel is hidden; the labels catch up on the first frame it
        // is shown again.
        if (!objectNode.activeSelf)
        {
            return;
        }

        UpdateLabel();

        progressImage.fillAmount = ScoreBoard.instance.levelProgressValue;
    }

    public void RefreshUI()
    {
    	Debug.Log("ScoreBoardUI.RefreshUI");

		int currentLevel = Stats.instance.currentLevel;
        progressLeftText.text = currentLevel.ToString();
        progressRightText.text = (currentLevel + 1).ToString();
		// Boss icons mark levels divisible by 5. At level 4 the left icon hides (4 % 5 = 4) and
		// the right one shows (5 % 5 = 0); level 0 also counts as a boss level.
		leftBossIcon.SetActive(0 == currentLevel % 5);
    	rightBossIcon.SetActive(0 == (currentLevel + 1) % 5);
    }

    protected void UpdateLabel() {
    	scoreText.text = ScoreBoard.instance.scoreLabelStr;
    	bestText.text = ScoreBoard.instance.recordLabelStr;
        // Only Levels mode writes lastNumberText; the score sum gets the same string in both
        // modes.
        if (Core.gameMode == GameModes.Levels)
        {
            scoreSumText.text = ScoreBoard.instance.scoreLabelStr;
            lastNumberText.text = ScoreBoard.instance.levelProgressLastValueStr;
        }
        else
        {
            scoreSumText.text = ScoreBoard.instance.scoreLabelStr;
        }
		completedText.text = ScoreBoard.instance.levelLabelStr;
        bonusDesText.text = ScoreBoard.instance.labelCollectedStr;
        bonusText.text = ScoreBoard.instance.buttonTripleCoinsStr;
        continueText.text = ScoreBoard.instance.tapToContinueLabelStr;
    }

    public void SetDownEnable(bool isShow)
    {
        if(isShow)
        {
            downTweenList.PlayForwardForce(0);
        }
        else
        {
            downTweenList.PlayReverse(0);
        }
    }

    public void ShowGame() {
    	OpenUI();

		// Every section is reset first so nothing left from the other screen stays visible;
		// SetAllActive also hides progressObject, which is why progressObject is set again below.
		SetAllActive(false);

		centerObject.SetActive(true);

		scoreSumText.gameObject.SetActive(true);
	    lastNumberObject.gameObject.SetActive(true);
	    progressObject.SetActive(Core.gameMode == GameModes.Levels);

	    centerTweenList.PlayForwardForce(0);
    }

    public void ShowGameOver() {
        OpenUI();

		SetAllActive(false);

		centerObject.SetActive(true);
		centerBottom.SetActive(true);

		completedText.gameObject.SetActive(true);

	    upTweenList.PlayForwardForce(0);
	    centerTweenList.PlayForwardForce(1);
	    // Registered under the name that CloseUI passes to Scheduler.Stop, so closing the panel
	    // cancels the pending continue prompt.
	    Scheduler.CreateScheduler("ContinueDelayTime", continueDelayTime, 1, 0, ShowContinue);

		progressObject.SetActive(Core.gameMode == GameModes.Levels);
		if (Core.gameMode == GameModes.Levels) {
			// A full progress bar keeps only the center section; otherwise the up and down
			// sections appear and an interstitial ad is requested with the end-of-game point.
			if (ScoreBoard.instance.levelProgressIsFull) {
			    //right
			}
			else {
			    //loss
				upObject.SetActive(true); 
				upBottom.SetActive(true);
				downObject.SetActive(true);
				downBottom.SetActive(true);
				SDKManager.ShowInterstitialAds((int)PointType.Interstitial.EndOfGame);
			}
		}
		else {
		    // Outside Levels mode the down section is shown whatever the progress.
		    downObject.SetActive(true);
		    downBottom.SetActive(true);
		}
    }

	/// <summary>
	/// Scheduler callback; the parameter is ignored.
	/// </summary>
	protected void ShowContinue(object param) {
        continueObject.SetActive(true);
	    continueTweenList.PlayForwardForce(0);
	}

    protected void SetAllActive(bool isActive) {
		upObject.SetActive(isActive);
		centerObject.SetActive(isActive);
		downObject.SetActive(isActive);
		continueObject.SetActive(isActive);

		upBottom.SetActive(isActive);
		centerBottom.SetActive(isActive);
		downBottom.SetActive(isActive);

		progressObject.SetActive(isActive);

		scoreSumText.gameObject.SetActive(isActive);
		completedText.gameObject.SetActive(isActive);
	    lastNumberObject.gameObject.SetActive(isActive);
    }

    public override void OpenUI()
    {
        base.OpenUI();
        RefreshUI();
    }

    public override void CloseUI()
    {
        base.CloseUI();
        Scheduler.Stop("ContinueDelayTime");
    }

    public void BonusClick(GameObject go)
    {
    	ScoreBoard.instance.TripleClick();
    }
}

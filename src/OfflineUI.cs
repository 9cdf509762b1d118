/*
 * Mirrors the offline-earnings dialog. Each frame it copies the title, description, amount and
 * button labels from DialogOfflinePayout.instance. The collect and double buttons call its
 * CollectReward with false and true.
 */
using UnityEngine;
using UnityEngine.UI;
using Zensano;
using JalneRen;

public class OffLineUI : UIBase
{
    public static OffLineUI Instance = null;
	public Text titleText;
	public Text rewardDesText;
	public Text rewardNumberText;
	public Text collectBtText;
	public Text doubleBtText;
	public GameObject collectButton;
	public GameObject doubleButton;

	void Awake()
	{
		Instance = this;
        // trigger
        EventTrigger.Get(collectButton).onClick = CollectClick;
        EventTrigger.Get(doubleButton).onClick = DoubleClick;
    }

	void Update()
	{
        if (objectNode.activeSelf == false)
	    {
	        return;
	    }

        UpdateLabel();
	}

    private void OnEnable()
    {
        RefreshUI();
    }

	public void RefreshUI()
	{
		Debug.Log("OffLineUI.RefreshUI");
	}


	protected void UpdateLabel()
    {
        // Labels update only while a DialogOfflinePayout instance exists; otherwise the last
        // copied text remains.
        if (DialogOfflinePayout.instance != null)
        {
			titleText.text = DialogOfflinePayout.instance.titleTextStr;
            rewardDesText.text = DialogOfflinePayout.instance.desTextStr;
            rewardNumberText.text = DialogOfflinePayout.instance.numberTextStr;
			collectBtText.text = DialogOfflinePayout.instance.buttonTake.labelStr;
			doubleBtText.text = DialogOfflinePayout.instance.buttonTakeX2.labelStr;
        }
    }      

	public void CollectClick(GameObject go)
	{
		Debug.Log("OffLineUI.CollectClick");
		DialogOfflinePayout.instance.CollectReward(false);
	}

	public void DoubleClick(GameObject go)
	{
		Debug.Log("OffLineUI.DoubleClick");
		// true asks DialogOfflinePayout for the doubled payout.
		DialogOfflinePayout.instance.CollectReward(true);
    }
}

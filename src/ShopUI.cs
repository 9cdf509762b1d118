/*
 * Runs the shop panel with a theme page and a cannon page. Each page is a recycling vertical
 * scroll list whose cells are built on demand through a registered callback. RefreshUI sizes
 * arrays for each page's cells and info records, then each callback fills its slot and maps the
 * item ID to its index. Selection is kept as an index, with -1 meaning none. Update polls
 * DialogShop for the coin balance, the labels and whether the random unlock is affordable, and
 * clicks are forwarded to DialogShop or its lists.
 */
using Zensano;
using JalneRen;

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : UIBase
{
	public static ShopUI Instance = null;

	public TweenList tweenList;
	public BCTweenNumText coinTween;
	public GameObject themeContent;
	public GameObject cannonContent;
	public LoopVerticalScrollRect themeLoop;
	public LoopVerticalScrollRect cannonLoop;
	public Text coinText;
	public Text numberText;
	public Text cannonDesText;
	public Text randomButtomDesText;
	public Text randomButtomConsumeText;
	public GameObject themeButton;
	public GameObject cannonButton;
	public GameObject closeButton;
	public Button randomButton;

	/// <summary>
	/// Indexed by list position and filled only as CreateThemeCell and CreateCannonCell run, so the
	/// slots of cells not yet built stay null.
	/// </summary>
	protected Transform[] themeCells;
	protected Transform[] cannonCells;
	protected ThemeInfo[] themeInfos;
	protected CannonInfo[] cannonInfos;
	/// <summary>
	/// Maps an ID to its list index, but only for items whose cells have been created; SelectTheme
	/// and SelectCannon fall back to scanning the data for the rest.
	/// </summary>
	protected Dictionary<string, int> themeIndexByID = new Dictionary<string, int>();
	protected Dictionary<string, int> cannonIndexByID = new Dictionary<string, int>();
	protected int selectThemeIndex = -1;
	protected int selectCannonIndex = -1;
	/// <summary>
	/// Last balance handed to the coin tween; it starts at -1 so the first poll of a real balance
	/// starts the tween.
	/// </summary>
	protected long oldCoinsBalance = -1;

	/// <summary>
	/// Returns null while nothing is selected; the other three selection properties follow the same
	/// rule.
	/// </summary>
	protected ThemeInfo selectThemeInfo {
		get {
			if (selectThemeIndex == -1)
				return null;
			return themeInfos[selectThemeIndex];
		}
	}

	protected CannonInfo selectCannonInfo {
		get {
			if (selectCannonIndex == -1)
				return null;
			return cannonInfos[selectCannonIndex];
		}
	}

	protected Transform selectThemeCell {
		get {
			if (selectThemeIndex == -1)
				return null;
			return themeCells[selectThemeIndex];
		}
	}

	protected Transform selectCannonCell {
		get {
			if (selectCannonIndex == -1)
				return null;
			return cannonCells[selectCannonIndex];
		}
	}

    void Awake()
    {
		Instance = this;

		EventTrigger.Get(themeButton).onClick = ThemeClick;
		EventTrigger.Get(cannonButton).onClick = CannonClick;
		EventTrigger.Get(closeButton).onClick = CloseClick;
		EventTrigger.Get(randomButton.gameObject).onClick = RandomClick;
		// Formats the tweened coin number with ToSimpleK before it is shown.
		coinTween.value2String += StringExtensions.ToSimpleK;
    }

    // Update is called once per frame
    void Update()
    {
        if (!objectNode.activeSelf)
        {
            return;
        }

        UpdateLabel();
        UpdateButton();
    }

    public void RefreshUI()
    {
        Debug.Log("ShopUI.RefreshUI");

        themeLoop.ClearCells();
        themeLoop.totalCount = ThemeData.instance.GetThemeCount();
        // The arrays are allocated before RefillCells because the init callbacks write into them
        // by index as cells are built.
        themeCells = new Transform[themeLoop.totalCount];
        themeInfos = new ThemeInfo[themeLoop.totalCount];
        themeLoop.RegisterInitCallback(CreateThemeCell);
        themeLoop.RefillCells();

        cannonLoop.ClearCells();
        cannonLoop.totalCount = CannonData.instance.GetCannonCount();
        cannonCells = new Transform[cannonLoop.totalCount];
        cannonInfos = new CannonInfo[cannonLoop.totalCount];
        cannonLoop.RegisterInitCallback(CreateCannonCell);
        cannonLoop.RefillCells();
    }

    protected void UpdateLabel() {
        if(DialogShop.instance != null)
        {
            if(oldCoinsBalance != Stats.instance.coinsBalance)
            {
                oldCoinsBalance = Stats.instance.coinsBalance;
                // The tween runs only when the balance has changed, so a steady balance does not
                // restart the animation every frame.
                coinTween.PlayForward((int)oldCoinsBalance);
            }
            numberText.text = DialogShop.instance.labelUnlockedStr;
            cannonDesText.text = DialogShop.instance.cannonsList.randomLabelStr;
            randomButtomDesText.text = DialogShop.instance.cannonsList.buttonUnlock.upgradeLabelStr;
            randomButtomConsumeText.text = DialogShop.instance.cannonsList.buttonUnlock.priceLabelStr;
        }
    }

    protected void UpdateButton() {
        if(DialogShop.instance != null)
        {
        	randomButton.interactable = DialogShop.instance.cannonsList.buttonUnlock.canAffordUpgrade;
        }
    }

	protected void CreateThemeCell(Transform cell, int index)
	{
		ThemeInfo themeInfo = ThemeData.instance.GetThemeInfo(index);

		themeCells[index] = cell;
		themeInfos[index] = themeInfo;
		themeIndexByID[themeInfo.themeId] = index;

		var image = cell.Find("Image").GetComponent<Image> ();
		Function.SetImage (image, themeInfo.preview);
		// The highlight comes from the stored index, which SelectTheme may have set before this
		// cell existed.
		cell.Find("Select").gameObject.SetActive(index == selectThemeIndex);
		cell.Find("Lock").gameObject.SetActive(!themeInfo.unlocked);

		// The closure captures this cell and its index, so each cell reports its own position.
		EventTrigger.Get(cell.gameObject).onClick = (obj) => {
			CellThemeClick(cell, index);
		};
	}

	protected void CreateCannonCell(Transform cell, int index)
	{
		CannonInfo cannonInfo = CannonData.instance.GetCannonInfo(index);

		cannonCells[index] = cell;
		cannonInfos[index] = cannonInfo;
		cannonIndexByID[cannonInfo.cannonId] = index;

		var image = cell.Find("Image").GetComponent<Image> ();
		Function.SetImage (image, cannonInfo.preview);
		cell.Find("Select").gameObject.SetActive(index == selectCannonIndex);
		cell.Find("Lock").gameObject.SetActive(!cannonInfo.unlocked);

		EventTrigger.Get(cell.gameObject).onClick = (obj) => {
            CellCannonClick(cell, index);
		};
	}

	protected void CellThemeClick(Transform cell, int index)
	{
		Debug.Log("ShopUI.CellClick index = " + index);

		// Locked themes are forwarded too; DialogShop's theme list receives the click either way.
		ThemeInfo themeInfo = ThemeData.instance.GetThemeInfo(index);

        DialogShop.instance.themesList.ThemeClick(themeInfo);
	}

	protected void CellCannonClick(Transform cell, int index)
	{
		Debug.Log("ShopUI.CellClick index = " + index);

		CannonInfo cannonInfo = CannonData.instance.GetCannonInfo(index);

		// Clicks on locked cannons are ignored here, unlike clicks on theme cells.
		if (!cannonInfo.unlocked)
			return;

        DialogShop.instance.cannonsList.SelectCannon(cannonInfo.cannonId);
	}

	public void SelectTheme(string themeId)
	{
		// If the cell is not built yet, only the index is stored; CreateThemeCell applies the
		// highlight when the cell appears. The old highlight is cleared first in both cases; the
		// cell is null when nothing was selected.
		if(null != selectThemeCell)
		    selectThemeCell.Find("Select").gameObject.SetActive(false);
		if (!themeIndexByID.ContainsKey(themeId)) {
			for(int i = 0; i < ThemeData.instance.GetThemeCount(); ++i)
			{
				ThemeInfo themeInfo = ThemeData.instance.GetThemeInfo(i);
				if(themeInfo.themeId.Equals(themeId))
				{
					selectThemeIndex = i;
					break;
				}
			}
		} else {
			selectThemeIndex = themeIndexByID[themeId];
			selectThemeCell.Find("Select").gameObject.SetActive(true);
		}
	}

	public void SelectCannon(string cannonId)
	{
		// Same steps as SelectTheme, using the cannon arrays and the cannon index map.
		if(null != selectCannonCell)
		    selectCannonCell.Find("Select").gameObject.SetActive(false);
		if (!cannonIndexByID.ContainsKey(cannonId)) {
			for(int i = 0; i < CannonData.instance.GetCannonCount(); ++i)
			{
				CannonInfo cannonInfo = CannonData.instance.GetCannonInfo(i);
				if(cannonInfo.cannonId.Equals(cannonId))
				{
					selectCannonIndex = i;
					break;
				}
			}
		} else {
			selectCannonIndex = cannonIndexByID[cannonId];
			selectCannonCell.Find("Select").gameObject.SetActive(true);
		}
	}

    public void ChangePage(int pType) {
        // A value of 1 shows the theme page and 2 the cannon page; any other value hides both.
        themeContent.SetActive(1 == pType);
        cannonContent.SetActive(2 == pType);
    }

    public override void OpenUI()
    {
    	// Opening plays tween 0 and rebuilds both lists, so lock and selection states are read
    	// fresh.
    	tweenList.PlayForwardForce(0);
        RefreshUI();
    }

    public override void CloseUI()
    {
        // Closing plays tween 1 forward rather than deactivating objectNode here.
        tweenList.PlayForwardForce(1);
    }

    public void ThemeClick(GameObject go)
    {
    	Debug.Log("ShopUI.ThemeClick");

        DialogShop.instance.ThemePageClick();
    }

    public void CannonClick(GameObject go)
    {
    	Debug.Log("ShopUI.CannonClick");

        DialogShop.instance.CannonPageClick();
    }

    public void CloseClick(GameObject go)
    {
    	Debug.Log("ShopUI.CloseClick");

        DialogShop.instance.CloseClick();
    }

    public void RandomClick(GameObject go)
    {
    	Debug.Log("ShopUI.RandomClick");

    	// Only a true result refreshes the visible cannon cells and plays the unlock sound.
    	if(DialogShop.instance.cannonsList.RandomClick())
    	{
    		cannonLoop.RefreshCells();
    		AudioManager.Instance.PlayNewSound("UnlockCannon");
        }
    }
}

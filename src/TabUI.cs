/*
 * Binds one upgrade tab widget to one of Menu's four tabs, chosen by the index that RefreshUI
 * stores. Every frame it polls that tab for its value text, its price and its upgrade state.
 */
using Zensano;
using JalneRen;

using UnityEngine;
using UnityEngine.UI;

public class TabUI : PrefabNode
{
	public Button upgradeButton;
	public GameObject tipsArrow;
	public Text tabValueText;
	public Text tabBtValueText;

	protected int tabIndex = -1;
	protected bool isUnlock = true;

	/// <summary>
	/// Indexes 0 to 3 pick a tab and any other value yields null; tabIndex starts at -1, so
	/// RefreshUI must run before the first Update reads tab.
	/// </summary>
	protected Tab tab {
		get {
			if (tabIndex == 0)
				return Menu.instance.tabFireFrequency;
			else if (tabIndex == 1)
				return Menu.instance.tabFirePower;
			else if (tabIndex == 2)
				return Menu.instance.tabCoins;
			else if (tabIndex == 3)
				return Menu.instance.tabOffline;
			else
				return null;
		}
	}

	void Awake()
	{
		// Clicks on this object go to UpGradeButtonClick, which checks isUnlock as well.
		EventTrigger.AddClickByButton(gameObject, UpGradeButtonClick);
	}

    // Update is called once per frame
    void Update()
    {
    	UpdateLabel();
    	UpdateButton();
    }

    public void RefreshUI(int index) {
    	Debug.Log("TabUI.RefreshUI");

    	tabIndex = index;
    }

    protected void UpdateLabel() {
    	tabValueText.text = tab.labelValue.text;
    	tabBtValueText.text = tab.buttonUpgrade.priceLabelStr;
    }

    public void UpdateButton() {
		// The button needs both isUnlock, set by SetTabActive, and affordability; the arrow hint
		// follows the result.
		upgradeButton.interactable = isUnlock && tab.buttonUpgrade.canAffordUpgrade;
		upgradeButton.transform.eulerAngles = new Vector3(0, 0, tab.buttonUpgrade.rotation);
		tipsArrow.SetActive(upgradeButton.interactable);
    }

    public void SetTabActive(bool isActive) {
    	isUnlock = isActive;
    }

    public void SetTabSelect(bool isSelect) {
    }

    protected void PageButtonClick(GameObject go) {
        if (!tab.enabled)
            return;

        tab.TabButtonPressed();
        transform.SetAsLastSibling();
    }

    protected void UpGradeButtonClick(GameObject go) {
    	if(!isUnlock)
    		return;
        tab.TabUpgradeClick();
    }
}

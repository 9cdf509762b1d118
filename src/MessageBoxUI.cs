/*
 * A reusable modal box with an optional title, content text, coin amount, chest image and up to
 * three buttons, each tied to a stored callback. OpenUI opens the base UI, hides every part, then
 * enables only the requested ones. Because of that reset, ShowChest, ShowCoin and
 * ShowSpecialButton must be called after OpenUI. CloseUI clears all callbacks, so a later click on
 * a stale button does nothing. Callers often close and reopen the box from inside a button
 * callback to chain dialogs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Zensano;
using JalneRen;

public class MessageBoxUI : UIBase
{
    public static MessageBoxUI Instance = null;

    public Text titleText;
    public Text contentText;
    public Text leftBtnText;
    public Text rightBtnText;
    public Text coinNumberText;
    public Text specialBtnText;

	public GameObject titleObject;
    public GameObject coinObject;
    public GameObject chestObject;
    public GameObject contentObject;
    public GameObject leftBtnObject;
    public GameObject rightBtnObject;
    public GameObject specialBtnObject;

    /// <summary>
    /// Set by OpenUI or ShowSpecialButton and cleared by CloseUI. A click while a callback is null
    /// does nothing.
    /// </summary>
    private Action _leftBtnCallback;
    private Action _rightBtnCallback;
    private Action _specialBtnCallback;


	void Awake()
    {
        Instance = this;

        // trigger
        EventTrigger.Get(leftBtnObject).onClick = LeftBtnClick;
        EventTrigger.Get(rightBtnObject).onClick = RightBtnClick;
        EventTrigger.Get(specialBtnObject).onClick = SpecialBtnClick;
	}

	void Update()
	{
        if (objectNode.activeSelf == false)
	    {
	        return;
	    }
	}

    public void ShowCoin(int coinValue)
    {
        coinObject.SetActive(true);
        // The amount is shown in ToSimpleK form, matching the HUD coin bar.
        coinNumberText.text = coinValue.ToSimpleK();
    }

    public void ShowChest()
    {
        chestObject.SetActive(true);
    }

    public void ShowSpecialButton(string btnStr, Action callback = null)
    {
        specialBtnText.text = btnStr;
        // Call after OpenUI, which hides this button again.
        _specialBtnCallback = callback;

        specialBtnObject.SetActive(true);
    }

    public void OpenUI(string titleStr, string contentStr,
        bool showLeftBtn = false, string leftBtnStr = "", Action leftCallback = null,
        bool showRightBtn = false, string rightBtnStr = "", Action rightCallback = null)
    {
        OpenUI();
        // Runs after the base open, so leftovers from the previous use are hidden before the new
        // parts are enabled.
        HideAllContent();

        // title
        if (!string.IsNullOrEmpty(titleStr))
        {
            // An empty or null title leaves the title hidden; the old text stays in the label.
            titleText.text = titleStr;
            titleObject.SetActive(true);
        }

        // content
        if (!string.IsNullOrEmpty(contentStr))
        {
            contentText.text = contentStr;
            contentObject.SetActive(true);
        }

        // left button
        if (showLeftBtn)
        {
            leftBtnObject.SetActive(true);
            // The callback is replaced only when this button is shown; otherwise the previous one
            // stays until CloseUI.
            _leftBtnCallback = leftCallback;
            leftBtnText.text = leftBtnStr;            
        }
        
        // right button
        if (showRightBtn)
        {
            rightBtnObject.SetActive(true);
            _rightBtnCallback = rightCallback;
            rightBtnText.text = rightBtnStr;   
        }        
    }

    public override void CloseUI()
    {
        base.CloseUI();
        _leftBtnCallback = null;
        _rightBtnCallback = null;
        _specialBtnCallback = null;
    }

    public void HideAllContent()
    {
        titleObject.SetActive(false);
        coinObject.SetActive(false);
        chestObject.SetActive(false);
        contentObject.SetActive(false);
        leftBtnObject.SetActive(false);
        rightBtnObject.SetActive(false);
        specialBtnObject.SetActive(false);
    }

	public void LeftBtnClick(GameObject go)
	{
        Debug.Log("MessageBoxUI.LeftClick");

        if (_leftBtnCallback != null)
        {
            // The callback may close and reopen this box, reassigning these fields; the delegate
            // already invoked still runs to completion.
            _leftBtnCallback();
        }
	}

	public void RightBtnClick(GameObject go)
	{
        Debug.Log("MessageBoxUI.RightClick");
        
        if (_rightBtnCallback != null)
        {
            _rightBtnCallback();
        }
	}

    public void SpecialBtnClick(GameObject go)
    {
        Debug.Log("MessageBoxUI.SpecialBtnClick");

        if (_specialBtnCallback != null)
        {
            _specialBtnCallback();
        }
    }
}

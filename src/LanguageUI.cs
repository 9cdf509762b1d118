/*
 * Shows the language picker: a recycling vertical list of names from TextManager whose cell clicks
 * and close click are passed on to DialogLanguage. OpenUI plays the intro tween and rebuilds the
 * list, CloseUI waits for the reverse tween before closing, and the title is refreshed each frame
 * while visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Zensano;
using JalneRen;

public class LanguageUI : UIBase
{
    public static LanguageUI Instance = null;

    public TweenList tweenList;
    public Text titleText;
    public GameObject closeButton;
    public LoopVerticalScrollRect languageList;

    void Awake()
    {
        Instance = this;

        EventTrigger.Get(closeButton).onClick = ClickClose;
    }

    void Update()
    {
        if (!objectNode.activeSelf)
        {
            return;
        }

        UpdateLabel();
    }

    public void RefreshUI()
    {
        Debug.Log("LanguageUI.RefreshUI");

        languageList.ClearCells();
        // The callback is registered before RefillCells so the cells it creates are filled; count
        // comes from languages and names from languageNames at the same index.
        languageList.RegisterInitCallback(CreateCell);
        languageList.totalCount = TextManager.languages.Length;
        languageList.RefillCells();
    }

    protected void UpdateLabel()
    {
        titleText.text = DialogLanguage.instance.headerStr;
    }

    protected void CreateCell(Transform cell, int index)
    {
        Text text = cell.Find("Button/Text").GetComponent<Text>();
        text.text = TextManager.languageNames[index];

        // Each cell's handler captures its own index.
        EventTrigger.Get(cell.Find("Button").gameObject).onClick = delegate(GameObject obj) {
            ClickCell(index);
        };
    }
    protected void ClickCell(int index)
    {
        Debug.Log("LanguageUI.ClickCell");
        DialogLanguage.instance.HandleButtonsClick(index);
    }
    protected void ClickClose(GameObject go)
    {
        DialogLanguage.instance.HandleButtonClose();
    }

	public override void OpenUI()
    {
        base.OpenUI();
        tweenList.PlayForward(0);

        RefreshUI();
	}

    public override void CloseUI()
    {
        // base.CloseUI runs only after the reverse tween finishes.
        tweenList.PlayReverse(0, ()=> {
            base.CloseUI();
        });
    }
}

/*
 * Counted loading overlay: each AddLoad raises the count and shows it, each RemoveLoad lowers it,
 * and it hides at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Zensano;

public class LoadingUI : UIBase
{
    public static LoadingUI Instance = null;

    public int loadingNumber = 0;

	void Awake()
	{
        Instance = this;

        EventTrigger.Get(objectNode.transform.Find("Bottom").gameObject);
	}

    void Update()
    {

    }

	public void RefreshUI()
	{
		
	}

    public void AddLoad()
    {
        loadingNumber++;
        objectNode.SetActive(0 < loadingNumber);
    }
    public void RemoveLoad()
    {
        loadingNumber--;
        // An extra RemoveLoad is clamped and logged: count 0 becomes -1, is reset to 0, and the
        // overlay stays hidden.
        if (0 > loadingNumber)
        {
            loadingNumber = 0;
            Debug.LogError("LoadingUI.RemoveLoad loadingNumber < 0");
        }
        objectNode.SetActive(0 < loadingNumber);
    }

    public override void OpenUI()
    {
        base.OpenUI();

        RefreshUI();
    }
    /// <summary>
    /// Does not call the base close, so visibility follows only the load count.
    /// </summary>
    public override void CloseUI()
    {
        
    }
}

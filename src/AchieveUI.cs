/*
 * Shows a dialog panel for the theme held by DialogTheme.instance. OpenUI fills the icon, lock
 * markers, new tag and progress bar from the theme info, and plays a sound in unlock mode. While
 * the panel is active, every frame copies the dialog's header, description, progress and button
 * strings into the text fields. Awake publishes the static Instance and routes the OK button to
 * DialogTheme.instance.ClickOK.
 */
using UnityEngine;
using UnityEngine.UI;
using JalneRen;

public class AchieveUI : UIBase 
{
	/// <summary>
	/// Assigned in Awake to the instance that woke most recently, and null until one has.
	/// </summary>
	public static AchieveUI Instance = null;
	
	public Text newText;
	public Text desText;
	public Text numberText;
	public Text OKBtText;
	
	public GameObject OKButton;
	
	public Image propressImage;

	public AchieveUI ()
	{
	}
	
	void Awake()
	{
        AchieveUI.Instance = this;
        Zensano.EventTrigger.Get(OKButton).onClick = new Zensano.EventTrigger.VoidDelegate(this.OKClick);
    }
	
	void Update () 
	{
        // Texts are copied only while objectNode is active, so strings changed while it is hidden
        // appear on the next active frame.
        if (!objectNode.activeSelf)return;
        UpdateLabel();
	}
    
    public void RefreshUI()
    {
        Debug.Log("AchieveUI.RefreshUI");
        
        ThemeInfo info = DialogTheme.instance.themeInfo;
        Image imageIcon = transform.Find("Object/UI/Up/Icon/Image").GetComponent<Image>();
        Zensano.Function.SetImage(imageIcon, info.preview, false);
        transform.Find("Object/UI/Up/Icon/Lock").gameObject.SetActive(!info.unlocked);
        transform.Find("Object/UI/Lock").gameObject.SetActive(!info.unlocked);
        newText.gameObject.SetActive(DialogTheme.instance.mode == DialogThemeModes.Unlock);
        // Guards the division. With unlockValue 0 the fill is left as it was and the bar is hidden
        // below. For example, current 3 of 10 gives a fillAmount of 0.3.
        if (0 < info.unlockValue)
        {
            propressImage.fillAmount = (float)info.GetCurrentValue() / (float)info.unlockValue;
        }
        transform.Find("Object/UI/ProgressBar").gameObject.SetActive(0 < info.unlockValue);
    }
    
    protected void UpdateLabel()
    {
        if (DialogTheme.instance != null)
        {
            newText.text = DialogTheme.instance.headerStr;
            desText.text = DialogTheme.instance.labelUnlockStr;
            numberText.text = DialogTheme.instance.labelProgressStr;
            OKBtText.text = DialogTheme.instance.buttonOkStr;
        }
    }
    
    public void OKClick(GameObject go)
    {
        Debug.Log("AchieveUI.OKClick");
        DialogTheme.instance.ClickOK();
    }
    
    public override void OpenUI()
    {
        base.OpenUI();
        // RefreshUI runs after base.OpenUI and reads DialogTheme.instance, which must already be
        // set.
        RefreshUI();
        // play sound
        if (DialogThemeModes.Unlock == DialogTheme.instance.mode)
        {
            AudioManager.Instance.PlayNewSound("AchieveFinish", false, null);
        }
    }
}

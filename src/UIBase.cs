/*
 * Base for panels whose OpenUI and CloseUI toggle objectNode's active state.
 */
using UnityEngine;

public class UIBase : PrefabNode
{
    public virtual void OpenUI()
    {
        objectNode.SetActive(true);
    }

    public virtual void CloseUI()
    {
        objectNode.SetActive(false);
    }
}

/*
 * Drives a test screen for one prefab path: four buttons take out or return instances and resize a
 * permanent pool, while four texts show live counts every frame. Start requests a permanent pool
 * count of 10, and the per-add and per-remove buttons make the same call with that count moved by
 * 10.
 */
using Zensano;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TestResourcePool : MonoBehaviour
{
    public Transform parent;

    public GameObject addButton;

    public GameObject removeButton;

    public GameObject perAddButton;

    public GameObject perRemoveButton;

    public Text curNumber;

    public Text poolNumber;

    public Text perPoolNumber;

    public Text perNumber;

    /// <summary>
    /// Instances handed out by OnClick_Add, in arrival order; OnClick_Remove returns index 0 first.
    /// </summary>
    private List<GameObject> objectList = new List<GameObject>();

    private string prefabPath = "Prefabs/UI/Test";

    void Awake()
    {
        EventTrigger.Get(addButton).onClick = OnClick_Add;

        EventTrigger.Get(removeButton).onClick = OnClick_Remove;

        EventTrigger.Get(perAddButton).onClick = OnClick_PerAdd;

        EventTrigger.Get(perRemoveButton).onClick = OnClick_PerRemove;
    }

    // Start is called before the first frame update
    void Start()
    {
        ResourceManager.LoadPermanentPoolResource<GameObject>(prefabPath, false, 10, true ,null);
    }

    // Update is called once per frame
    void Update()
    {
        curNumber.text = objectList.Count.ToString();

        poolNumber.text = ResourcePool.GetCountFromCachePool(prefabPath).ToString();

        perPoolNumber.text = ResourcePool.GetCountFromPermanentPool(prefabPath).ToString();

        perNumber.text = ResourcePool.GetPermanentCount(prefabPath).ToString();
    }

    private void OnClick_Add(GameObject go)
    {
        // The instance arrives in the callback, which records it and parents it with
        // worldPositionStays false, so its local transform is kept.
        ResourceManager.LoadResource<GameObject>(prefabPath, false, delegate (GameObject obj)
        {
            objectList.Add(obj);

            obj.transform.SetParent(parent, false);
        });
    }

    private void OnClick_Remove(GameObject go)
    {
        // With an empty list there is nothing to return.
        if (objectList.Count <= 0)
        {
            return;
        }

        ResourceManager.RemoveResource(prefabPath, false, objectList[0]);
        objectList.RemoveAt(0);
    }


    private void OnClick_PerAdd(GameObject go)
    {
        int count = ResourcePool.GetPermanentCount(prefabPath);
        // Requests the current count plus 10, e.g. 10 becomes 20.
        ResourceManager.LoadPermanentPoolResource<GameObject>(prefabPath, false, count + 10, true, null);
    }

    private void OnClick_PerRemove(GameObject go)
    {
        int count = ResourcePool.GetPermanentCount(prefabPath);

        // Below 10 the request is skipped, so the count asked for is never negative: 14 becomes 4,
        // 9 stays 9.
        if (count < 10)
        {
            return;
        }

        ResourceManager.LoadPermanentPoolResource<GameObject>(prefabPath, false, count - 10, true, null);
    }

}

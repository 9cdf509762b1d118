// Stand-in for the app store's billing service: a purchase is always answered unpaid ("0_" + product id); only a test's own call to SetPaidForTest makes it answer paid ("1_" + product id).
using System;
using UnityEngine;

public static class AppStore
{
    private static bool _paid;

    public static void SetPaidForTest(bool paid)
    {
        _paid = paid;
    }

    public static void Purchase(string productId, Action<string> onResult)
    {
        Debug.Log("AppStore.Purchase " + productId + (_paid ? " paid" : " unpaid"));
        if (onResult != null) onResult((_paid ? "1_" : "0_") + productId);
    }
}

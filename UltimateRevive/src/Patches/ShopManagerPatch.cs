/*
 * Attaches one ReviveManager to the ShopManager's game object when it awakes, so the revive key is
 * polled while that object exists.
 */
using HarmonyLib;
using UnityEngine;

namespace UltimateRevive.Patches;

[HarmonyPatch(typeof(ShopManager))]
internal class ShopManagerPatch
{
    [HarmonyPatch("Awake")]
    [HarmonyPostfix]
    private static void keyboardListener(ShopManager __instance)
    {
        if (__instance == null)
        {
            return;
        }

        // The component check prevents a second poller if Awake runs again on the same object.
        if (__instance.gameObject.GetComponent<ReviveManager>() == null)
        {
            __instance.gameObject.AddComponent<ReviveManager>();
            Debug.Log("[UltimateRevive] Added keyboard event listener");
        }
    }
}

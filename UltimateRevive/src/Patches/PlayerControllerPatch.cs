/*
 * After each PlayerController physics step, this records whether a dead player's head is being
 * grabbed. It publishes the head and a flag as static state that the cart prompt and ReviveManager
 * read.
 */
using HarmonyLib;

namespace UltimateRevive.Patches;

[HarmonyPatch(typeof(PlayerController))]
internal class PlayerControllerPatch
{
    public static PlayerDeathHead grabHead;
    public static bool isGrab;

    [HarmonyPatch("FixedUpdate")]
    [HarmonyPostfix]
    private static void PlayerGrabHeadPatch(PlayerController __instance)
    {
        if (__instance == null)
        {
            return;
        }

        if (__instance.physGrabActive && __instance.physGrabObject != null)
        {
            var playerHead = __instance.physGrabObject.GetComponent<PlayerDeathHead>();
            if (playerHead != null && playerHead.playerAvatar != null)
            {
                grabHead = playerHead;
                isGrab = true;
            }
        }
        else
        {
            // Only the flag is cleared, so grabHead keeps the last head and readers must check
            // isGrab first.
            isGrab = false;
        }
    }
}

using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace UltimateRevive.Patches;

/// <summary>
/// Draws the revive prompt each cart update while a head is held outside the shop.
/// </summary>
[HarmonyPatch(typeof(PhysGrabCart))]
internal class PhysGrabCartPatch
{
    [HarmonyPatch("Update")]
    [HarmonyPostfix]
    private static void displayText()
    {
        if (!SemiFunc.RunIsShop() && PlayerControllerPatch.isGrab)
        {
            FieldInfo fieldName = AccessTools.Field(typeof(PlayerAvatar), "playerName");
            // playerName is read by reflection because it is not accessed directly here.
            var value = fieldName.GetValue(PlayerControllerPatch.grabHead.playerAvatar);

            PlayerHealth health = PlayerController.instance.playerAvatarScript.playerHealth;
            FieldInfo healthType = AccessTools.Field(typeof(PlayerHealth), "health");
            var healthValue = (int)healthType.GetValue(health);

            var cost = ConfigManager.hpCost.Value;
            var key = ConfigManager.reviveKey.Value;

            // Matches the revive check: health must be at least the cost, e.g. 20 HP with cost 20
            // still shows the prompt.
            if (healthValue < cost)
            {
                var color = new Color(1, 0, 0);
                ItemInfoExtraUI.instance.ItemInfoText($"Your HP is below {cost}", color);
            }
            else
            {
                var color = new Color(0.2f, 0.8f, 0.1f);
                ItemInfoExtraUI.instance.ItemInfoText($"Press [{key}] to revive {value} with {cost} HP", color);
            }
        }
    }
}

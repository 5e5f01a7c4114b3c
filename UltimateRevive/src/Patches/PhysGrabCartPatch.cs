/*
 * After each cart update outside the shop, this shows a prompt while the local player holds a dead
 * player's head. The prompt is either the key and HP cost for reviving that player or a red
 * warning that health is too low. Grab state comes from PlayerControllerPatch, and private game
 * fields are read through reflection.
 */
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace UltimateRevive.Patches;

[HarmonyPatch(typeof(PhysGrabCart))]
internal class PhysGrabCartPatch
{
    [HarmonyPatch("Update")]
    [HarmonyPostfix]
    private static void displayText()
    {
        // isGrab and grabHead are written by the PlayerController FixedUpdate postfix, so this
        // reads the latest physics-step state.
        if (!SemiFunc.RunIsShop() && PlayerControllerPatch.isGrab)
        {
            FieldInfo playerNameField = AccessTools.Field(typeof(PlayerAvatar), "playerName");
            var playerName = playerNameField.GetValue(PlayerControllerPatch.grabHead.playerAvatar);

            PlayerHealth health = PlayerController.instance.playerAvatarScript.playerHealth;
            FieldInfo healthField = AccessTools.Field(typeof(PlayerHealth), "health");
            var healthValue = (int)healthField.GetValue(health);

            var cost = ConfigManager.hpCost.Value;
            var key = ConfigManager.reviveKey.Value;

            // Same threshold as ReviveManager: with a cost of 20, health 19 shows the warning and
            // health 20 shows the prompt.
            if (healthValue < cost)
            {
                ItemInfoExtraUI.instance.ItemInfoText($"Your HP is below {cost}", Color.red);
            }
            else
            {
                ItemInfoExtraUI.instance.ItemInfoText($"Press [{key}] to revive {playerName} with {cost} HP", new Color(0.2f, 0.8f, 0.1f));
            }
        }
    }
}

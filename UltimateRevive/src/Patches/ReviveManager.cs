/*
 * Polls the configured key every frame. When the key is pressed while a dead player's head is held
 * and health is at least the cost, it revives that player and charges the HP by hurting the local
 * player.
 */
using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UltimateRevive.Patches;

internal class ReviveManager : MonoBehaviour
{
    private void Update()
    {
        // The config string is used as a control path under the keyboard, such as "h"; a name
        // matching no control makes the indexer throw.
        var key = (ButtonControl)Keyboard.current[ConfigManager.reviveKey.Value];

        if (key.wasPressedThisFrame)
        {
            var head = PlayerControllerPatch.grabHead;

            var health = PlayerController.instance.playerAvatarScript.playerHealth;
            var healthField = AccessTools.Field(typeof(PlayerHealth), "health");
            var healthValue = (int)healthField.GetValue(health);

            var hpCost = ConfigManager.hpCost.Value;

            // With a cost of 20, health 20 passes and ends at 0 after Hurt, while health 19 is
            // blocked.
            if (healthValue >= hpCost && healthValue >= (healthValue - hpCost) && PlayerControllerPatch.isGrab)
            {
                var inExtractionPointField = AccessTools.Field(typeof(PlayerDeathHead), "inExtractionPoint");
                var inExtractionPoint = (bool)inExtractionPointField.GetValue(head);

                if (!inExtractionPoint)
                {
                    // The head's private flag is set true only around Revive and restored to false
                    // right after.
                    inExtractionPointField.SetValue(head, true);
                    head.Revive();
                    // HP is charged only when the revive branch ran.
                    health.Hurt(hpCost, true);
                    inExtractionPointField.SetValue(head, false);
                }
            }
        }
    }
}

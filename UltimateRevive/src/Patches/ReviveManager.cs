using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UltimateRevive.Patches;

internal class ReviveManager : MonoBehaviour
{
    private void Update()
    {
        // Throws if the configured key does not resolve to a button control.
        var key = (ButtonControl)Keyboard.current[ConfigManager.reviveKey.Value];

        if (key.wasPressedThisFrame)
        {
            var head = PlayerControllerPatch.grabHead;
            var grab = PlayerControllerPatch.isGrab;

            var health = PlayerController.instance.playerAvatarScript.playerHealth;
            var healthType = AccessTools.Field(typeof(PlayerHealth), "health");
            var healthValue = (int)healthType.GetValue(health);

            var hpCost = ConfigManager.hpCost.Value;

            if (healthValue >= hpCost && healthValue >= (healthValue - hpCost) && grab)
            {
                var headType = AccessTools.Field(typeof(PlayerDeathHead), "inExtractionPoint");
                var headValue = (bool)headType.GetValue(head);

                if (!headValue)
                {
                    // inExtractionPoint is set true only around Revive and restored after, and the
                    // revive is skipped if the head is already in one.
                    headType.SetValue(head, true);
                    head.Revive();
                    // The cost is taken only after Revive is called.
                    health.Hurt(hpCost, true);
                    headType.SetValue(head, false);
                }
            }
        }
    }
}

/*
 * BepInEx entry point: on load it creates a log source, binds the config, and applies the Harmony
 * patches for the shop, player controller and cart classes.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UltimateRevive.Patches;
using UnityEngine;

namespace UltimateRevive;

[BepInPlugin(modGUID, modName, modVersion)]
public class UltimateRevive : BaseUnityPlugin
{
    private const string modGUID = "Bellator.UltimateRevive";
    private const string modName = "REPO Ultimate Revive";
    private const string modVersion = "1.0.0";

    private readonly Harmony harmony = new Harmony(modGUID);

    private static UltimateRevive Instance;

    internal ManualLogSource mls;

    private void Awake()
    {
        // Only the first plugin instance is recorded.
        if (Instance == null)
        {
            Instance = this;
        }

        mls = BepInEx.Logging.Logger.CreateLogSource(modGUID);
        // Bound before patching so the config entries exist when the postfixes first read them.
        ConfigManager.Initialize(Config);
        mls.LogInfo("[Bellator] Ultiumate Revive Inited.");

        // ReviveManager needs no patch; the ShopManager postfix adds it as a component.
        harmony.PatchAll(typeof(UltimateRevive));
        harmony.PatchAll(typeof(ShopManagerPatch));
        harmony.PatchAll(typeof(PlayerControllerPatch));
        harmony.PatchAll(typeof(PhysGrabCartPatch));
    }
}

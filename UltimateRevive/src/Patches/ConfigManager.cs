/*
 * Binds the revive HP cost and the revive key name to the BepInEx config file, exposing both as
 * static entries for the patches to read.
 */
using BepInEx.Configuration;

namespace UltimateRevive.Patches;

internal class ConfigManager
{
    public static ConfigEntry<int> hpCost;
    public static ConfigEntry<string> reviveKey;

    /// <summary>
    /// Must run before any patch reads hpCost or reviveKey, since both stay null until then.
    /// </summary>
    public static void Initialize(ConfigFile cfg)
    {
        hpCost = cfg.Bind(
            "Revive HP Settings",
            "StaminaCost",
            20,
            "The amount of hp consumed when reviving."
        );

        reviveKey = cfg.Bind(
            "Controls",
            "ReviveKey",
            "h",
            "The key used to trigger a revive."
        );
    }
}

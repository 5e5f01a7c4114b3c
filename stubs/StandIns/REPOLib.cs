// Stand-in for REPOLib's Valuables module: a valuable's prefab is added to each named level pool of the game.
using System.Collections.Generic;
using BepInEx.Logging;
using UnityEngine;

namespace REPOLib.Modules
{
    public static class Valuables
    {
        static readonly ManualLogSource logger = new("REPOLib");
        internal static readonly Dictionary<string, List<GameObject>> pools = new();

        public static void RegisterValuable(GameObject prefab, List<string> presetNames)
        {
            if (prefab == null)
            {
                logger.LogError("Failed to register a valuable: its prefab is null.");
                return;
            }
            foreach (var name in presetNames)
            {
                pools.TryAdd(name, new());
                pools[name].Add(prefab);
            }
            logger.LogInfo($"Registered valuable \"{prefab.name}\" in {string.Join(", ", presetNames)}");
        }
    }
}

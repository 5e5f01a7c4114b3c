/*
 * Registers the plugin with BepInEx, keeps its logger in a static field for the other classes, and
 * applies every Harmony patch in this assembly once on load.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace REPO_SpawnEnemy
{
    [BepInPlugin("com.NorletiaMod.REPO.SpawnEnemy", "SpawnEnemy", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        internal static ManualLogSource logger;
        public void Awake()
        {
            //插件启动时
            logger = base.Logger;
            logger.LogInfo("SpawnEnemy插件加载成功！");
            var harmony = new Harmony("NorletiaMod.REPO.SpawnEnemy");
            harmony.PatchAll();
        }
    }
}

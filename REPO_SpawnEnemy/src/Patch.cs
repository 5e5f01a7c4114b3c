/*
 * Hooks the Awake of PlayerController with a Harmony postfix, so the spawn window object is
 * created as soon as a player controller exists in the scene.
 */
using HarmonyLib;
using UnityEngine;

namespace REPO_SpawnEnemy
{
    public class Patch
    {
        [HarmonyPatch(typeof(PlayerController))]
        public static class PlayerControllerPatch
        {
            [HarmonyPostfix]
            [HarmonyPatch("Awake")]
            static public void AwakePatch()
            {
                // Every PlayerController's Awake runs this postfix, so this lookup keeps only one
                // SpawnEnemyGUI object alive at a time.
                if (UnityEngine.Object.FindObjectOfType<SpawnEnemyGUI>() == null)
                {
                    GameObject myGUIObject = new GameObject("SpawnEnemyGUI");
                    myGUIObject.SetActive(true);
                    myGUIObject.AddComponent<SpawnEnemyGUI>();
                }
            }
        }
    }
}

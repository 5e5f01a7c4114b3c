// Stand-in for the one method of HarmonyX (the Harmony that BepInEx ships) that Lib.Harmony lacks.
using System;

namespace HarmonyLib
{
    public static class HarmonyX
    {
        /// <summary>Patches the one class given.</summary>
        public static void PatchAll(this Harmony harmony, Type type) => harmony.CreateClassProcessor(type).Patch();
    }
}

/*
 * Loads an asset bundle shipped beside the plugin assembly, takes seven prefabs from it by name,
 * and registers each with REPOLib as a valuable under one of four lists of preset names. All of
 * this runs once in Awake, so the bundle is loaded before any lookup and each asset before its
 * registration.
 */
namespace MilaDex;
using UnityEngine;
using System.Collections.Generic;
using REPOLib.Modules;
using BepInEx;
using System.IO;

[BepInPlugin("MilaDex.WesleysItems", "Wesleys Items", "1.0.0")]
public class WesleysItems : BaseUnityPlugin
{
    private void Awake()
    {
        // Info.Location is the plugin DLL path, so the bundle file must sit in the same folder.
        string assemblyLocation = Path.GetDirectoryName(Info.Location);
        string bundleLocation = Path.Combine(assemblyLocation, "wesleysitems_itemprefabs");
        AssetBundle assetBundle = AssetBundle.LoadFromFile(bundleLocation);

        // Each name must match an asset in the bundle exactly.
        GameObject BeholdersEye = assetBundle.LoadAsset<GameObject>("BeholdersEye");
        GameObject BiomontyDisplay = assetBundle.LoadAsset<GameObject>("BiomontyDisplay");
        GameObject Pickle = assetBundle.LoadAsset<GameObject>("Pickle");
        GameObject PickleJar = assetBundle.LoadAsset<GameObject>("PickleJar");
        GameObject SpikyEye = assetBundle.LoadAsset<GameObject>("SpikyEye");
        GameObject BananaHolder = assetBundle.LoadAsset<GameObject>("BananaHolder");
        GameObject Webley = assetBundle.LoadAsset<GameObject>("Webley");

        
        // One list can serve several items, and the wizard-and-manor list is passed to three
        // prefabs.
        List<string> ArcticValuables = new(){
            "Valuables - Arctic",
        };
        List<string> WizardManorValuables = new(){
            "Valuables - Wizard",
            "Valuables - Manor"
        };
        List<string> ManorValuables = new(){
            "Valuables - Manor",
        };

        List<string> AllValuables = new(){
            "Valuables - Wizard",
            "Valuables - Manor",
            "Valuables - Arctic",
            "Valuables - Generic"
        };
        

        // Each prefab is registered only under the preset names in its list, and Pickle and
        // PickleJar get all four.
        Valuables.RegisterValuable(BeholdersEye, WizardManorValuables);
        Valuables.RegisterValuable(BiomontyDisplay, WizardManorValuables);
        Valuables.RegisterValuable(Pickle, AllValuables);
        Valuables.RegisterValuable(PickleJar, AllValuables);
        Valuables.RegisterValuable(SpikyEye, WizardManorValuables);
        Valuables.RegisterValuable(BananaHolder, ManorValuables);
        Valuables.RegisterValuable(Webley, ArcticValuables);
    }
}

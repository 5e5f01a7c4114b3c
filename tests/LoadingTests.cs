/*
 * Starts the host with a single look command, then checks its log for each plug-in's load message
 * and for the pools each valuable is registered in.
 */
using Xunit;

namespace Tests;

public class LoadingTests
{
    [Fact]
    public void EveryPluginLoadsAndMilaDexRegistersItsItemsInTheirPools()
    {
        var output = Host.Run("look");
        Assert.Contains("[Info   :XH_REPO_DamageShow&EnemyHealthBar_Mod] 小海怪物血量MOD加载成功!", output);
        Assert.Contains("[Info   :SpawnEnemy] SpawnEnemy插件加载成功！", output);
        Assert.Contains("[Bellator] Ultiumate Revive Inited.", output);
        // all extends wizardManor with two more pools; the trailing newline in each expected line
        // stops a longer pool list from matching.
        const string wizardManor = "Valuables - Wizard, Valuables - Manor", all = wizardManor + ", Valuables - Arctic, Valuables - Generic";
        foreach (var (item, pools) in new[] { ("BeholdersEye", wizardManor), ("BiomontyDisplay", wizardManor), ("Pickle", all),
            ("PickleJar", all), ("SpikyEye", wizardManor), ("BananaHolder", "Valuables - Manor"), ("Webley", "Valuables - Arctic") })
            Assert.Contains($"[Info   :REPOLib] Registered valuable \"{item}\" in {pools}\n", output);
    }
}

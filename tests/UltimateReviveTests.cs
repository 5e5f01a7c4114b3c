/*
 * Runs the revive plug-in through the host and checks the defaults it writes to its config file.
 * It also checks the prompt shown while a dead teammate is held, and that the revive key trades
 * the holder's HP for the teammate's revival at the configured cost.
 */
using System.IO;
using Xunit;

namespace Tests;

public class UltimateReviveTests
{
    /// <summary>
    /// This path is relative to the run directory; the tests that read or write the file use a
    /// directory from Host.NewDirectory.
    /// </summary>
    const string ConfigFile = "BepInEx/config/Bellator.UltimateRevive.cfg";

    [Fact]
    public void TheConfigFileIsWrittenWithItsEntriesUnderTheirSections()
    {
        var directory = Host.NewDirectory();
        Host.RunIn(directory, "look");
        var config = File.ReadAllText(Path.Combine(directory, ConfigFile));
        // The [^\[]* part allows no other section header in between, so each entry must sit under
        // its own section.
        Assert.Matches(@"\[Revive HP Settings\][^\[]*StaminaCost = 20\n", config);
        Assert.Matches(@"\[Controls\][^\[]*ReviveKey = h\n", config);
    }

    [Fact]
    public void HoldingADeadTeammatesHeadOutsideTheShopShowsThePrompt()
    {
        var s = Host.Screens(Host.Run("dead Bob", "look", "grab Bob", "look", "shop on", "look", "shop off", "release", "look"));
        Assert.DoesNotContain("item info", s[0]);
        Assert.Contains("item info \"Press [h] to revive Bob with 20 HP\" RGBA(0.200, 0.800, 0.100, 1.000)", s[1]);
        Assert.DoesNotContain("item info", s[2]);
        Assert.DoesNotContain("item info", s[3]);
    }

    [Fact]
    public void TheKeyRevivesTheHeldTeammateForItsCost()
    {
        // The key does nothing when nobody is held or after a release; only while Bob is grabbed
        // does it revive him, taking 20 HP (100 to 80).
        var s = Host.Screens(Host.Run("dead Bob", "key h", "look", "grab Bob", "release", "key h", "look", "grab Bob", "key h", "look"));
        Assert.Contains("player Bob 100 HP dead", s[0]);
        Assert.Contains("player Bob 100 HP dead", s[1]);
        Assert.Contains("player Player 80 HP alive", s[2]);
        Assert.Contains("player Bob 100 HP alive", s[2]);
    }

    [Fact]
    public void WithHpBelowTheCostThePromptIsRedAndNobodyIsRevived()
    {
        var directory = Host.NewDirectory();
        Directory.CreateDirectory(Path.Combine(directory, "BepInEx/config"));
        // A cost of 150 exceeds the player's 100 HP, so the prompt turns red and the key changes
        // nothing.
        File.WriteAllText(Path.Combine(directory, ConfigFile), "[Revive HP Settings]\nStaminaCost = 150\n");
        var s = Host.Screens(Host.RunIn(directory, "dead Bob", "grab Bob", "key h", "look"));
        Assert.Contains("item info \"Your HP is below 150\" RGBA(1.000, 0.000, 0.000, 1.000)", s[0]);
        Assert.Contains("player Bob 100 HP dead", s[0]);
        Assert.Contains("player Player 100 HP alive", s[0]);
    }

    [Fact]
    public void AKeyAndCostEditedInTheConfigFileAreUsedOnTheNextStart()
    {
        var directory = Host.NewDirectory();
        Host.RunIn(directory, "look");
        var path = Path.Combine(directory, ConfigFile);
        // The edit takes effect on the next run in the same directory: h no longer revives, and j
        // does, at a cost of 30 (100 to 70).
        File.WriteAllText(path, File.ReadAllText(path).Replace("StaminaCost = 20", "StaminaCost = 30").Replace("ReviveKey = h", "ReviveKey = j"));
        var s = Host.Screens(Host.RunIn(directory, "dead Bob", "grab Bob", "look", "key h", "look", "key j", "look"));
        Assert.Contains("item info \"Press [j] to revive Bob with 30 HP\"", s[0]);
        Assert.Contains("player Bob 100 HP dead", s[1]);
        Assert.Contains("player Player 70 HP alive", s[2]);
        Assert.Contains("player Bob 100 HP alive", s[2]);
    }
}

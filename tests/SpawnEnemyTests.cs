/*
 * Checks the spawn window through the host: each run starts from Level, then toggles the window
 * with Insert, switches tabs, types an enemy number and clicks buttons. The printed screens and
 * the log are then matched against the expected rows, notices and enemy positions.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests;

public class SpawnEnemyTests
{
    /// <summary>
    /// There are two setups, Duck and Bear, numbered 0 and 1, and two live enemies, Cat and Dog.
    /// There are also two points, the second farther from the origin.
    /// </summary>
    static readonly string[] Level = ["setup Duck 100", "setup Bear 200", "enemy Cat 50 0 0 10", "enemy Dog 60 5 0 5", "point 1 0 1", "point 10 0 30"];

    /// <summary>
    /// Puts the level commands ahead of the test's own, so every run starts from the same scene.
    /// </summary>
    static string Run(params string[] commands) => Host.Run([.. Level, .. commands]);

    [Fact]
    public void InsertShowsAndHidesTheWindowWithItsTabs()
    {
        var s = Host.Screens(Run("look", "key Insert", "look", "click ENG Menu", "look", "key Insert", "look"));
        Assert.DoesNotContain("gui ", s[0]);
        Assert.Contains("gui tabs: >中文菜单< | ENG Menu | 说明/Info", s[1]);
        Assert.Contains("gui tabs: 中文菜单 | >ENG Menu< | 说明/Info", s[2]);
        Assert.DoesNotContain("gui ", s[3]);
    }

    [Fact]
    public void TheEnemyTableFillsOnceTheLocalPlayerExists()
    {
        // Before the one-second wait the table holds only the waiting notice. Afterwards it lists
        // Cat, then Dog, with their health, and the button labels follow the chosen tab.
        var s = Host.Screens(Run("key Insert", "look", "wait 1", "look", "click ENG Menu", "look"));
        Assert.DoesNotContain("gui font 12: Cat", s[0]);
        Assert.Contains("gui font 12: 提示等待游戏进行...waiting for start game...", s[0]);
        Assert.Contains("gui font 12: Cat | 50/50 | [死] | [来]\ngui font 12: Dog | 60/60 | [死] | [来]", s[1]);
        Assert.Contains("gui font 12: 提示可以正常使用了,编号每把都不一样哦,have fun!", s[1]);
        Assert.Contains("gui font 12: Cat | 50/50 | [Kill] | [TP here]", s[2]);
    }

    [Fact]
    public void KillAndTeleportActOnTheirRow()
    {
        // Kill 2 acts on the second row, Dog. TP here moves Cat to (0, 1.60, 2.00), the same spot
        // an in-front spawn uses.
        var s = Host.Screens(Run("key Insert", "wait 1", "click ENG Menu", "click Kill 2", "click TP here", "look"));
        Assert.DoesNotContain("enemy Dog", s[0]);
        Assert.Contains("enemy Cat 50/50 at (0.00, 1.60, 2.00)", s[0]);
    }

    [Fact]
    public void SpawnsTheNumberedSetupInFrontOrWhenTickedAtTheFarthestPoint()
    {
        // Number 1 picks Bear. The first spawn lands in front; after the box is ticked, the second
        // lands at (10, 0, 30), not (1, 0, 1).
        var output = Run("key Insert", "click ENG Menu", "type 1", "click Spawn enemy", "look",
            "click √:Spawn Random Pos ×:Spawn in front", "click Spawn enemy", "look");
        var s = Host.Screens(output);
        Assert.Contains("[Info   :SpawnEnemy] SpawnEnemy/生成:Bear", output);
        Assert.Contains("gui font 12: NoticeSpawn Enemy/生成:Bear", s[0]);
        Assert.Contains("enemy Bear 200/200 at (0.00, 1.60, 2.00)", s[0]);
        Assert.Contains("[x] √:Spawn Random Pos ×:Spawn in front", s[1]);
        Assert.Contains("enemy Bear 200/200 at (10.00, 0.00, 30.00)", s[1]);
    }

    [Fact]
    public void NumbersOutOfRangeAreRefusedAndTextSpawnsTheFirstSetup()
    {
        // With two setups, only 0 and 1 are valid: -1 and 2 give the invalid-ID notice and spawn
        // nothing, while x spawns Duck, so the log holds exactly one spawn.
        var output = Run("key Insert", "type -1", "click 生成敌人", "look", "type 2", "click 生成敌人", "look", "type x", "click 生成敌人", "look");
        var s = Host.Screens(output);
        Assert.Contains("gui font 12: 提示无效的敌人编号/Invalid enemy ID", s[0]);
        Assert.Contains("gui font 12: 提示无效的敌人编号/Invalid enemy ID", s[1]);
        Assert.Equal("SpawnEnemy/生成:Duck", Assert.Single(Regex.Matches(output, @"SpawnEnemy/生成:\w+")).Value);
        Assert.Contains("enemy Duck 100/100 at (0.00, 1.60, 2.00)", s[2]);
    }

    [Fact]
    public void AsMultiplayerHostTheSpawnGoesThroughPhoton()
    {
        var output = Run("multiplayer host", "key Insert", "type 1", "click 生成敌人", "look");
        Assert.Contains("[Photon] room object Enemies/Bear at (0.00, 1.60, 2.00)", output);
        Assert.Contains("enemy Bear 200/200 at (0.00, 1.60, 2.00)", Host.Screens(output)[0]);
    }

    [Fact]
    public void FontSizeStepsByTwoAndStopsAtOne()
    {
        // From the default 12, one plus gives 14 and six minuses give 2; the seventh minus yields
        // 1 with the can't-shrink notice rather than 0.
        var s = Host.Screens(Run("key Insert", "click 字体大小+", "look", "click 字体大小-", "click 字体大小-", "click 字体大小-",
            "click 字体大小-", "click 字体大小-", "click 字体大小-", "look", "click 字体大小-", "look"));
        Assert.Contains("gui font 14: [字体大小+] | [字体大小-]", s[0]);
        Assert.Contains("gui font 2: [字体大小+] | [字体大小-]", s[1]);
        Assert.Contains("gui font 1: [字体大小+] | [字体大小-]", s[2]);
        Assert.Contains("gui font 1: 提示无法再缩小字体大小", s[2]);
    }

    [Fact]
    public void TheInfoTabNumbersTheSetups()
    {
        var s = Host.Screens(Run("key Insert", "click 说明/Info", "look"));
        Assert.Contains("gui font 12: 怪物编号/Enemy List \n[0]Duck\n[1]Bear\n", s[0]);
    }

    [Fact]
    public void AClientThatIsNotTheHostSeesOnlyTheHostOnlyLabel()
    {
        var s = Host.Screens(Run("multiplayer client", "key Insert", "click ENG Menu", "look"));
        Assert.Contains("gui font 12: 仅主机可用!", s[0]);
        Assert.DoesNotContain("Spawn enemy", s[0]);
    }
}

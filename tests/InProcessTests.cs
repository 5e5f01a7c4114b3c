/*
 * Drives plug-in code directly in this process: it builds game objects, steps frames through
 * Engine.Frame and checks the objects that result, covering how long a health label lives and that
 * only one spawn window is made.
 */
using REPO_MOD;
using REPO_SpawnEnemy;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests;

/// <summary>On the stand-in engine in this process, as another plug-in would call; kept in one class so they never
/// run at once.</summary>
public class InProcessTests
{
    /// <summary>
    /// Advances the given number of frames one at a time; a count of zero or less advances none.
    /// </summary>
    static void Frames(int count)
    {
        while (count-- > 0) Engine.Frame();
    }

    [Fact]
    public void CreateOrUpdateLabelsTheEnemyForFiveSecondsFromTheLastCall()
    {
        new GameObject("UI", typeof(RectTransform), typeof(WorldSpaceUIParent));
        var enemy = new GameObject("Duck");
        enemy.SetActive(false);
        enemy.AddComponent<EnemyParent>().enemyName = "Duck";
        enemy.AddComponent<Enemy>();
        var health = enemy.AddComponent<EnemyHealth>();
        enemy.SetActive(true);
        WorldSpaceUIHealthText.CreateOrUpdate(health);
        // The second call comes 240 frames after the first, and the label still exists 240 frames
        // after that, so that call restarted its countdown.
        Frames(240);
        WorldSpaceUIHealthText.CreateOrUpdate(health);
        Frames(240);
        var label = Assert.Single(Object.FindObjectsOfType<WorldSpaceUIHealthText>());
        Assert.Equal("Duck\r\n100/100", label.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(new Vector3(0, 3, 0), label.worldPosition);
        // The label is gone 301 frames after the last call, one frame past the 300 it survived.
        Frames(61);
        Assert.Empty(Object.FindObjectsOfType<WorldSpaceUIHealthText>());
    }

    [Fact]
    public void OneSpawnWindowIsMadeHoweverManyPlayerControllersWake()
    {
        new GameObject("SpawnEnemy").AddComponent<REPO_SpawnEnemy.Plugin>();
        new GameObject("Player", typeof(PlayerController));
        new GameObject("Player 2", typeof(PlayerController));
        Assert.Single(Object.FindObjectsOfType<SpawnEnemyGUI>());
    }
}

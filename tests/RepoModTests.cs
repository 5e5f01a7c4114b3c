/*
 * Runs scripted commands through the host and reads the text screens it prints for bars, damage
 * numbers, messages and welcome text; Host.Screens gives one entry per look command, in order.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests;

public class RepoModTests
{
    [Fact]
    public void EveryEnemyHasABarAboveItThatEasesToItsHealthAndFadesWithDistance()
    {
        // Duck's fifth argument, 4, puts its bar at y 4.50, while Cat has no fifth argument and
        // gets 2.50.
        var s = Host.Screens(Host.Run("enemy Duck 100 0 0 10 4", "enemy Cat 100 0 0 40", "look", "hurt 0 25", "look", "wait 1", "look"));
        Assert.Contains("bar at (0.00, 4.50, 10.00) facing (0.00, 0.00, 0.00): Background RGBA(0.300, 0.300, 0.300, 0.638) | Foreground fill 1.000 RGBA(1.000, 0.000, 0.000, 0.797) | HealthText \"100/100\" RGBA(1.000, 1.000, 1.000, 1.000)", s[0]);
        // Alpha falls with distance: the foreground alpha of 0.797 at 10 units becomes 0.199 at
        // 40, a quarter of it at four times the distance, and the far bar shows no health text.
        Assert.Contains("bar at (0.00, 2.50, 40.00) facing (0.00, 0.00, 0.00): Background RGBA(0.300, 0.300, 0.300, 0.159) | Foreground fill 1.000 RGBA(1.000, 0.000, 0.000, 0.199)", s[0]);
        // Right after the hit the fill is still above 0.9, not 0.750, because the bar eases toward
        // the new health.
        Assert.Matches(@"bar at \(0.00, 4.50, 10.00\).* fill 0.9\d\d .*""75/100""", s[1]);
        Assert.Contains("Foreground fill 0.750 RGBA(1.000, 0.000, 0.000, 0.797) | HealthText \"75/100\"", s[2]);
    }

    [Fact]
    public void AHitShowsADamageNumberThatRisesAndFadesForOneAndAHalfSeconds()
    {
        var s = Host.Screens(Host.Run("enemy Duck 100 0 0 10", "hurt 0 25", "look", "wait 1.2", "look", "wait 0.3", "look"));
        var number = @"text ""-25"" at \([-\d.]+, ([\d.]+), [-\d.]+\) RGBA\(1.000, 0.000, 0.000, [\d.]+\) alpha ([\d.]+)";
        var first = Regex.Match(s[0], number);
        var later = Regex.Match(s[1], number);
        // Group 1 is the number's height and group 2 is its alpha: full at first, 0.57 after 1.2
        // seconds, having risen 0.9 to 1 unit by then, and gone at 1.5.
        Assert.Equal("1.00", first.Groups[2].Value);
        Assert.InRange(float.Parse(later.Groups[1].Value) - float.Parse(first.Groups[1].Value), 0.9f, 1f);
        Assert.Equal("0.57", later.Groups[2].Value);
        Assert.DoesNotContain("text \"-25\"", s[2]);
    }

    [Fact]
    public void ANoDamageHitShowsNothingAndTheBarHidesAfterFiveSecondsUntilTheNextHit()
    {
        // The bar is still shown 4.9 seconds after the spawn and gone at 5.1; a hit of 0 neither
        // brings it back nor shows a number, while a hit of 10 does both.
        var s = Host.Screens(Host.Run("enemy Duck 100 0 0 10", "wait 4.9", "look", "wait 0.2", "hurt 0 0", "look", "hurt 0 10", "look"));
        Assert.Contains("bar at", s[0]);
        Assert.DoesNotContain("bar at", s[1]);
        Assert.DoesNotContain("text \"", s[1]);
        Assert.Contains("HealthText \"90/100\"", s[2]);
        Assert.Contains("text \"-10\"", s[2]);
    }

    [Fact]
    public void BelowThirtyPercentTheTextTurnsYellowAndTheBarBlinksKeepingItsAlpha()
    {
        var s = Host.Screens(Host.Run("enemy Duck 100 0 0 10", "hurt 0 70", "look", "hurt 0 1", "look", "wait 0.25", "look"));
        Assert.Matches(@"Foreground fill [\d.]+ RGBA\(1.000, 0.000, 0.000, 0.797\)", s[0]);
        Assert.Contains("HealthText \"30/100\" RGBA(1.000, 1.000, 1.000, 1.000)", s[0]);
        Assert.Contains("HealthText \"29/100\" RGBA(1.000, 0.920, 0.016, 1.000)", s[1]);
        // The backreference requires green to equal blue, so the blinking fill turns lighter than
        // pure red while its alpha stays 0.797.
        var blink = Regex.Match(s[2], @"Foreground fill [\d.]+ RGBA\(1.000, ([\d.]+), \1, 0.797\)");
        Assert.True(blink.Success && float.Parse(blink.Groups[1].Value) > 0.3f, s[2]);
    }

    [Fact]
    public void DeathRemovesTheBarAndItsCanvas()
    {
        var s = Host.Screens(Host.Run("enemy Duck 100 0 0 10", "hurt 0 100", "look"));
        Assert.DoesNotContain("bar at", s[0]);
        Assert.DoesNotContain("enemy Duck", s[0]);
    }

    [Fact]
    public void BigMessagesLastTwiceAsLong()
    {
        // The message is still up after 3 seconds and gone by 4.5.
        var s = Host.Screens(Host.Run("message Hi", "wait 3", "look", "wait 1.5", "look"));
        Assert.Contains("big message \"Hi\"", s[0]);
        Assert.DoesNotContain("big message", s[1]);
    }

    [Fact]
    public void TheWelcomeTextShowsForTheFirstExtractionPointOnly()
    {
        // The second extraction point shows no welcome text, even though the first one's text has
        // already cleared.
        var s = Host.Screens(Host.Run("extract", "look", "wait 6", "look", "extract", "look"));
        Assert.Contains("focus text \"欢迎使用由CO2赞助的怪物血量MOD by小海\"", s[0]);
        Assert.DoesNotContain("focus text", s[1]);
        Assert.DoesNotContain("focus text", s[2]);
    }
}

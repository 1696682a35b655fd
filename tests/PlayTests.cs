/*
 * Checks the text screen that play shows, asserting on the line format only: rocks are listed as "
 * rock at (x, z" and portals as "  portal to biome N at z". The z values it lists must be
 * ascending and within 300 units ahead of the leader. Preview props made by the fake generator
 * must not appear as rocks.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>play's screen in words: what a player steers by.</summary>
public class PlayTests
{
    [Fact]
    public void TheScreenListsTheRocksAndPortalsOnTheSlopeAheadNearestFirst()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        s.BiomeManager.BiomeCameras[1].GetComponent<FakePropGenerator>().GenerateProp();
        Assert.DoesNotContain("  rock at", Program.Screen(s));
        Scene.Hold();
        Host.Frames(165);
        float leader = s.StartBall.transform.position.z;
        string screen = Program.Screen(s);
        // The group captures the z value, which is the second coordinate for rocks and the only
        // one for portals.
        var ahead = screen.Split('\n').Select(l => Regex.Match(l, @"^  (?:rock at \(-?[\d.]+, |portal to biome \d at )(-?[\d.]+)")).Where(m => m.Success).ToArray();
        float[] z = ahead.Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
        Assert.Contains("  portal to biome 1 at ", screen);
        Assert.True(z.Length > 2);
        Assert.Equal(z.OrderBy(v => v), z);
        Assert.All(z, v => Assert.InRange(v, leader, leader + 300));
    }
}

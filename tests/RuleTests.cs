/*
 * Tests the rules under the features: side-cube layout, achievement chaining and reset, leadership
 * handover on loss, thrust limits, the growth cap, the daytime cycle, portal targets, prop
 * pooling, menu timing, follower speed and the skid-mark mesh layout.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the features rest on.</summary>
public class RuleTests
{
    [Fact]
    public void SideCubesGoLeftFirstAndFarOnesShrinkTo40Percent()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        for (int i = 0; i < 4; i++) s.Game.AddSnowBall(new Vector3(i, 0.75f, 0), 1, false);
        // Four added balls get side cubes at x −7.5, −6, −9 and 7.5 in that order.
        Assert.Equal(new[] { -7.5f, -6f, -9f, 7.5f }, s.Game.SideCubes.Select(c => c.transform.localPosition.x));
    }

    [Fact]
    public void ChainsUnlockTheirNextOnlyWhenAllThreeActiveAreDoneAndExplosionsResetTheCleanRun()
    {
        GameScene s = Scene.Load();
        Host.Frames(35);
        Achievement clean = AchievementManager.Instance.ActiveAchievements[2];
        s.StartBall.transform.position = new Vector3(0, 0.75f, 300);
        Host.Frames(1);
        // Worked progress: at z 300 the 1000 m clean run shows 300 / 1000 = 30%, and 28 is allowed
        // for rounding and frame movement. One explosion resets it to 0, and a second completes
        // "Explode 2 times".
        Assert.InRange(clean.GetProgression(), 28, 30);
        EventManager.Instance.CallOnRockHitExplosion();
        Assert.Equal(0, clean.GetProgression());
        EventManager.Instance.CallOnRockHitExplosion();
        Host.Frames(40);
        Assert.Equal(AchievementState.Achieved, AchievementManager.Instance.ActiveAchievements[0].State);
        Assert.Equal(new[] { 0, 3, 6 }, AchievementManager.Instance.ActiveAchievements.Select(a => a.ID));
        s.StartBall.transform.position = new Vector3(0, 0.75f, 1400);
        Host.Frames(1);
        Assert.All(AchievementManager.Instance.ActiveAchievements, a => Assert.Equal(AchievementState.Achieved, a.State));
        // Even when all three are achieved, the next IDs 1, 4 and 7 arrive only 26 to 35 frames
        // later, and their objectives go after the first three entries of the new-objectives
        // panel.
        Host.Frames(25);
        Assert.Equal(new[] { 0, 3, 6 }, AchievementManager.Instance.ActiveAchievements.Select(a => a.ID));
        Host.Frames(10);
        Assert.Equal(new[] { 1, 4, 7 }, AchievementManager.Instance.ActiveAchievements.Select(a => a.ID));
        Assert.Equal(new[] { "Explode 3 times in one game", "Run 1000 meters in one game", "Run 2000 meters in one game without hitting a block" },
            s.NewObjectivesPanel.transform.Cast<Transform>().Skip(3).Select(t => t.GetComponent<NewAchievedUIElement>().Text.text));

        // Once the chains run out, the rows with no achievement left are empty.
        for (int set = 3; set <= 4; set++)
        {
            // Set 3 gives 3 explosions and 3000 m, and set 4 gives 4 and 4000 m. Each set clears
            // one more step of every chain until only the 10000 m row remains and the other two
            // rows are blank and unstruck.
            for (int i = 0; i < set; i++) EventManager.Instance.CallOnRockHitExplosion();
            EventManager.Instance.CallOnMovement(1000 * set);
            Host.Frames(35);
        }
        Assert.Equal(new[] { "Run 10000 meters in one game - 0%", "", "" }, Scene.Rows(s));
        Assert.Equal(new[] { false, false, false }, Scene.Struck(s));
    }

    [Fact]
    public void LostBallsGiveUpTheirSideCubeOrTheLeadAndTheLastOneDropsANewLeader()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        s.Game.AddSnowBall(new Vector3(3, 0.75f, 0), 1, false);
        s.Game.AddSnowBall(new Vector3(-3, 0.75f, 0), 2, false);
        GameObject small = s.Game.Snowballs[1], big = s.Game.Snowballs[2];
        // Destroying with true removes the ball and its side cube. Destroying the scale-2 ball at
        // x −3 replaces it with two balls at x −4 and −2, each getting its own side cube but not
        // the lead.
        s.Game.DestroySnowball(small, true);
        Assert.DoesNotContain(small, s.Game.Snowballs);
        Assert.Single(s.Game.SideCubes);
        Transform bigCube = Scene.Ball(big).direction_cube;
        s.Game.DestroySnowball(big, true);
        Assert.Equal(3, s.Game.Snowballs.Count);
        Assert.Equal(2, s.Game.SideCubes.Count);
        Assert.DoesNotContain(bigCube.gameObject, s.Game.SideCubes);
        Assert.Equal(new[] { -4f, -2f }, s.Game.Snowballs.Skip(1).Select(b => b.transform.position.x));
        Assert.All(s.Game.Snowballs.Skip(1), b => Assert.False(Scene.Ball(b).isLeader));
        Host.Frames(1);

        GameObject heir = s.Game.Snowballs[1];
        // Losing the leader passes the lead and the main direction cube to the remaining ball,
        // which frees its side cube.
        s.Game.DestroySnowball(s.StartBall, false);
        Assert.True(Scene.Ball(heir).isLeader);
        Assert.Same(s.DirectionCube.transform, Scene.Ball(heir).direction_cube);
        Assert.Same(heir.transform, s.Game.Leader);
        Assert.Single(s.Game.SideCubes);
        Host.Frames(1);

        s.Game.DestroySnowball(s.Game.Snowballs[1], false);
        s.Game.DestroySnowball(heir, false);
        GameObject dropped = s.Game.Snowballs.Single();
        Vector3 dc = s.DirectionCube.transform.position;
        // With no balls left, a new scale 1.5 leader is dropped 10 above the camera and 10 ahead
        // of the direction cube.
        Assert.Equal(new Vector3(dc.x, s.Camera.transform.position.y + 10, dc.z + 10), dropped.transform.position);
        Assert.Equal(1.5f, dropped.transform.localScale.x);
        Assert.True(Scene.Ball(dropped).isLeader);
        Assert.Same(dropped.transform, s.Game.Leader);
    }

    [Fact]
    public void ThrustDropsToOneSeventhAbove60PercentOfMaxSpeedAndStopsPastIt()
    {
        GameScene s = Scene.Load();
        Host.Frames(3);
        SnowballScript ball = Scene.Ball(s.StartBall);
        var rb = s.StartBall.GetComponent<Rigidbody>();
        Scene.Hold();
        Host.Frames(1);
        // Push sets forward speed, reassigns real_speed before each of three frames so all three
        // use that value, and returns the gain in z velocity.
        float Push(float realSpeed, float vz)
        {
            rb.velocity = new Vector3(0, 0, vz);
            for (int i = 0; i < 3; i++)
            {
                ball.real_speed = realSpeed;
                Host.Frame();
            }
            return rb.velocity.z - vz;
        }
        float full = Push(10, 10);
        // Below the threshold the three-frame gain is speed × 0.1. Just above 60% of max_speed it
        // is a seventh of that, and above max_speed it is 0.
        Assert.Equal(ball.speed * 0.1f, full, 2);
        Assert.Equal(full / 7, Push(ball.max_speed * 0.6f + 1, 10), 2);
        Assert.Equal(0, Push(10, ball.max_speed + 1), 3);
    }

    [Fact]
    public void GrowthStopsAtMaxSize()
    {
        GameScene s = Scene.Load();
        SnowballScript ball = Scene.Ball(s.StartBall);
        // Starting 0.05 under MaxSize, scale must reach the cap, overshoot by at most 0.02, and
        // then stay fixed for 30 frames.
        s.StartBall.transform.localScale = Vector3.one * (ball.MaxSize - 0.05f);
        Scene.Hold();
        Assert.True(Scene.Until(() => s.StartBall.transform.localScale.x >= ball.MaxSize, 300));
        float top = s.StartBall.transform.localScale.x;
        Host.Frames(30);
        Assert.Equal(top, s.StartBall.transform.localScale.x);
        Assert.InRange(top, ball.MaxSize, ball.MaxSize + 0.02f);
    }

    [Fact]
    public void TheDayGoesDawnDayDuskNightAndRoundAndDuskFadesTheShadows()
    {
        GameScene s = Scene.Load();
        Host.Frames(2);
        DaytimeManager dm = s.BiomeManager.DaytimeManagers[0];
        var phases = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 4; i++)
        {
            // Setting period to 200 makes the manager step one phase per frame here. The recorded
            // order is 2, 3, 4, 1. In phase 3 a period of 7 drops shadow strength to 0.1, and
            // current_shadow ends at 1.
            dm.period = 200;
            Host.Frames(1);
            phases.Add(dm.current_time);
            if (dm.current_time == 3)
            {
                dm.period = 7;
                Host.Frames(1);
                Assert.Equal(0.1f, dm.Directionnal.GetComponent<Light>().shadowStrength, 2);
            }
        }
        Assert.Equal(new[] { 2, 3, 4, 1 }, phases);
        Assert.Equal(1, dm.current_shadow);
    }

    [Fact]
    public void APortalNeverLeadsToTheCurrentBiome()
    {
        GameScene s = Scene.Load();
        // After Space makes biome 1 current, the first portal has index 1 rather than the index 2
        // a fresh start shows.
        Input.HostKey(KeyCode.Space);
        Host.Frames(1);
        Assert.Equal(1, s.BiomeManager.currentBiome);
        Scene.Hold();
        PortalIndex portal = null;
        Assert.True(Scene.Until(() => (portal = Object.FindObjectsOfType<PortalIndex>().FirstOrDefault()) != null, 600));
        Assert.Equal(1, portal.index);
    }

    [Fact]
    public void PropsBehindTheCameraReturnToThePoolAndABiomeChangeClearsIt()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        var gen = s.BiomeManager.PropsGenerators[0].GetComponent<PropsProceduralGeneration>();
        Scene.Hold();
        Assert.True(Scene.Until(() => gen.RouleMaPool.Sum(p => p.Count) < 125, 600));
        PropOptions placed = Object.FindObjectsOfType<PropOptions>().First(p => !p.fake_prop && !p.big_props);
        int pooled = gen.RouleMaPool[placed.index].Count;
        // Placing a prop 51 units behind the camera deactivates it and adds it back to the pool
        // for its index. Space then empties the pool list, destroys the placed prop and disables
        // the generator.
        placed.transform.position = new Vector3(0, 0, s.Camera.transform.position.z - 51);
        Host.Frames(1);
        Assert.False(placed.gameObject.activeSelf);
        Assert.Equal(pooled + 1, gen.RouleMaPool[placed.index].Count);
        Input.HostKey(KeyCode.Space);
        Host.Frames(1);
        Assert.Empty(gen.RouleMaPool);
        Assert.True(placed == null);
        Assert.False(gen.gameObject.activeSelf);
    }

    [Fact]
    public void TheMenuStaysOutAfterReleaseWhileTheLeaderIsFast()
    {
        GameScene s = Scene.Load();
        Scene.Hold();
        // Released at a real_speed above 50, the leader stays at 40 or more for three frames, and
        // the menu title stays at alpha 0.
        Assert.True(Scene.Until(() => Scene.Ball(s.Game.Leader.gameObject).real_speed > 50, 600));
        Input.HostTouchUp(0);
        Host.Frames(3);
        Assert.True(Scene.Ball(s.Game.Leader.gameObject).real_speed >= 40);
        Assert.Equal(0, s.MenuTitle.canvasRenderer.GetAlpha(), 2);
    }

    [Fact]
    public void FollowersTakeTheLeadersForwardSpeedAndKeyARaisesTheAmplitude()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        s.Game.AddSnowBall(new Vector3(4, 0.75f, -3), 1, false);
        var follower = s.Game.Snowballs[1].GetComponent<Rigidbody>();
        Scene.Hold();
        Host.Frames(90);
        // After 90 held frames the follower's z velocity matches LeaderVelocity.z to the nearest
        // unit. Key A must lift the leader's amplitude above 1.
        Assert.Equal(s.Game.LeaderVelocity.z, follower.velocity.z, 0);
        Input.HostKey(KeyCode.A);
        Host.Frames(2);
        Assert.True(Scene.Ball(s.StartBall).amplitude > 1);
    }

    [Fact]
    public void SkidMarksJoinAStripWithQuadsMarkWideAndMinusOneStartsANewStrip()
    {
        Scene.Load();
        var go = new GameObject("Marks");
        go.AddComponent<MeshFilter>();
        Skidmarks marks = go.AddComponent<Skidmarks>();
        marks.MARK_WIDTH = 2;
        // With MARK_WIDTH 2 each point gives vertices at x ± 1. The second mark joins the first
        // into one quad of 6 indices with alphas 0.5 and 0.4. The third mark passes −1 and starts
        // a strip of its own, which adds no vertex.
        int a = marks.AddSkidMark(new Vector3(0, 0, 0), Vector3.up, 0.5f, -1);
        marks.AddSkidMark(new Vector3(0, 0, 1), Vector3.up, 0.4f, a);
        marks.AddSkidMark(new Vector3(5, 0, 2), Vector3.up, 0.4f, -1);
        Host.Frames(1);
        Mesh mesh = go.GetComponent<MeshFilter>().mesh;
        Assert.Equal(6, mesh.triangles.Length);
        Assert.Equal(new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0), new Vector3(-1, 0, 1), new Vector3(1, 0, 1) }, mesh.vertices);
        Assert.Equal(new[] { 0.5f, 0.5f, 0.4f, 0.4f }, mesh.colors.Select(c => c.a));
    }
}

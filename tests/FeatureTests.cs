/*
 * Drives the play scene through each game feature and checks the visible outcome: achievements,
 * steering, growth, explosions, chunk streaming and recentring, banners, camera, menu fade,
 * screenshots and gallery, portals and biomes, props, daytime, mountains, skid marks, smoke, the
 * fps label and the small tween helpers. Every test starts from Scene.Load, which resets the
 * static collections and gives a fresh data directory. The tests then advance frames through Host
 * and inject touches and keys through Input. Because GameManagerScript.all_obj, max_size and
 * CustomPartcicleSystem.AllSmoke are static, they are read directly and survive between frames
 * within a test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each thing the game does, through the scene as the program runs it.</summary>
public class FeatureTests
{
    /// <summary>
    /// After one frame nothing is active. After 34 more, IDs 0, 3 and 6 are active, each row reads
    /// its objective plus " - 0%", and the new-objectives panel lists the same three texts in that
    /// order.
    /// </summary>
    [Fact]
    public void LaunchActivatesTheThreeChainHeadsOneSecondLater()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        Assert.Empty(AchievementManager.Instance.ActiveAchievements);
        Host.Frames(34);
        Assert.Equal(new[] { 0, 3, 6 }, AchievementManager.Instance.ActiveAchievements.Select(a => a.ID));
        string[] objectives = { "Explode 2 times in one game", "Run 500 meters in one game", "Run 1000 meters in one game without hitting a block" };
        Assert.Equal(objectives.Select(o => o + " - 0%"), Scene.Rows(s));
        Assert.Equal(objectives, s.NewObjectivesPanel.transform.Cast<Transform>().Select(t => t.GetComponent<NewAchievedUIElement>().Text.text));
    }

    /// <summary>
    /// Holding the centre for 60 frames must push the ball past z 10 at over 20 units per second.
    /// Dragging 500 px right, from 540 to 1040, must move the direction cube past x 3 and the ball
    /// past x 2. Releasing must at least halve forward speed within 60 frames.
    /// </summary>
    [Fact]
    public void HoldingRollsTheLeaderDraggingSteersItReleasingSlowsIt()
    {
        GameScene s = Scene.Load();
        var rb = s.StartBall.GetComponent<Rigidbody>();
        Scene.Hold();
        Host.Frames(60);
        Assert.True(rb.velocity.z > 20 && s.StartBall.transform.position.z > 10);
        Input.HostTouchMove(0, new Vector2(1040, 960));
        Host.Frames(60);
        Assert.True(s.DirectionCube.transform.position.x > 3);
        Assert.True(s.StartBall.transform.position.x > 2);
        float fast = rb.velocity.z;
        Input.HostTouchUp(0);
        Host.Frames(60);
        Assert.True(rb.velocity.z < fast / 2);

        // A press on a frame that runs no physics step still starts the drag where the finger is.
        Application.targetFrameRate = 1000;
        // The press lands at x 840, 300 px right of centre, yet the cube must end within 1 unit of
        // the world x under screen column 540 at the ball's depth, so the press by itself adds no
        // sideways offset.
        Input.HostTouchDown(0, new Vector2(840, 960));
        Host.Frames(60);
        float depth = Vector3.Distance(s.Camera.transform.position, s.StartBall.transform.position);
        float centre = s.Camera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(540, 960, depth)).x;
        Assert.InRange(s.DirectionCube.transform.position.x, centre - 1, centre + 1);
    }

    /// <summary>
    /// Since Scene.Load sets max_size to 0, after 150 held frames the static must equal the ball's
    /// current scale, which must exceed 1.6.
    /// </summary>
    [Fact]
    public void AGroundedFastBallGrowsAndMaxSizeKeepsTheLargest()
    {
        GameScene s = Scene.Load();
        Scene.Hold();
        Host.Frames(150);
        float scale = s.StartBall.transform.localScale.x;
        Assert.True(scale > 1.6f);
        Assert.Equal(scale, GameManagerScript.max_size);
    }

    /// <summary>
    /// The rock spans z 119 to 121 across x −3 to 3, right in the ball's path, and carries the
    /// Obstacle tag the collision handling looks for. Until stops as soon as the ball count leaves
    /// 1.
    /// </summary>
    [Fact]
    public void AFastBallHittingARockExplodesAndSplitsInTwoHalves()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        var rock = new GameObject("Rock") { tag = "Obstacle" };
        rock.AddComponent<BoxCollider>();
        rock.transform.position = new Vector3(0, 2, 120);
        rock.transform.localScale = new Vector3(6, 4, 2);
        Scene.Hold();
        Assert.True(Scene.Until(() => s.Game.Snowballs.Count != 1, 300));
        Assert.Equal(2, s.Game.Snowballs.Count);
        float half = s.StartBall.transform.localScale.x / 2;
        // Each half may be up to 0.01 smaller than half the StartBall scale, which allows for
        // rounding or growth in the frame of the split.
        Assert.All(s.Game.Snowballs, b => Assert.InRange(b.transform.localScale.x, half - 0.01f, half));
        // The leftmost half by x must come out as leader and as Game.Leader, and only one side
        // cube remains for the other half.
        GameObject left = s.Game.Snowballs.OrderBy(b => b.transform.position.x).First();
        Assert.True(Scene.Ball(left).isLeader);
        Assert.Same(left.transform, s.Game.Leader);
        Assert.Contains(GameManagerScript.all_obj, o => o != null && o.name == "Explosion(Clone)");
        Assert.Single(s.Game.SideCubes);
    }

    /// <summary>
    /// A second ball of scale 1 is put 5 units ahead of the starting ball. Within two frames the
    /// two swap roles: the ahead ball takes the main direction cube, and the old leader takes the
    /// side cube the new ball was given.
    /// </summary>
    [Fact]
    public void ABallAheadOfTheLeaderTakesTheLead()
    {
        GameScene s = Scene.Load();
        Host.Frames(2);
        s.Game.AddSnowBall(new Vector3(0, 0.75f, 5), 1, false);
        GameObject ahead = s.Game.Snowballs[1];
        Transform sideCube = Scene.Ball(ahead).direction_cube;
        Host.Frames(2);
        Assert.True(Scene.Ball(ahead).isLeader);
        Assert.False(Scene.Ball(s.StartBall).isLeader);
        Assert.Same(s.DirectionCube.transform, Scene.Ball(ahead).direction_cube);
        Assert.Same(sideCube, Scene.Ball(s.StartBall).direction_cube);
        Assert.Same(ahead.transform, s.Game.Leader);

        // Lost this frame, it still runs until destroyed, and does not take the lead back.
        s.Game.DestroySnowball(ahead, false);
        // One frame after the ahead ball is lost, the starting ball is leader again and
        // Game.Leader points back to it.
        Host.Frames(1);
        Assert.True(Scene.Ball(s.StartBall).isLeader);
        Assert.Same(s.StartBall.transform, s.Game.Leader);
    }

    /// <summary>
    /// Moving the ball to z 250 makes the game spawn a third chunk at (0, −100, 1200) with biome
    /// 0's ground material and destroy the first chunk. Assert.True(x == null) is used because
    /// Unity's overloaded == reports destroyed objects as null while the C# reference itself stays
    /// non-null.
    /// </summary>
    [Fact]
    public void ChunksComeAheadAndTheWorldRecentresPastZ2000()
    {
        GameScene s = Scene.Load();
        Host.Frames(2);
        GameObject first = s.Game.previousChunk, second = s.Game.currentChunk;
        s.StartBall.transform.position = new Vector3(0, 0.75f, 250);
        Host.Frames(1);
        Assert.Equal(new Vector3(0, -100, 1200), s.Game.currentChunk.transform.position);
        Assert.Equal(s.BiomeManager.Ground_materials[0], s.Game.currentChunk.GetComponent<Renderer>().sharedMaterial);
        GameObject third = s.Game.currentChunk;
        Assert.True(first == null);
        // Worked shift: the ball at (0, −99, 2001) must end near z 0 to 2 and y 99 to 102, and
        // chunk three moves from (0, −100, 1200) to (0, 100, −800). That matches a world move of
        // +200 in y and −2000 in z.
        s.StartBall.transform.position = new Vector3(0, -99, 2001);
        Host.Frames(1);
        float distance = s.Game.TotalDistance;
        Assert.InRange(s.StartBall.transform.position.z, 0, 2);
        Assert.InRange(s.StartBall.transform.position.y, 99, 102);
        Assert.Equal(third, s.Game.previousChunk);
        Assert.True(third.transform.position == new Vector3(0, 100, 1200 - 2000));
        Assert.Equal(Vector3.zero, s.Skidmarks.transform.position);
        GameObject trail = GameObject.FindGameObjectsWithTag("SnowTrailFX")[0];
        // Right after the recentre the trail emits nothing per distance and skidding is off, which
        // keeps the jump from drawing marks and particles. Five frames later the rate is back to 2
        // and skidding is on again.
        Assert.Equal(0, trail.GetComponent<ParticleSystem>().rateOverDistance);
        Assert.False(Scene.Ball(s.StartBall).CanSkid);
        Host.Frames(5);
        Assert.Equal(2, trail.GetComponent<ParticleSystem>().rateOverDistance);
        Assert.True(Scene.Ball(s.StartBall).CanSkid);
        // TotalDistance was already past 240 from the move to z 250, and the recentre must not
        // lower it.
        Assert.True(s.Game.TotalDistance >= distance && distance > 240);
    }

    /// <summary>
    /// After the chain heads activate, jumping to z 505 completes only the 500 m row, which gets
    /// its strike image and reads 100%. A single TextMesh banner appears 700 units in front of the
    /// main camera. Its _Dissolvepower reaches 1 after 60 frames, and it is destroyed within 120
    /// more.
    /// </summary>
    [Fact]
    public void AReachedDistanceStrikesItsRowAndShowsADissolvingBanner()
    {
        GameScene s = Scene.Load();
        Host.Frames(35);
        s.StartBall.transform.position = new Vector3(0, 0.75f, 505);
        Host.Frames(1);
        Assert.Equal(new[] { false, true, false }, Scene.Struck(s));
        Assert.Equal("Run 500 meters in one game - 100%", Scene.Rows(s)[1]);
        TextMesh banner = Object.FindObjectsOfType<TextMesh>().Single();
        Assert.Equal("Easy Movement", banner.text);
        Assert.Equal(Camera.main.transform.position.z + 700, banner.transform.position.z, 1);
        Host.Frames(60);
        Assert.Equal(1f, banner.GetComponent<Renderer>().material.GetFloat("_Dissolvepower"), 2);
        Host.Frames(120);
        Assert.True(banner == null);
    }

    /// <summary>
    /// With balls at x 0 and x 10 the follow cube's x must be their mean, about 5. After 300 held
    /// frames the camera must sit 20 to 40 units behind and more than 5 above the follow cube. The
    /// field of view must widen to between 60.5 and 110, and the shadow distance must pass 100.
    /// </summary>
    [Fact]
    public void TheCameraFollowsTheGroupCentreAndPullsBackWithSpeed()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        s.Game.AddSnowBall(new Vector3(10, 0.75f, 0), 1, false);
        Host.Frames(1);
        Vector3 a = s.StartBall.transform.position, b = s.Game.Snowballs[1].transform.position;
        Assert.Equal((a.x + b.x) / 2, s.FollowCube.transform.position.x, 2);
        Scene.Hold();
        Host.Frames(300);
        Vector3 cam = s.Camera.transform.position, follow = s.FollowCube.transform.position;
        Assert.InRange(follow.z - cam.z, 20, 40);
        Assert.True(cam.y > follow.y + 5);
        Assert.InRange(s.Camera.GetComponent<Camera>().fieldOfView, 60.5f, 110);
        Assert.True(QualitySettings.shadowDistance > 100);
    }

    /// <summary>
    /// Within 31 frames of a press the menu title and text must fade to alpha 0. After release the
    /// title must return to alpha above 0.99 within 600 frames.
    /// </summary>
    [Fact]
    public void APressFadesTheMenuOutAndItComesBackWhenSlow()
    {
        GameScene s = Scene.Load();
        Scene.Hold();
        Host.Frames(31);
        Assert.Equal(0, s.MenuTitle.canvasRenderer.GetAlpha(), 2);
        Assert.Equal(0, s.MenuText.canvasRenderer.GetAlpha(), 2);
        Input.HostTouchUp(0);
        Assert.True(Scene.Until(() => s.MenuTitle.canvasRenderer.GetAlpha() > 0.99f, 600));
    }

    /// <summary>
    /// Key X must write ATA_Capture1.png into the data directory as a 1080×1920 PNG and set the
    /// flash alpha to 1, which fades to 0 within 31 frames. With finger 0 held, a tap by finger 1
    /// must write the next number, ATA_Capture2.png.
    /// </summary>
    [Fact]
    public void KeyXOrASecondFingerSavesNumberedScreenshotsAndFlashes()
    {
        GameScene s = Scene.Load();
        Input.HostKey(KeyCode.X);
        Host.Frames(1);
        byte[] png = File.ReadAllBytes(Path.Combine(Scene.DataPath, "ATA_Capture1.png"));
        var texture = new Texture2D(2, 2);
        Assert.True(texture.LoadImage(png));
        Assert.Equal((1080, 1920), (texture.width, texture.height));
        Assert.Equal(1, s.Flash.canvasRenderer.GetAlpha());
        Host.Frames(31);
        Assert.Equal(0, s.Flash.canvasRenderer.GetAlpha(), 2);
        Scene.Hold();
        Host.Frames(1);
        Input.HostTouchDown(1, new Vector2(100, 100));
        Input.HostTouchUp(1);
        Host.Frames(2);
        Assert.True(File.Exists(Path.Combine(Scene.DataPath, "ATA_Capture2.png")));
    }

    /// <summary>
    /// Two X presses write two captures. Reloading with the same DataPath keeps that directory, so
    /// the gallery's first child must hold one tile per file, each sprite 1920 px high.
    /// </summary>
    [Fact]
    public void TheGalleryAddsATilePerSavedPicture()
    {
        GameScene s = Scene.Load();
        Input.HostKey(KeyCode.X);
        Host.Frames(2);
        Input.HostKey(KeyCode.X);
        Host.Frames(2);
        s = Scene.Load(Scene.DataPath);
        Host.Frames(1);
        Transform tiles = s.Gallery.transform.GetChild(0);
        Assert.Equal(2, tiles.childCount);
        Assert.Equal(1920, tiles.GetChild(0).GetComponent<Image>().sprite.texture.height);
    }

    /// <summary>
    /// Holding until a PortalIndex exists finds a portal with index 2, and passing it sets
    /// currentBiome to 1. Crossing it must play its pre-portal effect and disable its trigger, so
    /// it fires once. It must also swap which daytime manager and props generator are active and
    /// repaint both live chunks with biome 1's ground.
    /// </summary>
    [Fact]
    public void APortalChangesTheBiomeOnce()
    {
        GameScene s = Scene.Load();
        Scene.Hold();
        PortalIndex portal = null;
        Assert.True(Scene.Until(() => (portal = Object.FindObjectsOfType<PortalIndex>().FirstOrDefault()) != null, 600));
        Assert.Equal(2, portal.index);
        ParticleSystem pre = portal.PrePortalEffect;
        Collider trigger = portal.GetComponent<Collider>();
        Assert.True(Scene.Until(() => s.BiomeManager.currentBiome == 1, 600));
        Assert.True(pre.isPlaying);
        Assert.False(trigger.enabled);
        BiomeManager bm = s.BiomeManager;
        Assert.True(bm.DaytimeManagers[1].enabled && !bm.DaytimeManagers[0].enabled);
        Assert.True(bm.PropsGenerators[1].activeSelf && !bm.PropsGenerators[0].activeSelf);
        Assert.Equal(bm.Ground_materials[1], s.Game.currentChunk.GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(bm.Ground_materials[1], s.Game.previousChunk.GetComponent<Renderer>().sharedMaterial);
        Host.Frames(1);
        // The gap in the green channel between the snowball material and biome 1's colour must
        // shrink over 30 frames, so the colour blends rather than jumping.
        float gap = bm.Snowball_colors[1].g - bm.Snowball_mat.color.g;
        Host.Frames(30);
        Assert.True(System.Math.Abs(bm.Snowball_colors[1].g - bm.Snowball_mat.color.g) < System.Math.Abs(gap));
        // Space switches biome by hand, here from 1 back to 0.
        Input.HostKey(KeyCode.Space);
        Host.Frames(1);
        Assert.Equal(0, bm.currentBiome);
    }

    /// <summary>
    /// A portal to biome 1 placed 150 units ahead fills that biome camera's preview with 1 to 15
    /// props. Each is parented to the generation cube and sits at x 2000 or beyond, away from the
    /// play area.
    /// </summary>
    [Fact]
    public void APortalFillsItsPreviewAndKeyRCopiesItOntoTheGround()
    {
        GameScene s = Scene.Load();
        Host.Frames(2);
        GameObject portal = Object.Instantiate(s.PortalPrefabs[1], new Vector3(0, 10, 150), Quaternion.Euler(90, 180, 0));
        Host.Frames(1);
        var preview = s.BiomeManager.BiomeCameras[1].GetComponent<FakePropGenerator>();
        Assert.InRange(preview.SpawnedObj.Count, 1, 15);
        Assert.All(preview.SpawnedObj, p => Assert.True(p.transform.parent == preview.GenerationCube.transform && p.transform.position.x >= 2000));
        float d = Vector3.Distance(s.Camera.transform.position, portal.transform.position);
        // Worked value: at a distance of 100 the preview field of view is −0.23 × 100 + 90 = 67
        // degrees.
        Assert.Equal(-0.23f * d + 90, s.BiomeManager.BiomeCameras[1].GetComponent<Camera>().fieldOfView, 1);
        // Key R must empty the preview and leave fake props on the play side, below x 2000.
        // GenerateProp with a two-entry probability list must again yield 1 to 14 props.
        Input.HostKey(KeyCode.R);
        Host.Frames(1);
        Assert.Empty(preview.SpawnedObj);
        Assert.Contains(Object.FindObjectsOfType<PropOptions>(), p => p.fake_prop && p.transform.position.x < 2000);
        preview.probability = new System.Collections.Generic.List<float> { 0.5f, 0.25f };
        preview.GenerateProp();
        Assert.InRange(preview.SpawnedObj.Count, 1, 14);
        // Moving the portal 11 units behind the camera must get it destroyed within a frame.
        portal.transform.position = new Vector3(0, 10, s.Camera.transform.position.z - 11);
        Host.Frames(1);
        Assert.True(portal == null);
    }

    /// <summary>
    /// The biome 0 generator starts with pools of 100 and 25, 125 in all. A sum below 125 means at
    /// least one prop has been taken out and placed. A placed small prop must sit at height 0, over
    /// Ground or with its own collider.
    /// </summary>
    [Fact]
    public void TheGeneratorPoolsItsPropsAndPlacesThemOnTheGround()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        var gen = s.BiomeManager.PropsGenerators[0].GetComponent<PropsProceduralGeneration>();
        Assert.Equal(new[] { 100, 25 }, gen.RouleMaPool.Select(p => p.Count));
        Scene.Hold();
        Assert.True(Scene.Until(() => gen.RouleMaPool.Sum(p => p.Count) < 125, 600));
        PropOptions placed = Object.FindObjectsOfType<PropOptions>().First(p => !p.fake_prop && !p.big_props);
        Assert.True(Physics.Raycast(placed.transform.position + Vector3.up, -Vector3.up, out RaycastHit hit, 2f) && hit.transform.tag == "Ground" || placed.GetComponent<Collider>() != null);
        Assert.Equal(0, placed.transform.position.y, 0);

        // Eighty more calls must empty pool 0, which held at most 100 minus what was already
        // placed. The ten calls that follow must not throw while that pool is empty.
        for (int i = 0; i < 80; i++) gen.GenerateProp(gen.gameObject);
        Assert.Empty(gen.RouleMaPool[0]);
        gen.probability = new System.Collections.Generic.List<float> { 0.5f, 0.25f };
        for (int i = 0; i < 10; i++) gen.GenerateProp(gen.gameObject);
    }

    /// <summary>
    /// Setting period to 15 on biome 0's manager moves it to phase 2 within a frame with transition
    /// under 0.1. After 40 more frames the transition reaches 1. The light, menu title and fog then
    /// equal that manager's day colours, and the other biome's fake sky takes its own manager's
    /// bottom colour.
    /// </summary>
    [Fact]
    public void TheDayStepsIntoDawnAndBlendsTheLight()
    {
        GameScene s = Scene.Load();
        Host.Frames(2);
        DaytimeManager dm = s.BiomeManager.DaytimeManagers[0];
        dm.period = 15;
        Host.Frames(1);
        Assert.Equal(2, dm.current_time);
        Assert.True(dm.transition < 0.1f);
        Host.Frames(40);
        Assert.Equal(1, dm.transition, 3);
        Assert.Equal(dm.Day_Color_light, dm.Directionnal.GetComponent<Light>().color);
        Assert.Equal(dm.MenuDay, s.MenuTitle.color);
        Assert.Equal(dm.Day_BgColor, RenderSettings.fogColor);
        FakeBackground other = s.FakeBackgrounds[1];
        DaytimeManager palette = s.BiomeManager.DaytimeManagers[1];
        Assert.Equal(palette.Day_SkyColorBot, other.FakeSky.GetComponent<Renderer>().material.GetColor("_ColorBot"));
    }

    [Fact]
    public void MountainsDriftBackAndAreReplacedAtStartBg()
    {
        GameScene s = Scene.Load();
        Scene.Hold();
        GameObject nearest = s.Mountains[0];
        float before = nearest.transform.localPosition.z;
        Material copy = nearest.GetComponent<Renderer>().material;
        Host.Frames(1);
        // The per-renderer material copy read before the first frame is destroyed by that frame,
        // so the test checks it with Unity's == null.
        Assert.True(copy == null);
        Host.Frames(200);
        // The nearest mountain either has drifted toward the camera or has already been destroyed
        // and replaced. Once any original is gone there are still six BackgroundScripts, and a
        // clone has been placed more than 50 units beyond the target at a height scale of at least
        // 550.
        Assert.True(nearest == null || nearest.transform.localPosition.z < before);
        Assert.True(Scene.Until(() => s.Mountains.Any(m => m == null), 900));
        BackgroundScript[] all = Object.FindObjectsOfType<BackgroundScript>();
        Assert.Equal(6, all.Length);
        BackgroundScript fresh = all.First(m => m.name.EndsWith("(Clone)"));
        Assert.True(fresh.transform.localPosition.z > s.Target.localPosition.z + 50);
        Assert.True(fresh.transform.localScale.y >= 550);
    }

    [Fact]
    public void AGroundedBallLaysSkidMarksAndATrailUnderIt()
    {
        GameScene s = Scene.Load();
        Scene.Hold();
        Host.Frames(60);
        Mesh mesh = s.Skidmarks.GetComponent<MeshFilter>().mesh;
        // Each quad adds six triangle indices, so more than 30 quads must exist after 60 held
        // frames. A vertex on the ground within 3 units of the ball's z shows marks reach its
        // current position.
        Assert.True(mesh.triangles.Length / 6 > 30);
        Vector3 last = s.StartBall.transform.position;
        Assert.Contains(mesh.vertices, v => System.Math.Abs(v.z - last.z) < 3 && v.y == 0);
        GameObject trail = GameObject.FindGameObjectsWithTag("SnowTrailFX")[0];
        Assert.True(trail.GetComponent<ParticleSystem>().startColor.color.a >= 0.4f);
        Assert.True(trail.transform.position.y < s.StartBall.transform.position.y);
        // Lifting the ball 30 units must set the trail's start alpha to 0 within a frame, so no
        // trail shows in the air.
        s.StartBall.transform.position += new Vector3(0, 30, 0);
        Host.Frames(1);
        Assert.Equal(0, trail.GetComponent<ParticleSystem>().startColor.color.a);
    }

    /// <summary>
    /// With a single ball the static pool shrinks by exactly one per frame. A taken puff must grow
    /// and lose tint alpha, then go inactive within 30 frames and be back in AllSmoke.
    /// </summary>
    [Fact]
    public void EachFrameTakesOnePuffPerBallAndPuffsReturnAfterTheirLifetime()
    {
        GameScene s = Scene.Load();
        Host.Frames(1);
        int pool = CustomPartcicleSystem.AllSmoke.Count;
        Host.Frames(1);
        Assert.Equal(pool - 1, CustomPartcicleSystem.AllSmoke.Count);
        ParticleScript puff = Object.FindObjectsOfType<ParticleScript>().First();
        float size = puff.transform.localScale.x;
        Host.Frames(10);
        Assert.True(puff.transform.localScale.x > size);
        Assert.True(puff.GetComponent<Renderer>().material.GetColor("_TintColor").a < 1);
        Assert.True(Scene.Until(() => !puff.gameObject.activeSelf, 30));
        Assert.Contains(puff.gameObject, CustomPartcicleSystem.AllSmoke);
    }

    [Fact]
    public void TheFpsLabelShowsFrameTimeAndRate()
    {
        Scene.Load();
        Host.Frames(100);
        // The one label must read 33.3 ms and 30 fps, and 1000 / 30 rounds to 33.3.
        Assert.Equal("33.3 ms (30 fps)", Host.Labels.Single());
    }

    /// <summary>
    /// After 30 frames both cubes sit at their start plus (−2, 2, 0), and the sequence target has
    /// risen 2 and turned to 135 degrees. At 60 frames cube A is back, and the target has its y
    /// scale at 0.2 and is 4 to the right. By 260 frames the target has returned to its start with
    /// scale 1.
    /// </summary>
    [Fact]
    public void BasicsBobsTwoCubesAndSequencesPlaysFourYoyoLoops()
    {
        GameScene s = Scene.Load();
        Vector3 a = s.CubeA.position, b = s.CubeB.position, t = s.SequenceTarget.position;
        Host.Frames(30);
        Assert.InRange(Vector3.Distance(s.CubeA.position, a + new Vector3(-2, 2, 0)), 0, 0.01f);
        Assert.InRange(Vector3.Distance(s.CubeB.position, b + new Vector3(-2, 2, 0)), 0, 0.01f);
        Assert.Equal(2, s.SequenceTarget.position.y, 2);
        Assert.Equal(135, s.SequenceTarget.eulerAngles.y, 1);
        Host.Frames(30);
        Assert.InRange(Vector3.Distance(s.CubeA.position, a), 0, 0.01f);
        Assert.Equal(0.2f, s.SequenceTarget.localScale.y, 2);
        Assert.Equal(t.x + 4, s.SequenceTarget.position.x, 2);
        Host.Frames(200);
        Assert.InRange(Vector3.Distance(s.SequenceTarget.position, t), 0, 0.01f);
        Assert.Equal(1, s.SequenceTarget.localScale.y, 3);
    }

    [Fact]
    public void FollowPosCopiesItsTargetAndRotateTurns()
    {
        GameScene s = Scene.Load();
        Quaternion start = s.Spinner.transform.rotation;
        s.FollowCube.transform.position = new Vector3(3, 4, 5);
        Host.Frames(2);
        // Within two frames the follower must stand exactly on the follow cube moved to (3, 4, 5),
        // and the spinner's rotation must have changed.
        Assert.True(s.FollowCube.transform.position == s.Follower.transform.position);
        Assert.NotEqual(start.eulerAngles, s.Spinner.transform.rotation.eulerAngles);
    }
}

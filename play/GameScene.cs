// The scene and its prefabs, built in code as Unity's editor would hold them: blank placeholder art
// and plain inspector values, nothing of the game's rules.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds handles to the built objects that Program reads after each run of frames. Build fills them
/// in one pass whose order matters: Biome reads Flash, MenuTitle and Camera; the live chunks take a
/// ground material that Biome creates; and Mountain adds to Game. Each step therefore runs after
/// the fields it uses are set.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Number of biomes Biome builds. Each biome gets one ground material, one mountain material
    /// pair, a snowball colour, a daytime manager, a portal prefab, a props generator and a mini
    /// biome, so those BiomeManager lists hold entries 0 and 1 in biome order.
    /// </summary>
    public const int Biomes = 2;

    /// <summary>
    /// Set by Build and left null until Load returns. DirectionCube and FollowCube must exist
    /// before Snowball and the camera wiring use them.
    /// </summary>
    public GameObject Camera, StartBall, DirectionCube, FollowCube, Menu, Gallery, Skidmarks, Spinner, Follower;
    public GameObject ObjectivesPanel, NewObjectivesPanel;
    public GameManagerScript Game;
    public BiomeManager BiomeManager;
    public Image Flash, MenuTitle;
    public Text MenuText;
    public Transform CubeA, CubeB, SequenceTarget, StartBg, Target;
    /// <summary>
    /// Holds one prefab per biome, in biome order. After the biome loop each props generator gets
    /// its own copy of this list.
    /// </summary>
    public List<GameObject> PortalPrefabs = new List<GameObject>();
    public List<FakeBackground> FakeBackgrounds = new List<FakeBackground>();
    public List<GameObject> Mountains = new List<GameObject>();

    /// <summary>
    /// Inactive root under which every prefab and UI template is parented, so templates are
    /// inactive in the hierarchy. It must exist before the first Prefab call.
    /// </summary>
    Transform prefabs;
    /// <summary>
    /// Shared material instances: every object painted with one of these holds the same Material,
    /// so a colour change to it shows on all of them.
    /// </summary>
    readonly Material snowballMat = Mat("Snowball", Color.white), smokeMat = Mat("SnowSmoke", Color.white),
        dissolveMat = Mat("Dissolve", Color.white), snowdayMat = Mat("Snowday", Color.white),
        skyMat = Mat("Sky", Color.white), starMat = Mat("NightStar", Color.white), propMat = Mat("Prop", Color.white);

    /// <summary>Builds the scene; its objects wake together at the end, as at a scene load.</summary>
    public static GameScene Load()
    {
        Host.BeginLoad();
        // Constructing the scene runs the material field initializers, so those materials are also
        // made between BeginLoad and EndLoad.
        var scene = new GameScene();
        scene.Build();
        Host.EndLoad();
        return scene;
    }

    static Material Mat(string name, Color color)
    {
        // Looks the shader up by name and tints the new material; every material in the scene
        // starts from this helper.
        var m = new Material(Shader.Find(name));
        m.color = color;
        return m;
    }

    /// <summary>
    /// The parent is set before the position, so position is always a world position; callers that
    /// want an offset from the parent set localPosition afterwards. A null tag leaves the default
    /// tag.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.position = position;
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>
    /// Prefabs sit at the origin under the inactive root.
    /// </summary>
    GameObject Prefab(string name, string tag = null) { return Make(name, Vector3.zero, prefabs, tag); }

    /// <summary>
    /// A trigger box reports overlaps without blocking. Portals and pre-portals use trigger boxes;
    /// chunks and tagged props use solid ones.
    /// </summary>
    static void Box(GameObject go, Vector3 size, Vector3 center, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
    }

    /// <summary>
    /// A null material is allowed: chunks and mountains are painted with null, and the two live
    /// chunks get their ground material once Biome has made it.
    /// </summary>
    static Renderer Paint(GameObject go, Material material)
    {
        var r = go.AddComponent<Renderer>();
        r.sharedMaterial = material;
        return r;
    }

    /// <summary>
    /// Writes a private instance field by reflection. The name must match a private field declared
    /// on the object's own type, or GetField returns null and the call throws.
    /// </summary>
    static void SetSerialized(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// UI objects get a RectTransform before parenting and, unlike Make, keep the default position.
    /// </summary>
    static GameObject Ui(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    void Build()
    {
        prefabs = new GameObject("Prefabs").transform;
        // Deactivated before any prefab is parented to it.
        prefabs.gameObject.SetActive(false);

        // Main camera, its components in the scene's execution order.
        Camera = Make("Main Camera", new Vector3(0, 6, -15), null, "MainCamera");
        Camera.AddComponent<Camera>();
        Camera.AddComponent<EventManager>();
        Camera.AddComponent<AchievementManager>();
        // Game and cameraScript are kept so they can be wired once the objects they point to are
        // made.
        Game = Camera.AddComponent<GameManagerScript>();
        var cameraScript = Camera.AddComponent<CameraScript>();
        BiomeManager = Camera.AddComponent<BiomeManager>();
        // Configured further down, once the smoke puff template exists.
        var smoke = Camera.AddComponent<CustomPartcicleSystem>();
        Camera.AddComponent<FPSDisplay>();

        // Ground: chunks 1200 long, the next one 100 lower.
        GameObject chunkPrefab = Chunk("Chunk", Vector3.zero, prefabs);
        // One chunk length behind and 100 higher than the current chunk at the origin: z -1200, y
        // 100.
        GameObject previous = Chunk("Chunk", new Vector3(0, 100, -1200), null);
        GameObject current = Chunk("Chunk", Vector3.zero, null);

        Skidmarks = Make("Skidmarks", Vector3.zero, null, "Skidmarks");
        // Added before the Skidmarks component, whose Awake takes this MeshFilter to install its
        // marks mesh. Program reads the triangle count from the same filter.
        Skidmarks.AddComponent<MeshFilter>();
        Skidmarks.AddComponent<Skidmarks>();

        // Snowballs.
        GameObject trail = Prefab("SnowTrail", "SnowTrailFX");
        trail.AddComponent<ParticleSystem>().rateOverDistance = 2;
        Make("SnowSparkles", Vector3.zero, trail.transform).AddComponent<ParticleSystem>().rateOverDistance = 0.15f;
        // Both cubes start at the ball's height of 0.75. DirectionCube goes to the leader ball and
        // the game; FollowCube goes to the camera and the shadow follower.
        DirectionCube = Make("DirectionCube", new Vector3(0, 0.75f, 0));
        FollowCube = Make("FollowCube", new Vector3(0, 0.75f, 0));
        // Non-leader template, kept under the prefab root for the game to copy.
        GameObject ballPrefab = Snowball("Snowball", Prefab("Snowball", "Snowball"), trail, false);
        // The leader ball already in the scene, made by the same Snowball helper and then scaled
        // to 1.5 after its settings are written.
        StartBall = Snowball("Snowball", Make("Snowball", new Vector3(0, 0.75f, 0), null, "Snowball"), trail, true);
        StartBall.transform.localScale = Vector3.one * 1.5f;
        GameObject sideCube = Prefab("SideCube");
        GameObject explosion = Prefab("Explosion");
        explosion.AddComponent<ParticleSystem>();
        GameObject puff = Prefab("SnowSmoke");
        Paint(puff, smokeMat);
        // Each puff lasts 1 s, grows from 0.5 to 3 and fades from full to zero alpha.
        var particle = puff.AddComponent<ParticleScript>();
        particle.lifetime = 1;
        particle.startSize = 0.5f;
        particle.endSize = 3;
        particle.startColor = Color.white;
        particle.endColor = new Color(1, 1, 1, 0);
        smoke.emit = true;
        smoke.SnowSmokePrefab = puff;
        // At most 40 puffs. Program counts live ParticleScript objects as the smoke puffs on
        // screen.
        smoke.max_particles = 40;

        // The camera follows FollowCube and frames the leader ball, at a distance of 15 within a
        // maximum of 40.
        cameraScript.follow_cube = FollowCube;
        cameraScript.player = StartBall.transform;
        cameraScript.dezooming_factor = 2;
        cameraScript.distance = 15;
        cameraScript.max_distance = 40;

        // UI.
        Menu = Ui("Menu", null);
        MenuTitle = Ui("Title", Menu.transform).AddComponent<Image>();
        MenuText = Ui("TapToPlay", Menu.transform).AddComponent<Text>();
        MenuText.text = "Hold to roll";
        Flash = Ui("Flash", null).AddComponent<Image>();
        // The flash starts fully transparent; Program prints this alpha each time it shows the
        // screen.
        Flash.canvasRenderer.SetAlpha(0);
        // Needs the prefab root for its row, new-objective and banner templates.
        Achievements();
        Gallery = Ui("Gallery", null);
        // Must stay the gallery's first child, because Program counts tiles as the children of
        // child 0.
        Ui("Tiles", Gallery.transform);
        var galery = Gallery.AddComponent<GaleryScript>();
        // The tile template lives under the inactive root.
        galery.img_prefab = Ui("Tile", prefabs);
        galery.img_prefab.AddComponent<Image>();

        Game.Leader = StartBall.transform;
        // Both lists start empty; Program lists balls from Snowballs, not from StartBall.
        Game.SideCubes = new List<GameObject>();
        Game.Snowballs = new List<GameObject>();
        Game.SideCubePrefab = sideCube;
        Game.SnowBallPrefab = ballPrefab;
        Game.DirectionCube = DirectionCube;
        Game.ExplosionFX = explosion;
        Game.LevelChunks = new List<GameObject> { chunkPrefab };
        // The live chunk pair given to the game, separate from the template in LevelChunks.
        Game.currentChunk = current;
        Game.previousChunk = previous;
        Game.MenuUI = Menu;
        Game.FlashPanel = Flash;
        Game.debug = Ui("Debug", null).AddComponent<Text>();

        // Biome runs before the next line, which reads biome 0's ground material from the list
        // Biome fills.
        Biome();
        // Both live chunks share biome 0's ground material.
        current.GetComponent<Renderer>().sharedMaterial = previous.GetComponent<Renderer>().sharedMaterial = BiomeManager.Ground_materials[0];
        // Mountain writes Game.MountainsPrefabs, so it comes after Game is assigned.
        Mountain();

        // Tween examples and helpers.
        var basics = Make("Basics", new Vector3(-400, 0, 0)).AddComponent<Basics>();
        CubeA = basics.cubeA = Make("CubeA", new Vector3(-400, 0, 0)).transform;
        CubeB = basics.cubeB = Make("CubeB", new Vector3(-410, 0, 0)).transform;
        var sequences = Make("Sequences", new Vector3(-420, 0, 0)).AddComponent<Sequences>();
        SequenceTarget = sequences.target = Make("SequenceTarget", new Vector3(-420, 0, 0)).transform;
        Follower = Make("ShadowFollower", Vector3.zero);
        // The shadow follower tracks FollowCube.
        Follower.AddComponent<followPos>().target = FollowCube.transform;
        // Placed 50 up and 300 ahead of the start.
        Spinner = Make("Spinner", new Vector3(0, 50, 300));
        Spinner.AddComponent<rotate>();
    }

    static GameObject Chunk(string name, Vector3 position, Transform parent)
    {
        // Every chunk is tagged Ground.
        GameObject chunk = Make(name, position, parent, "Ground");
        // The box is 600 wide, 10 thick and 1200 long, centred 5 below the origin so its top face
        // lies at the chunk's y.
        Box(chunk, new Vector3(600, 10, 1200), new Vector3(0, -5, 0));
        Paint(chunk, null);
        return chunk;
    }

    GameObject Snowball(string name, GameObject ball, GameObject trail, bool leader)
    {
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<Rigidbody>();
        Paint(ball, snowballMat);
        var script = ball.AddComponent<SnowballScript>();
        script.speed = 30;
        script.max_speed = 70;
        script.horizontal_speed = 25;
        script.deceleration_speed = 1.5f;
        script.horizontal_inertia = 0.1f;
        script.ScaleFactor = 9;
        script.MaxSize = 4;
        script.TrailFX = trail;
        script.isLeader = leader;
        // Only the leader gets direction_cube, so DirectionCube must exist before the leader ball
        // is made.
        if (leader) script.direction_cube = DirectionCube.transform;
        return ball;
    }

    void Achievements()
    {
        // The achievement window with its two panels; Program lists their children as objectives
        // and new objectives.
        GameObject window = Ui("AchievementWindow", null);
        var script = window.AddComponent<AchievementWindow>();
        ObjectivesPanel = Ui("Objectives", window.transform);
        NewObjectivesPanel = Ui("NewObjectives", window.transform);

        // Row template made of a Text, an ObjectiveUIElement and a Strike child.
        GameObject row = Ui("ObjectiveRow", prefabs);
        row.AddComponent<Text>();
        row.AddComponent<ObjectiveUIElement>();
        // Strike must be the row's first child, since Program marks a row struck when child 0's
        // Image is enabled; it starts disabled.
        GameObject strike = Ui("Strike", row.transform);
        strike.AddComponent<Image>().enabled = false;
        Ui("StrikeLine", strike.transform);

        // New-objective template made of an Image and a Label child holding a Text.
        GameObject fresh = Ui("NewObjective", prefabs);
        fresh.AddComponent<Image>();
        Ui("Label", fresh.transform).AddComponent<Text>();
        fresh.AddComponent<NewAchievedUIElement>();

        // World-space banner template drawn with the dissolve material.
        GameObject banner = Prefab("Banner");
        banner.AddComponent<TextMesh>();
        Paint(banner, dissolveMat);

        // The panels and templates go into private fields; each name has to match the window's
        // field exactly.
        SetSerialized(script, "currentAchievementPanel", ObjectivesPanel);
        SetSerialized(script, "currentAchievementPrefab", row);
        SetSerialized(script, "newAchievedAchievementPanel", NewObjectivesPanel);
        SetSerialized(script, "newAchievedAchievementPrefab", fresh);
        SetSerialized(script, "AchievementPrefab", banner);
        // The same Material object that the banner's renderer uses.
        script.DissolveMat = dissolveMat;
    }

    /// <summary>Per biome: day cycle, props generator, portal, preview camera over its mini biome,
    /// materials and colours.</summary>
    void Biome()
    {
        // Every per-biome list starts empty, so the loop's Add calls leave biome b at index b.
        var bm = BiomeManager;
        bm.DaytimeManagers = new List<DaytimeManager>();
        bm.PropsGenerators = new List<GameObject>();
        bm.BiomeCameras = new List<GameObject>();
        bm.BG_materials = new List<ListWrapper>();
        bm.Ground_materials = new List<Material>();
        bm.Snowball_colors = new List<Color>();
        bm.Snowball_mat = snowballMat;
        // Biome 0 is current at start; Program picks the daytime manager by this index.
        bm.currentBiome = 0;
        bm.FlashColor = Color.white;
        bm.FlashPanel = Flash;
        // The portal particle effect rides on the camera.
        bm.PortalEffect = Make("PortalFX", Vector3.zero, Camera.transform).AddComponent<ParticleSystem>();

        // A single sun and moonSun are shared by every biome's daytime manager; moonSun is also
        // each fake background's RealMoonAndSun.
        GameObject sun = Make("Sun", new Vector3(0, 100, 0));
        sun.AddComponent<Light>();
        GameObject moonSun = Make("MoonSun", new Vector3(0, 0, 800));

        var generators = new List<PropsProceduralGeneration>();
        for (int b = 0; b < Biomes; b++)
        {
            // Biome 0's tint is (0.3, 0.9, 1.0) and biome 1's is (0.9, 0.4, 0.7).
            var tint = new Color(0.3f + 0.6f * b, 0.9f - 0.5f * b, 1f - 0.3f * b);
            bm.Ground_materials.Add(Mat("Ground" + b, tint));
            bm.BG_materials.Add(new ListWrapper { myList = new List<Material> { Mat("Mountain" + b + "A", tint), Mat("Mountain" + b + "B", tint) } });
            // Halfway from white to the tint: biome 0 gives (0.65, 0.95, 1.0).
            bm.Snowball_colors.Add(Color.Lerp(Color.white, tint, 0.5f));

            var dm = Make("Daytime" + b, Vector3.zero).AddComponent<DaytimeManager>();
            dm.Directionnal = sun;
            dm.MoonSun_obj = moonSun;
            dm.Snowday_mat = snowdayMat;
            dm.Snowball_mat = snowballMat;
            dm.SnowSmoke_mat = smokeMat;
            dm.Sky_mat = skyMat;
            dm.NightStar_mat = starMat;
            dm.Prop_mats = new List<Material> { propMat };
            dm.MenuTitle = MenuTitle;
            Palette(dm, b);
            bm.DaytimeManagers.Add(dm);

            GameObject portal = Prefab("Portal" + b, "Portal");
            // Scaled 600 by 4 by 40, so its unit trigger box spans the chunk's 600 width.
            portal.transform.localScale = new Vector3(600, 4, 40);
            Box(portal, Vector3.one, Vector3.zero, true);
            var index = portal.AddComponent<PortalIndex>();
            // Index b + 1: the portal to biome 0 has index 1, and Program subtracts 1 to find its
            // preview camera.
            index.index = b + 1;
            GameObject prePortal = Make("PrePortal", Vector3.zero, portal.transform, "PrePortal");
            // Local y 10 under a parent scaled 4 in y lands 40 above the portal; local scale 1
            // keeps the parent's 600 by 4 by 40 size.
            prePortal.transform.localPosition = new Vector3(0, 10, 0);
            prePortal.transform.localScale = Vector3.one;
            Box(prePortal, Vector3.one, Vector3.zero, true);
            index.PrePortalEffect = prePortal.AddComponent<ParticleSystem>();
            PortalPrefabs.Add(portal);

            GameObject generator = Make("PropsGenerator" + b, Vector3.zero, Camera.transform);
            // Placed 60 above and 250 ahead in the camera's frame; each generator starts inactive.
            generator.transform.localPosition = new Vector3(0, 60, 250);
            generator.SetActive(false);
            var gen = generator.AddComponent<PropsProceduralGeneration>();
            // Rocks are tagged Obstacle, get a collider and range in size from 6 to 12. Pines are
            // untagged, have no collider and range from 3 to 5. The probability list pairs with
            // Props by index.
            gen.Props = new List<GameObject> { Prop("Rock" + b, "Obstacle", 6, 12, false, false), Prop("Pine" + b, null, 3, 5, false, false) };
            gen.probability = new List<float> { 1f, 0.25f };
            gen.BIG_Props = new List<GameObject> { Prop("BigPeak" + b, null, 40, 60, true, true) };
            bm.PropsGenerators.Add(generator);
            generators.Add(gen);

            MiniBiome(b, sun, moonSun);
        }
        // Set after the loop so every generator holds every biome's portal, each in its own copy
        // of the list.
        foreach (PropsProceduralGeneration gen in generators) gen.Portals = new List<GameObject>(PortalPrefabs);
    }

    GameObject Prop(string name, string tag, float min, float max, bool big, bool active, bool fake = false)
    {
        // Untagged props get no collider. The tag also picks the rotation: random for tagged
        // props, facing the player for untagged ones.
        GameObject prop = Prefab(name, tag);
        // The active flag only sets the prop's own state; under the inactive root it stays
        // inactive in the hierarchy.
        prop.SetActive(active);
        if (tag != null) Box(prop, Vector3.one, Vector3.zero);
        Paint(prop, propMat);
        var options = prop.AddComponent<PropOptions>();
        options.min_size = min;
        options.max_size = max;
        options.big_props = big;
        options.fake_prop = fake;
        options.random_rot = tag != null;
        options.face_player_rot = tag == null;
        return prop;
    }

    /// <summary>Colour fields of the day cycle: darker at night, warmer at dawn and dusk.</summary>
    static void Palette(DaytimeManager dm, int biome)
    {
        // Brightness for each phase of the day.
        var phases = new Dictionary<string, float> { { "Night", 0.15f }, { "Dawn", 0.6f }, { "Day", 1f }, { "Dusk", 0.5f } };
        foreach (FieldInfo f in typeof(DaytimeManager).GetFields())
        {
            // The text before the first underscore names the phase. A field whose prefix is not a
            // phase, such as NightStar_Color or MenuDay, is skipped.
            string phase = f.Name.Split('_')[0];
            if (!phases.TryGetValue(phase, out float light)) continue;
            // The colour is (light, light × (0.8 + 0.2 × biome), light × a blue factor), where the
            // factor is 0.6 at dawn and dusk and 1 otherwise. Dusk in biome 0 gives (0.5, 0.4,
            // 0.3); Day in biome 1 gives (1, 1, 1). Float fields get light itself.
            if (f.FieldType == typeof(Color)) f.SetValue(dm, new Color(light, light * (0.8f + 0.2f * biome), light * (phase == "Dawn" || phase == "Dusk" ? 0.6f : 1f)));
            else if (f.FieldType == typeof(float)) f.SetValue(dm, light);
        }
        // Set after the loop, because the loop matches none of these names.
        dm.NightStar_Color = Color.white;
        dm.MenuDay = Color.white;
        dm.MenuNight = new Color(0.2f, 0.2f, 0.4f);
    }

    void MiniBiome(int b, GameObject sun, GameObject moonSun)
    {
        // Mini biomes stand at x 3000 and 5000, far from the slope. The MiniBiome tag on root and
        // terrain lets Program leave their props out of the rocks ahead.
        GameObject root = Make("MiniBiome" + b, new Vector3(3000 + 2000 * b, 0, 0), null, "MiniBiome");
        GameObject terrain = Make("Terrain", Vector3.zero, root.transform, "MiniBiome");
        terrain.transform.localPosition = Vector3.zero;
        Box(terrain, new Vector3(600, 10, 600), new Vector3(0, -5, 0));
        // Placed 100 above the root and handed to the fake prop generator.
        GameObject cube = Make("GenerationCube", root.transform.position + new Vector3(0, 100, 0), root.transform);

        // Placed 40 up and 200 back from the root, with a narrow 20-degree field of view.
        GameObject cam = Make("BiomeCamera" + b, root.transform.position + new Vector3(0, 40, -200), root.transform);
        cam.AddComponent<Camera>().fieldOfView = 20;
        cam.AddComponent<BiomeCamera>();
        var fake = cam.AddComponent<FakePropGenerator>();
        // Preview props are active and marked fake, and pines come twice as often as on the slope:
        // 0.5 against 0.25.
        fake.Props = new List<GameObject> { Prop("FakeRock" + b, "Obstacle", 6, 12, false, true, true), Prop("FakePine" + b, null, 3, 5, false, true, true) };
        fake.probability = new List<float> { 1f, 0.5f };
        fake.GenerationCube = cube;
        BiomeManager.BiomeCameras.Add(cam);

        // Offsets from the root: background 500 ahead, sky 200 up and 600 ahead, fake moon 550
        // ahead, start_bg 700 ahead, target 300 ahead.
        GameObject background = Make("FakeBackground" + b, root.transform.position + new Vector3(0, 0, 500), root.transform);
        Paint(background, Mat("FakeBackground" + b, Color.white));
        var fb = background.AddComponent<FakeBackground>();
        fb.FakeSky = Make("FakeSky" + b, root.transform.position + new Vector3(0, 200, 600), root.transform);
        Paint(fb.FakeSky, skyMat);
        fb.FakeMoonAndSun = Make("FakeMoonSun" + b, root.transform.position + new Vector3(0, 0, 550), root.transform);
        fb.RealMoonAndSun = moonSun;
        fb.BiomeIndex = b;
        fb.start_bg = Make("FakeStartBg" + b, root.transform.position + new Vector3(0, 0, 700), root.transform).transform;
        fb.target = Make("FakeTarget" + b, root.transform.position + new Vector3(0, 0, 300), root.transform).transform;
        FakeBackgrounds.Add(fb);
    }

    /// <summary>Parallax mountains between the start_bg and target anchors ahead of the camera.</summary>
    void Mountain()
    {
        // Both anchors ride on the camera, StartBg 400 ahead and Target 300 ahead.
        StartBg = Make("StartBg", Vector3.zero, Camera.transform).transform;
        StartBg.localPosition = new Vector3(0, 0, 400);
        Target = Make("MountainTarget", Vector3.zero, Camera.transform).transform;
        Target.localPosition = new Vector3(0, 0, 300);
        Game.MountainsPrefabs = new List<GameObject>();
        // Two prefabs, with MaterialIndex 1 and 2.
        for (int i = 1; i <= 2; i++)
        {
            GameObject prefab = Prefab("Mountain" + i);
            Paint(prefab, null);
            prefab.AddComponent<BackgroundScript>().MaterialIndex = i;
            Game.MountainsPrefabs.Add(prefab);
        }
        for (int i = 0; i < 6; i++)
        {
            GameObject m = Make("Mountain", Vector3.zero, Camera.transform);
            // Even i sits left at x -50 and odd i right at x 50, 400 below the camera, with z
            // running from 305 to 380 in steps of 15, between Target and StartBg. For example, i =
            // 3 gives (50, -400, 350) with MaterialIndex 2 and Right set.
            m.transform.localPosition = new Vector3(i % 2 == 0 ? -50 : 50, -400, 305 + 15 * i);
            Paint(m, null);
            var script = m.AddComponent<BackgroundScript>();
            script.MaterialIndex = 1 + i % 2;
            script.Left = i % 2 == 0;
            script.Right = i % 2 == 1;
            script.target = Target;
            script.start_bg = StartBg;
            Mountains.Add(m);
        }
    }
}

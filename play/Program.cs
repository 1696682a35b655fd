// The start: reads typed commands, feeds them to the engine stand-in as touches and keys, runs the
// frames and prints what the screen shows, in words.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the scene from standard input: each command becomes touches or keys for the host, and
/// only a frames command advances time and prints the screen.
/// </summary>
public static class Program
{
    const string Help = "commands: hold X Y | move X Y | release | tap2 | key K (x, r, a, space) | frames N | quit";

    public static void Main()
    {
        GameScene scene = GameScene.Load();
        Console.WriteLine("Snowball: the scene is loaded. " + Help);
        string line;
        // Stops at end of input or on quit.
        while ((line = Console.ReadLine()) != null)
        {
            // The line is lower-cased and split on spaces with empty pieces dropped, so extra
            // spaces are harmless.
            string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            // The message echoes the trimmed line as typed, not lower-cased.
            if (!Run(scene, words)) Console.WriteLine("cannot read '" + line.Trim() + "'; " + Help);
        }
    }

    static bool Run(GameScene scene, string[] w)
    {
        float x, y;
        int n;
        // Coordinates parse with the invariant culture, so 1.5 is read the same under any system
        // locale.
        if (w.Length == 3 && (w[0] == "hold" || w[0] == "move") && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            // hold, move and release all use finger 0.
            if (w[0] == "hold") Input.HostTouchDown(0, new Vector2(x, y));
            else Input.HostTouchMove(0, new Vector2(x, y));
        }
        else if (w.Length == 1 && w[0] == "release") Input.HostTouchUp(0);
        else if (w.Length == 1 && w[0] == "tap2")
        {
            // tap2 presses and lifts a second finger at (540, 400) before any frame runs.
            Input.HostTouchDown(1, new Vector2(540, 400));
            Input.HostTouchUp(1);
        }
        else if (w.Length == 2 && w[0] == "key" && Enum.TryParse(w[1], true, out KeyCode key) && key != KeyCode.None) Input.HostKey(key);
        else if (w.Length == 2 && w[0] == "frames" && int.TryParse(w[1], out n) && n > 0)
        {
            Host.Frames(n);
            Console.Write(Screen(scene));
        }
        else return false;
        return true;
    }

    /// <summary>
    /// Vectors print with one decimal and single values with two.
    /// </summary>
    static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", v.x, v.y, v.z); }
    static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }

    /// <summary>The rocks and portals on the slope from the leader's z to 300 ahead, nearest first.</summary>
    static void Ahead(StringBuilder s, GameManagerScript game, BiomeManager bm)
    {
        // Without a leader among the game's balls, nothing is listed.
        GameObject leader = game.Snowballs.Find(ball => ball.GetComponent<SnowballScript>().isLeader);
        if (leader == null) return;
        float z = leader.transform.position.z;
        var lines = new List<KeyValuePair<float, string>>();
        foreach (GameObject rock in GameObject.FindGameObjectsWithTag("Obstacle"))
        {
            Vector3 p = rock.transform.position;
            // Keeps rocks from the leader's z up to 300 beyond it, ends included, unless they
            // belong to a preview; the width is twice the collider's x extent.
            if (p.z < z || p.z > z + 300 || InPreview(rock.transform)) continue;
            lines.Add(new KeyValuePair<float, string>(p.z, string.Format(CultureInfo.InvariantCulture, "  rock at ({0:0.0}, {1:0.0}), width {2:0.0}",
                p.x, p.z, rock.GetComponent<Collider>().bounds.extents.x * 2)));
        }
        foreach (PortalIndex portal in UnityEngine.Object.FindObjectsOfType<PortalIndex>())
        {
            float pz = portal.transform.position.z;
            if (pz < z || pz > z + 300) continue;
            // The index minus 1 is both the target biome and the preview camera's slot.
            GameObject cam = bm.BiomeCameras[portal.index - 1];
            lines.Add(new KeyValuePair<float, string>(pz, "  portal to biome " + (portal.index - 1) + " at " + pz.ToString("0.0", CultureInfo.InvariantCulture)
                + " (preview: field of view " + F(cam.GetComponent<Camera>().fieldOfView) + ", " + cam.GetComponent<FakePropGenerator>().SpawnedObj.Count + " props)"));
        }
        // Ordered by z. OrderBy is stable, so at equal z rocks stay before portals.
        foreach (var line in lines.OrderBy(l => l.Key)) s.AppendLine(line.Value);
    }

    /// <summary>Whether the object stands in a portal's preview (under the object tagged MiniBiome).</summary>
    static bool InPreview(Transform t)
    {
        // Checks the object itself first, then each ancestor in turn.
        for (; t != null; t = t.parent) if (t.tag == "MiniBiome") return true;
        return false;
    }

    /// <summary>What the screen shows, in words.</summary>
    public static string Screen(GameScene scene)
    {
        // Index 0 is empty, so daytime values 1 to 4 each name a transition.
        string[] phases = { "", "night into dawn", "dawn into day", "day into dusk", "dusk into night" };
        var s = new StringBuilder();
        GameManagerScript game = scene.Game;
        BiomeManager bm = scene.BiomeManager;
        DaytimeManager day = bm.DaytimeManagers[bm.currentBiome];
        s.AppendLine(string.Format("-- frame {0}, time {1} s", Time.frameCount, F(Time.time)));
        s.AppendLine("distance " + F(game.TotalDistance) + ", biome " + bm.currentBiome + ", daytime " + day.current_time + " (" + phases[day.current_time] + ", transition " + F(day.transition) + ")");
        foreach (GameObject ball in game.Snowballs)
        {
            var b = ball.GetComponent<SnowballScript>();
            s.AppendLine("  ball" + (b.isLeader ? " (leader)" : "") + " at " + V(ball.transform.position) + ", speed " + F(b.real_speed) + ", scale " + F(ball.transform.localScale.x));
        }
        s.AppendLine("camera at " + V(scene.Camera.transform.position) + ", field of view " + F(scene.Camera.GetComponent<Camera>().fieldOfView));
        Ahead(s, game, bm);
        s.AppendLine("menu alpha " + F(scene.MenuTitle.canvasRenderer.GetAlpha()) + ", flash alpha " + F(scene.Flash.canvasRenderer.GetAlpha()));
        foreach (Transform row in scene.ObjectivesPanel.transform)
            s.AppendLine("  objective: " + row.GetComponent<ObjectiveUIElement>().Text.text + (row.GetChild(0).GetComponent<Image>().enabled ? "  [struck]" : ""));
        foreach (Transform item in scene.NewObjectivesPanel.transform)
            s.AppendLine("  new objective: " + item.GetComponent<NewAchievedUIElement>().Text.text);
        foreach (TextMesh banner in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            s.AppendLine("  banner '" + banner.text + "' dissolve " + F(banner.GetComponent<Renderer>().sharedMaterial.GetFloat("_Dissolvepower")));
        Mesh marks = scene.Skidmarks.GetComponent<MeshFilter>().mesh;
        // Each quad uses 6 triangle indices, so the quad count is the index total divided by 6.
        s.AppendLine("gallery tiles " + scene.Gallery.transform.GetChild(0).childCount + ", skid mark quads " + marks.triangles.Length / 6
            + ", smoke puffs " + UnityEngine.Object.FindObjectsOfType<ParticleScript>().Length);
        foreach (string label in Host.Labels) s.AppendLine("top left: " + label);
        return s.ToString();
    }
}

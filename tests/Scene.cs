/*
 * Starts each test on a freshly unloaded engine, clears statics that outlive a scene, and points
 * PERSISTENT_DATA_PATH at a new temporary folder unless one is passed in. Tests run one at a time
 * because this class and the engine hold shared static state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the play scene on a fresh engine and feeds it input.</summary>
static class Scene
{
    public static string DataPath;

    public static GameScene Load(string dataPath = null)
    {
        Host.Unload();
        GameManagerScript.all_obj.Clear();
        CustomPartcicleSystem.AllSmoke.Clear();
        GameManagerScript.max_size = 0;
        DataPath = dataPath ?? Directory.CreateTempSubdirectory("snowball").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        return GameScene.Load();
    }

    /// <summary>
    /// The default point is the centre of a 1080×1920 screen.
    /// </summary>
    public static void Hold(float x = 540, float y = 960) { Input.HostTouchDown(0, new Vector2(x, y)); }

    /// <summary>Runs frames until the condition holds; false if it never does.</summary>
    public static bool Until(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            Host.Frame();
        }
        // The condition is checked once more after the last frame, so up to maxFrames frames run.
        return condition();
    }

    public static string[] Rows(GameScene s)
    {
        return s.ObjectivesPanel.transform.Cast<Transform>().Select(r => r.GetComponent<ObjectiveUIElement>().Text.text).ToArray();
    }

    public static bool[] Struck(GameScene s)
    {
        // A row counts as struck when the Image on its first child is enabled.
        return s.ObjectivesPanel.transform.Cast<Transform>().Select(r => r.GetChild(0).GetComponent<Image>().enabled).ToArray();
    }

    public static SnowballScript Ball(GameObject go) { return go.GetComponent<SnowballScript>(); }
}

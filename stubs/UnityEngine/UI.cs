// Stand-in for the Unity engine's UI (UnityEngine.UI), not the engine: images and texts whose
// CanvasRenderer alpha fades over time, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        [NonSerialized] private float alpha = 1;
        [NonSerialized] private float fadeFrom, fadeTo, fadeDuration, fadeElapsed;
        [NonSerialized] private bool fading;
        internal static List<CanvasRenderer> fades = new List<CanvasRenderer>();

        public void SetAlpha(float value) { alpha = value; fading = false; }
        public float GetAlpha() { return alpha; }

        internal void Fade(float to, float duration)
        {
            fadeFrom = alpha;
            fadeTo = to;
            fadeDuration = duration;
            fadeElapsed = 0;
            if (!fading) fades.Add(this);
            fading = true;
        }

        /// <summary>Moves every fading alpha on by one frame.</summary>
        internal static void Tick(float dt)
        {
            foreach (CanvasRenderer c in fades.ToArray())
            {
                if (c.fading && !c.destroyed)
                {
                    c.fadeElapsed += dt;
                    c.alpha = Mathf.Lerp(c.fadeFrom, c.fadeTo, c.fadeDuration <= 0 ? 1 : c.fadeElapsed / c.fadeDuration);
                    if (c.fadeElapsed < c.fadeDuration) continue;
                }
                c.fading = false;
                fades.Remove(c);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        /// <summary>Moves the CanvasRenderer's alpha to alpha over duration seconds.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // ignoreTimeScale is ignored: the fade moves by whatever dt Tick is given, while Unity
            // uses unscaled time when it is true.
            canvasRenderer.Fade(alpha, duration);
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

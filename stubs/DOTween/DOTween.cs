// Stand-in for the DOTween tween library (DG.Tweening), not the library: real tweens written from
// what the game's scripts call. A tween reads its start on its first update and eases OutQuad; one
// updater behaviour moves them all each frame; a tween whose target was destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }

    public enum LogBehaviour { ErrorsOnly }

    public abstract class Tween
    {
        internal object target;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative;
        internal bool begun;
        float elapsed;

        /// <summary>One loop's length in seconds.</summary>
        internal abstract float Length { get; }
        internal abstract void Begin();
        internal abstract void Evaluate(float time);

        internal void EvaluateAt(float time)
        {
            if (!begun) { begun = true; Begin(); }
            Evaluate(time);
        }

        /// <summary>Moves on by dt; false once the last loop is done.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            float length = Length;
            int loop = length > 0 ? (int)(elapsed / length) : 0;
            bool done = loops >= 0 && loop >= loops;
            float local = done ? length : elapsed - loop * length;
            if (done) loop = loops - 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = length - local;
            EvaluateAt(local);
            return !done;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<float[]> getter;
        readonly Action<float[]> setter;
        readonly float[] endValue;
        readonly float duration;
        float[] from, to;

        internal Tweener(object target, Func<float[]> getter, Action<float[]> setter, float[] endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal override float Length { get { return duration; } }

        internal override void Begin()
        {
            from = getter();
            to = new float[from.Length];
            for (int i = 0; i < to.Length; i++) to[i] = relative ? from[i] + endValue[i] : endValue[i];
        }

        internal override void Evaluate(float time)
        {
            float x = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
            float eased = 1 - (1 - x) * (1 - x);
            var value = new float[from.Length];
            for (int i = 0; i < value.Length; i++) value[i] = from[i] + (to[i] - from[i]) * eased;
            setter(value);
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastStart;

        internal Sequence() { DOTween.Add(this); }

        internal override float Length
        {
            get { float end = 0; foreach (var item in items) end = Math.Max(end, item.at + item.tween.Length); return end; }
        }

        public Sequence Append(Tween t) { lastStart = Length; return Insert(lastStart, t); }
        public Sequence Join(Tween t) { return Insert(lastStart, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            items.Add((atPosition, t));
            return this;
        }

        /// <summary>
        /// Returns one loop's length in this stub; DOTween's Duration includes loops by default.
        /// </summary>
        public float Duration() { return Length; }

        internal override void Begin() { }

        internal override void Evaluate(float time)
        {
            foreach (var (at, tween) in items)
                if (time >= at || tween.begun) tween.EvaluateAt(Mathf.Clamp(time - at, 0, tween.Length));
        }
    }

    public static class DOTween
    {
        static TweenUpdater updater;

        /// <summary>
        /// Ignores all its arguments in this stub, unlike DOTween, where Init applies the
        /// recycling, safe mode and log settings.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To<T>(Func<T> getter, Action<T> setter, T endValue, float duration)
        {
            return To(null, getter, setter, endValue, duration);
        }

        /// <summary>A tween of a float or a Vector3, dropped once its target is destroyed.</summary>
        internal static Tweener To<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration)
        {
            return new Tweener(target, () => Pack(getter()), v => setter((T)Unpack(v)), Pack(endValue), duration);
        }

        static float[] Pack(object value)
        {
            // Only float and Vector3 values work here, and any other T fails the cast; DOTween
            // tweens many more types, such as Color.
            return value is Vector3 v ? new[] { v.x, v.y, v.z } : new[] { (float)value };
        }

        static object Unpack(float[] v)
        {
            return v.Length == 3 ? new Vector3(v[0], v[1], v[2]) : (object)v[0];
        }

        internal static void Add(Tween t)
        {
            if (updater == null) updater = new GameObject("[DOTween]").AddComponent<TweenUpdater>();
            updater.tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            if (updater != null) updater.tweens.Remove(t);
        }
    }

    public class TweenUpdater : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Tweens advance in LateUpdate in this stub, while DOTween's default update type runs them
        /// in Update.
        /// </summary>
        void LateUpdate()
        {
            foreach (Tween t in tweens.ToArray())
            {
                bool alive;
                try
                {
                    alive = !(t.target is UnityEngine.Object o && o == null) && t.Advance(Time.deltaTime);
                }
                catch (Exception)
                {
                    alive = false;
                }
                if (!alive) tweens.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => t.position, v => t.position = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), endValue, duration);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, duration);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), endValue, duration);
        }

        public static Tweener DOFloat(this Material m, float endValue, string property, float duration)
        {
            return DOTween.To(m, () => m.GetFloat(property), f => m.SetFloat(property, f), endValue, duration);
        }
    }
}

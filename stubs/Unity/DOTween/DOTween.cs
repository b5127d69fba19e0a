// Stand-in for the DOTween animation plug-in (namespace DG.Tweening): tweens run on the host's
// frames in scaled time and move their values linearly, whatever the ease. Only the shortcuts that
// the game's scripts call are here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutBack }

    public enum LoopType { Restart }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd }

    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal bool paused;
        internal Ease ease;
        internal TweenCallback onStart, onComplete;
        // Takes the start values and gives the step that sets the value at a fraction of the way.
        internal Func<Action<float>> begin;
        internal Action<float> apply;

        internal void Update(float dt)
        {
            if (paused) return;
            elapsed += dt;
            if (elapsed < delay) return;
            if (apply == null)
            {
                apply = begin();
                onStart?.Invoke();
            }
            float played = elapsed - delay;
            int loop = duration > 0 ? (int)(played / duration) : loops;
            if (loops >= 0 && loop >= loops)
            {
                apply(1);
                DOTween.tweens.Remove(this);
                onComplete?.Invoke();
                return;
            }
            apply(played / duration - loop);
        }

        internal void Restart(bool includeDelay)
        {
            apply?.Invoke(0);
            elapsed = includeDelay ? 0 : delay;
            paused = false;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        // Tweens of a destroyed target are dropped.
        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target == null) tweens.Remove(t);
                else if (tweens.Contains(t)) t.Update(dt);
            }
        }

        // Whether the target has tweens, playing or paused.
        public static bool IsTweening(object targetOrId)
        {
            return tweens.Exists(t => (object)t.target == targetOrId);
        }

        internal static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            Tweener t = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// The loop type is not stored; since only Restart is defined here, each loop replays from
        /// the start values, as DOTween's Restart loops do.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float f) { return a + (b - a) * f; }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            return DOTween.To(t, duration, () => { Vector3 s = t.position; return f => t.position = Vector3.Lerp(s, end, f); });
        }

        public static Tweener DOMoveX(this Transform t, float end, float duration)
        {
            return DOTween.To(t, duration, () => { float s = t.position.x; return f => { Vector3 p = t.position; p.x = Lerp(s, end, f); t.position = p; }; });
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration)
        {
            return DOTween.To(t, duration, () => { float s = t.position.y; return f => { Vector3 p = t.position; p.y = Lerp(s, end, f); t.position = p; }; });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            return DOTween.To(t, duration, () => { Vector3 s = t.localPosition; return f => t.localPosition = Vector3.Lerp(s, end, f); });
        }

        /// <summary>
        /// snapping is ignored here, while DOTween rounds the moved value to whole numbers when it
        /// is true.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false)
        {
            return DOTween.To(t, duration, () => { float s = t.localPosition.x; return f => t.localPosition.x = Lerp(s, end, f); });
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            return DOTween.To(t, duration, () => { float s = t.localPosition.y; return f => t.localPosition.y = Lerp(s, end, f); });
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return DOTween.To(t, duration, () => { Vector3 s = t.localScale; return f => t.localScale = Vector3.Lerp(s, new Vector3(end, end, end), f); });
        }

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.To(t, duration, () =>
            {
                Vector3 s = t.eulerAngles, e = mode == RotateMode.WorldAxisAdd ? s + end : end;
                if (mode == RotateMode.Fast)
                    e = s + new Vector3(Shortest(e.x - s.x), Shortest(e.y - s.y), Shortest(e.z - s.z));
                return f => t.rotation = Quaternion.Euler(Vector3.Lerp(s, e, f));
            });
        }

        static float Shortest(float degrees) { return ((degrees % 360) + 540) % 360 - 180; }

        // Moves to end while rising and falling numJumps times by jumpPower.
        public static Tweener DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration)
        {
            return DOTween.To(t, duration, () => { Vector3 s = t.position; return f => t.position = Jump(s, end, jumpPower, numJumps, f); });
        }

        public static Tweener DOLocalJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration)
        {
            return DOTween.To(t, duration, () => { Vector3 s = t.localPosition; return f => t.localPosition = Jump(s, end, jumpPower, numJumps, f); });
        }

        static Vector3 Jump(Vector3 s, Vector3 end, float power, int jumps, float f)
        {
            float u = f * jumps % 1;
            return Vector3.Lerp(s, end, f) + new Vector3(0, power * 4 * u * (1 - u), 0);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color end, float duration)
        {
            return DOTween.To(target, duration, () => { Color s = target.color; return f => target.color = Color.Lerp(s, end, f); });
        }

        public static Tweener DOColor(this Graphic target, Color end, float duration)
        {
            return DOTween.To(target, duration, () => { Color s = target.color; return f => target.color = Color.Lerp(s, end, f); });
        }

        public static Tweener DOFillAmount(this Image target, float end, float duration)
        {
            return DOTween.To(target, duration, () => { float s = target.fillAmount; return f => target.fillAmount = Lerp(s, end, f); });
        }

        public static Tweener DOOrthoSize(this Camera target, float end, float duration)
        {
            return DOTween.To(target, duration, () => { float s = target.orthographicSize; return f => target.orthographicSize = Lerp(s, end, f); });
        }

        // Pauses the tweens of this target.
        public static int DOPause(this Component target)
        {
            List<Tween> of = DOTween.tweens.FindAll(t => t.target == target);
            of.ForEach(t => t.paused = true);
            return of.Count;
        }

        // Removes the tweens of this target where they stand.
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill also takes an optional complete flag that first sends the tweens to
            // their end; this one has none.
            return DOTween.tweens.RemoveAll(t => t.target == target);
        }

        // Rewinds the tweens of this target to their start and plays them again.
        public static int DORestart(this Component target, bool includeDelay = false)
        {
            List<Tween> of = DOTween.tweens.FindAll(t => t.target == target);
            of.ForEach(t => t.Restart(includeDelay));
            return of.Count;
        }
    }
}

// Stand-in for DOTween (DG.Tweening): the DOTween manager (Sequence, Clear, the per-frame advance hooked on
// PlayerRuntime.LateTick), the Transform shortcuts (DOMove, DOMoveY, DOScale, DOPath) and the settings chain.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> sActive = new List<Tween>();

        public static Sequence Sequence() { return Add(new Sequence()); }

        /// <summary>Kills every tween without calling its callbacks.</summary>
        public static void Clear(bool destroy = false)
        {
            foreach (Tween t in sActive) t.mKilled = true;
            sActive.Clear();
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            sActive.Add(tween);
            // Re-hooked on every add so there is exactly one subscription; a PlayerRuntime.Reset kills every tween.
            PlayerRuntime.LateTick -= Tick;
            PlayerRuntime.LateTick += Tick;
            PlayerRuntime.Resetting -= OnReset;
            PlayerRuntime.Resetting += OnReset;
            return tween;
        }

        internal static void Detach(Tween tween) { sActive.Remove(tween); }

        private static void OnReset() { Clear(); }

        // Tweens made during the frame's callbacks start on the next frame.
        private static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in sActive.ToArray())
                if (!t.mKilled)
                {
                    // A callback's exception is logged and the other tweens still advance.
                    try { t.Goto(t.mPosition + dt); }
                    catch (Exception e) { PlayerRuntime.LogException(e); }
                }
            sActive.RemoveAll(t => t.mKilled);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(new Tweener(), target, duration, () =>
            {
                Vector3 from = target.position;
                return f => target.position = from + (endValue - from) * f;
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Make(new Tweener(), target, duration, () =>
            {
                float from = target.position.y;
                return f => { Vector3 p = target.position; p.y = from + (endValue - from) * f; target.position = p; };
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Make(new Tweener(), target, duration, () =>
            {
                Vector3 from = target.localScale, to = new Vector3(endValue, endValue, endValue);
                return f => target.localScale = from + (to - from) * f;
            });
        }

        /// <summary>Moves along a path that starts at the transform's position when the tween starts.</summary>
        public static PathTweener DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            PathTweener tween = new PathTweener();
            Vector3[] points = (Vector3[])path.Clone();
            return Make(tween, target, duration, () =>
            {
                PathCurve curve = new PathCurve(target.position, points, tween.mClosed, pathType == PathType.Linear, resolution);
                return f => target.position = curve.Evaluate(f);
            });
        }

        private static T Make<T>(T tween, Transform target, float duration, Func<Action<float>> startup) where T : Tweener
        {
            tween.mTarget = target;
            tween.mDuration = duration;
            tween.mStartup = startup;
            return DOTween.Add(tween);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.mEase = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        /// <summary>-1 loops forever; 0 plays once, like 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.mLoops = loops == 0 ? 1 : loops;
            t.mLoopType = loopType;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.mOnUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.mOnComplete = action; return t; }
    }
}

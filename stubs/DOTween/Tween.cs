// Stand-in for DOTween (DG.Tweening): the tween objects (Tween, Tweener, path tweener, Sequence), the
// enums the game names and the ease curves. Tweens are advanced by DOTween's frame hook (DOTween.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public abstract class Tween
    {
        internal float mDuration;
        internal int mLoops = 1;
        internal LoopType mLoopType;
        internal Ease mEase = Ease.OutQuad;
        internal TweenCallback mOnUpdate, mOnComplete;
        internal UnityEngine.Object mTarget;
        internal Sequence mOwner;
        internal float mPosition;
        internal bool mStarted, mCompleted, mKilled;

        internal float FullDuration { get { return mDuration <= 0f ? 0f : mLoops < 0 ? float.PositiveInfinity : mDuration * mLoops; } }

        /// <summary>Time into the whole tween, loops included; setting it moves the target there.</summary>
        public float fullPosition
        {
            get { return mPosition; }
            set { if (!mKilled) Goto(value); }
        }

        internal abstract void Startup();
        internal abstract void Apply(float time);

        /// <summary>Moves to a time: applies the value, then OnUpdate, then OnComplete when the end is reached.</summary>
        internal void Goto(float position)
        {
            // A tween whose target was destroyed is killed, as DOTween's safe mode does.
            if (!ReferenceEquals(mTarget, null) && mTarget == null) { mKilled = true; return; }
            if (!mStarted) { mStarted = true; Startup(); }
            float full = FullDuration;
            mPosition = Math.Max(0f, Math.Min(position, full));
            bool end = mPosition >= full;
            float time = mDuration;
            if (mDuration > 0f)
            {
                long loop = end ? mLoops - 1 : (long)(mPosition / mDuration);
                if (!end) time = mPosition - loop * mDuration;
                if (mLoopType == LoopType.Yoyo && loop % 2 == 1) time = mDuration - time;
            }
            Apply(time);
            if (mOnUpdate != null) mOnUpdate();
            if (end && !mCompleted)
            {
                mCompleted = true;
                if (mOnComplete != null) mOnComplete();
                if (mOwner == null) mKilled = true;
            }
        }

        internal float Fraction(float time) { return mDuration > 0f ? EaseCurve.Evaluate(mEase, time / mDuration) : 1f; }
    }

    public class Tweener : Tween
    {
        // Reads the start value when the tween starts and returns the setter for an eased fraction.
        internal Func<Action<float>> mStartup;
        private Action<float> mSet;

        internal override void Startup() { mSet = mStartup(); }
        internal override void Apply(float time) { mSet(Fraction(time)); }
    }

    /// <summary>What DOPath returns: a tweener with the path's close option.</summary>
    public sealed class PathTweener : Tweener
    {
        internal bool mClosed;

        public PathTweener SetOptions(bool closePath) { mClosed = closePath; return this; }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> mItems = new List<Tween>();
        private readonly List<float> mStarts = new List<float>();

        internal Sequence() { mEase = Ease.Linear; }

        /// <summary>Adds the tween at the end; it starts (reads its start value) when the sequence gets there.</summary>
        public Sequence Append(Tween tween)
        {
            DOTween.Detach(tween);
            tween.mOwner = this;
            if (tween.mLoops < 0) tween.mLoops = 1;
            mItems.Add(tween);
            mStarts.Add(mDuration);
            mDuration += tween.FullDuration;
            return this;
        }

        internal override void Startup() { }

        internal override void Apply(float time)
        {
            float at = Fraction(time) * mDuration;
            for (int i = 0; i < mItems.Count; i++)
            {
                Tween item = mItems[i];
                if (!item.mKilled && !item.mCompleted && at >= mStarts[i]) item.Goto(at - mStarts[i]);
            }
        }
    }

    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                default: return 1f - (1f - t) * (1f - t); // OutQuad, DOTween's default ease
            }
        }
    }

    /// <summary>A path through points (the start point first), walked at constant speed.</summary>
    internal sealed class PathCurve
    {
        private readonly Vector3[] mPoints;
        private readonly bool mClosed, mLinear;
        private readonly List<float> mParams = new List<float>();
        private readonly List<float> mLengths = new List<float>();

        internal PathCurve(Vector3 start, Vector3[] waypoints, bool closed, bool linear, int resolution)
        {
            List<Vector3> points = new List<Vector3> { start };
            foreach (Vector3 p in waypoints)
                if ((p - points[points.Count - 1]).sqrMagnitude > 1e-10f) points.Add(p);
            if (closed && points.Count > 1) points.Add(start);
            mPoints = points.ToArray();
            mClosed = closed;
            mLinear = linear;
            // Arc-length table, so equal time covers equal distance along the curve.
            int steps = Math.Max(resolution, 1) * 4;
            Vector3 last = start;
            float length = 0f;
            for (int seg = 0; seg < mPoints.Length - 1; seg++)
                for (int i = (seg == 0 ? 0 : 1); i <= steps; i++)
                {
                    float u = seg + (float)i / steps;
                    Vector3 p = Point(u);
                    length += (p - last).magnitude;
                    last = p;
                    mParams.Add(u);
                    mLengths.Add(length);
                }
        }

        internal Vector3 Evaluate(float fraction)
        {
            if (mLengths.Count == 0) return mPoints[0];
            float target = fraction * mLengths[mLengths.Count - 1];
            int i = 1;
            while (i < mLengths.Count - 1 && mLengths[i] < target) i++;
            float span = mLengths[i] - mLengths[i - 1];
            float k = span > 0f ? (target - mLengths[i - 1]) / span : 0f;
            return Point(mParams[i - 1] + (mParams[i] - mParams[i - 1]) * k);
        }

        private Vector3 Point(float u)
        {
            int seg = Math.Min((int)u, mPoints.Length - 2);
            float t = u - seg;
            Vector3 p1 = mPoints[seg], p2 = mPoints[seg + 1];
            if (mLinear) return p1 + (p2 - p1) * t;
            // Uniform Catmull-Rom; the ends reuse their own point, a closed path wraps around.
            Vector3 p0 = seg > 0 ? mPoints[seg - 1] : mClosed ? mPoints[mPoints.Length - 2] : p1;
            Vector3 p3 = seg + 2 < mPoints.Length ? mPoints[seg + 2] : mClosed ? mPoints[1] : p2;
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }
}

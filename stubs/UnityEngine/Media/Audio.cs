// Stand-in for the Unity engine's AudioClip and AudioSource (UnityEngine): no sound device; every play
// prints "sound: <clip name>" through PlayerRuntime.Print, and a source counts as playing for the clip's
// length (at its pitch) in unscaled time, or for as long as it loops.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float mLength;

        AudioClip(string name, float length)
        {
            this.name = name;
            mLength = length;
        }

        /// <summary>Seconds.</summary>
        public float length { get { return mLength; } }

        /// <summary>A silent placeholder clip, for the player's art.</summary>
        public static AudioClip Create(string name, float length) { return new AudioClip(name, length); }
        public static AudioClip CreatePlaceholder(string name, float length) { return new AudioClip(name, length); }
    }

    public class AudioSource : Behaviour
    {
        AudioClip mClip;
        float mVolume = 1f;
        float mPitch = 1f;
        bool mLoop;
        bool mMute;
        bool mLooping;      // Play() on a looping source, until Stop
        float mEndTime;     // unscaled time when the last play ends

        public AudioClip clip { get { return mClip; } set { mClip = value; } }
        public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp01(value); } }
        public float pitch { get { return mPitch; } set { mPitch = value; } }
        public bool loop { get { return mLoop; } set { mLoop = value; } }
        public bool mute { get { return mMute; } set { mMute = value; } }

        public bool isPlaying
        {
            get { return (mLooping && mLoop) || Time.unscaledTime < mEndTime; }
        }

        public void Play()
        {
            if (!Start(mClip)) return;
            mLooping = mLoop;
            mEndTime = Time.unscaledTime + Duration(mClip);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!Start(clip)) return;
            mEndTime = Math.Max(mEndTime, Time.unscaledTime + Duration(clip));
        }

        public void Stop()
        {
            mLooping = false;
            mEndTime = 0f;
        }

        bool Start(AudioClip clip)
        {
            if (clip == null || !isActiveAndEnabled) return false;
            if (!mMute) PlayerRuntime.Print("sound: " + clip.name);
            return true;
        }

        float Duration(AudioClip clip) { return clip.length / Math.Max(0.01f, Math.Abs(mPitch)); }

        protected internal override void OnCopiedFrom(Component source, Func<Object, Object> remap)
        {
            base.OnCopiedFrom(source, remap);
            AudioSource a = (AudioSource)source;
            mClip = a.mClip;
            mVolume = a.mVolume;
            mPitch = a.mPitch;
            mLoop = a.mLoop;
            mMute = a.mMute;
            mLooping = false;
            mEndTime = 0f;
        }
    }
}

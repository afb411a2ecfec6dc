/*
 * Sound helpers around AudioSource: a single-clip player, a random-clip player, a global limiter
 * counting busy sources and a timer-driven idle sound maker. Each play path returns early when the
 * persisted sound-effects setting is off. Random playback goes through RandomSoundSelector, which
 * asks SoundCountLimiter before playing and registers its source there. The limiter drops finished
 * sources only inside its Update, so without regular Update calls its count only grows.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioUtils
{
	public static void PlaySound( AudioSource source, AudioClip clip, float volume = 1.0f, bool pitchChange = true, bool interrupt = true )
	{		
		if( !Persistence.Instance.GetSoundFx() ) return;

		if( source != null )
		{
			if( clip != null )
			{
				// Pitch is set to 1 when pitchChange is off, because the source keeps whatever
				// pitch an earlier call left.
				source.pitch = pitchChange ? Random.Range(0.7f, 1.3f) : 1.0f;

				// PlayOneShot layers over anything already playing; the non-interrupting branch
				// starts the clip only on an idle source and otherwise skips it.
				if( interrupt )
				{
					source.PlayOneShot( clip, volume );
				}
				else if( !interrupt && !source.isPlaying )
				{
					source.volume = volume;
					source.clip = clip;
					source.Play();
				}
			}
		}
	}
	
	/**
	 * play one randomly chosen clip from the given set
	 */
	public static void PlaySound( AudioSource source, AudioClip[] clips, float volume, float pitch )
	{
		if( !Persistence.Instance.GetSoundFx() ) return;

		if( source != null && clips != null && clips.IsEmpty() == false )
		{

			RandomSoundSelector selector = new RandomSoundSelector();
			selector.Play( source, clips, volume, pitch );
		}
	}

	
	
	/**
	 * container/keeper of the active sound sources
	 */
	public class SoundCountLimiter
	{
		List<AudioSource> mSources = new List<AudioSource>();
		int mLimit = 10;
		
		private SoundCountLimiter() { }
		
		private static SoundCountLimiter sInstance = null;
		
		public void SetLimit( int limit )
		{
			mLimit = limit;
		}
		
		public void Clear()
		{
			mSources.Clear();
		}
		
		public bool IsAtLimit()
		{
			// With the default limit of 10, a request at 10 registered sources is still accepted,
			// making 11, and later ones are refused until Update prunes.
			return mSources.Count() > mLimit;
		}
		
		public void Add( AudioSource source )
		{
			// No duplicate check, so one source played twice counts twice while it keeps playing.
			mSources.Add( source );
		}
		
		public void Update()
		{
			int count = mSources.Count();
			// Walks backwards so RemoveAt never shifts entries not yet visited; destroyed sources
			// compare equal to null in Unity and are dropped too.
			for( int i = count-1; i >= 0; --i )
			{
				if( mSources[i] == null || mSources[i].isPlaying == false )
				{
					mSources.RemoveAt( i );
				}
			}
		}
		
		public static SoundCountLimiter Instance
		{
			get
			{ 
				if( sInstance == null )
				{
					sInstance = new SoundCountLimiter();
				}
				return sInstance; 
			}
		}
	}



	public class RandomSoundSelector
	{
		AudioSource mSource = null;
		AudioClip[] mClips = null;
		
		public RandomSoundSelector() { }
		
		/// <summary>
		/// Replays with the source and clips stored by Init or by the last Play call.
		/// </summary>
		public void Play( float volumeScale, float pitch )
		{	
			Play( mSource, mClips, volumeScale, pitch ); 
		}
		
		public void Play( AudioSource source, AudioClip[] clips, float volumeScale, float pitch )
		{
			if( !Persistence.Instance.GetSoundFx() ) return;
			
			mClips = clips;
			mSource = source;
			
			if( mSource == null || mClips == null || mClips.IsEmpty() )
			{
				return;
			}
			
			if( AudioUtils.SoundCountLimiter.Instance.IsAtLimit() ) 
			{
				// already too many sounds are audible, silently fail
				return;
			}
			
			AudioUtils.SoundCountLimiter.Instance.Add( mSource );
			// Select cannot return null here, since the guards above match its own.
			AudioClip clip = Select();
			
			mSource.pitch = pitch;
			mSource.clip = clip;
			mSource.volume = volumeScale;
			mSource.Play();
		}
		
		public void Init( AudioSource source, AudioClip[] clips)
		{
			mSource = source;	
			mClips = clips;
		}
		
		AudioClip Select()
		{
			if( mSource == null || mClips == null || mClips.IsEmpty())
			{
				return null;
			}
			
			int count = mClips.Count();
			
			// The integer Random.Range excludes its upper bound, so with 3 clips the index is 0, 1
			// or 2.
			int clipIndex = Random.Range( 0, count );
			
			return mClips[clipIndex];
		}
		
		AudioSource Source { get { return mSource; } }
	}
	
	
	public class IdleSoundMaker
	{
		RandomSoundSelector mSoundSelector = new RandomSoundSelector();
		StateTimer mTimer = new StateTimer(true);
		
		float mMin = 5.0f;
		float mMax = 15.0f;
		
		public IdleSoundMaker() { }
		
		public void Init( AudioSource source, AudioClip[] clips )
		{
			mSoundSelector.Init( source, clips );
			
			// With the default range, the first idle sound waits a random 5 to 15 seconds;
			// SetTimerRanges only affects delays drawn after it is called.
			mTimer.SetTriggerTime( Random.Range( mMin, mMax ) );
		}
		
		public void Update( float dtSec )
		{
			if( mTimer.Update(dtSec) )
			{
				// Idle sounds are quiet, at volume 0.1 to 0.4 and pitch within 15 percent of
				// normal, and a fresh random delay follows each one.
				mSoundSelector.Play( Random.Range( 0.1f, 0.4f ), Random.Range(0.85f, 1.15f) );
				
				mTimer.ResetTimer( true );
				
				mTimer.SetTriggerTime( Random.Range( mMin, mMax ) );
			}
		}
		
		public void SetTimerRanges( float min, float max )
		{
			mMin = min;
			mMax = max;
		}
		
		public void Pause() { mTimer.Pause(); }
		public void Resume() { mTimer.Resume(); }
	}
}

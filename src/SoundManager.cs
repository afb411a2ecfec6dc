/*
 * Sets the shared sound-count limiter's limit on Start, updates it every frame and clears it on
 * destroy.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{	
	public int Limit = 20;
	
	void Start ()
	{
		AudioUtils.SoundCountLimiter.Instance.SetLimit(Limit);
	}

	void OnDestroy ()
	{
	        AudioUtils.SoundCountLimiter.Instance.Clear();
	}

	void Update()
	{
	    AudioUtils.SoundCountLimiter.Instance.Update();
	}

}

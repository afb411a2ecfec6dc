/*
 * Drives a label's alpha tween from scoring messages and a timer. Start plays the tween in reverse
 * over 0.1 s. When the five-second StateTimer triggers, Update plays it forward over 1 s, and a
 * NewHighScoreMessage also plays it forward, over 0.5 s. A KillCountMessage that leaves the score
 * 2 to 10 points below the high score replays it in reverse over 0.25 s, but only when the label's
 * alpha is 0.1 or less.
 */
using System;
using UnityEngine;

public class HiScoreLabel : MonoBehaviour, IHandle<NewHighScoreMessage>, IHandle<KillCountMessage>
{

    private UILabel mLabel;
    private TweenAlpha mTweenAlpha;
    private TweenScale mTweenScale;
    private StateTimer mFadeTimer = new StateTimer(true);

    void Awake()
    {
        mTweenAlpha = gameObject.GetComponent<TweenAlpha>();
        mTweenScale = gameObject.GetComponent<TweenScale>();
        mLabel = gameObject.GetComponent<UILabel>();
    }

    void Start()
    {
        Game.Messenger.Subscribe(this);
        Reset();
        mTweenScale.enabled = false;
    }

    public void Reset()
    {
        mFadeTimer.SetTriggerTime(5.0f);
        mTweenAlpha.duration = 0.1f;
        mTweenAlpha.PlayReverse();
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    void Update()
    {
        if (mFadeTimer.Update(TimeManager.Instance.dtSec))
        {
            mTweenAlpha.duration = 1.0f;
            mTweenAlpha.PlayForward();
            // Reset with false after firing, so the fade runs once.
            mFadeTimer.ResetTimer(false);
        }
    }

    public void Handle(NewHighScoreMessage msg)
    {
        mTweenAlpha.duration = 0.5f;
        mTweenAlpha.PlayForward();
    }

    public void Handle(KillCountMessage msg)
    {
        int score = PointsManager.Instance.GetPoints();
        int highScore = PointsManager.Instance.GetHighScore();
        int dist = highScore - score;
        // Example: high score 50 and score 45 gives 5, which qualifies; a gap of 1 or 11 does not.
        if (dist <= 10 && dist > 1)
        {
            if (mLabel.alpha <= 0.1f)
            {
                mTweenAlpha.duration = 0.25f;
                mTweenAlpha.PlayReverse();
            }
        }
    }
}

/*
 * Drives the end-of-run results screen. Start finds child widgets by path, fills in the score,
 * starts the coin counter, and hides the banners that don't apply; after that, Update advances the
 * coin counter and the screenshot viewer every frame. Each button handler publishes a menu sound
 * message before it acts. The rewarded video runs from OnWatchVideo to OnAdComplete. An
 * IncentiveCompleteMessage from the messenger shows a floating reward label and moves the coin
 * counter to the new total. The subscription and key hook made in Start are undone in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;

public class GameOverMenu : MenuBase, IHandle<IncentiveCompleteMessage>
{
    private UILabel mScoreLabel;

    private UILabel mCoinsLabel;
    private UILabel mCoinRewardsLabel;

    private Transform mGatherCoinsBanner;
    private UIButton mWatchVideoButton;

    private Transform mFoundTreasureBanner;
    private UIButton mClaimTreasureButton;

    private AudioSource mCoinAudio;
    /// <summary>
    /// Its callback, set in Start, writes each value to mCoinsLabel and plays a coin sound. It only
    /// moves when Update passes it time.
    /// </summary>
    private GameUtils.ValueCountAnimator mCoinCounter = new GameUtils.ValueCountAnimator();

    private ScreenshotViewer mScreenshotViewer = new ScreenshotViewer();

    private void Start()
    {
        // Registers Handle(IncentiveCompleteMessage). OnDestroy unsubscribes, so a destroyed menu
        // stops receiving messages.
        Game.Messenger.Subscribe(this);
        Transform highScoreBanner = transform.FindChild("ResultsBanner/HighScoreBanner");
        Transform highScoreLabel = transform.FindChild("ResultsBanner/HighScore");
        mScoreLabel = highScoreLabel.GetComponent<UILabel>();
        Transform coinLabel = transform.FindChild("ResultsBanner/Coins");
        mCoinsLabel = coinLabel.GetComponent<UILabel>();

        Transform coinRewardsLabel = transform.FindChild("ResultsBanner/CoinsReward");
        mCoinRewardsLabel = coinRewardsLabel.GetComponent<UILabel>();
        // Stays hidden until Handle shows it for a reward; CompleteRewardsAnim hides it again.
        NGUITools.SetActive(mCoinRewardsLabel.gameObject, false);

        int scoreValue = PointsManager.Instance.GetPoints();
        mScoreLabel.text = scoreValue.ToString();

        mCoinCounter.SetCallback(CoinCountCallback);
        // The coin total is set with true here, and with false when Handle receives a reward.
        mCoinCounter.SetValue(PointsManager.Instance.GetCoins(), true);

        mCoinAudio = gameObject.AddComponent<AudioSource>();


        Transform screenshotFrame = transform.FindChild("ScreenshotFrame");
        mScreenshotViewer.Init(screenshotFrame);

        bool newHighscore = PointsManager.Instance.HasNewHighScore();
        // The banner shows only when PointsManager reports a new high score.
        NGUITools.SetActive(highScoreBanner.gameObject, newHighscore);

        InitRewardsUI();
        // Order matters: InitRewardsUI must set mGatherCoinsBanner before UpdateRewardsUI can hide
        // it.
        UpdateRewardsUI();

        // Removed in OnDestroy; otherwise the static event would keep calling into the destroyed
        // menu.
        UICamera.onKey += HandleKey;
    }

    private void OnDestroy()
    {
        UICamera.onKey -= HandleKey;
        Game.Messenger.Unsubscribe(this);
    }

    private void HandleKey(GameObject obj, KeyCode key)
    {
        // Escape acts like the characters button and loads the Menu level in character mode.
        if (key == KeyCode.Escape)
        {
            OnCharactersButton();
        }
    }

    private void InitRewardsUI()
    {
        mGatherCoinsBanner = transform.FindChild("GatherCoinsBanner");
        Transform watchVideoB = transform.FindChild("GatherCoinsBanner/WatchVideo");
        mWatchVideoButton = watchVideoB.GetComponent<UIButton>();

        mFoundTreasureBanner = transform.FindChild("FoundTreasureBanner");
        Transform claimTreasureButton = transform.FindChild("FoundTreasureBanner/ClaimTreasure");
        mClaimTreasureButton = claimTreasureButton.GetComponent<UIButton>();
    }

    private void UpdateRewardsUI()
    {
        // This only hides the video banner when no ad is ready. Nothing here shows it again, and
        // it runs only from Start.
        bool adsOk = UnityAdManager.Instance.IsReady();
        if (!adsOk)
        {
            NGUITools.SetActive(mGatherCoinsBanner.gameObject, false);
        }
    }

    /// <summary>
    /// Called by mCoinCounter. Direction picks the sound: Up plays CoinUp, Down plays CoinDown, and
    /// any other direction updates the label with no message.
    /// </summary>
    private void CoinCountCallback(int value, GameUtils.ValueCountAnimator.Direction direction)
    {
        if (mCoinsLabel != null)
        {
            mCoinsLabel.text = value.ToString();
        }

        MenuSoundMessage msg = null;
        if (direction == GameUtils.ValueCountAnimator.Direction.Up)
        {
            msg = new MenuSoundMessage(MenuSoundMessage.Trigger.CoinUp);
        }
        else if (direction == GameUtils.ValueCountAnimator.Direction.Down)
        {
            msg = new MenuSoundMessage(MenuSoundMessage.Trigger.CoinDown);
        }

        if (msg != null)
        {
            Game.Messenger.Publish(msg);
        }
    }

    private void Update()
    {
        // The coin counter runs on TimeManager's dtSec rather than Unity's frame time; the
        // screenshot viewer reads Time.deltaTime itself.
        mCoinCounter.Update(TimeManager.Instance.dtSec);
        mScreenshotViewer.Update();
    }

    public void OnCharactersButton()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Secondary));
        Persistence.Instance.SetCharacterMode();
        Persistence.Instance.LoadLevel(Persistence.Level.Menu);
    }

    public void OnPlayButton()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Start));
        // Play again goes through Game.Instance.Reset, while the characters button loads the Menu
        // level.
        Game.Instance.Reset();
    }

    public void OnShareButton()
    {
        // Ignores a second tap while the viewer from an earlier share is still open.
        if (mScreenshotViewer.IsOpen())
        {
            return;
        }

        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Primary));
        mScreenshotViewer.Open();
        string title = Constants.kTitleName;
        string message = Constants.GetShareText(PointsManager.Instance.GetPoints());

        // Shares the title, the score text built from the current points, and the Mobile
        // screenshot.
        Persistence.Instance.Mobile.Share(title, message, Persistence.Instance.Mobile.Screenshot);
    }

    public void OnLeaderboardsButton()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Primary));

        //handle connect then show
        if (!Persistence.Instance.Mobile.IsConnected())
        {
            // When not connected, asks for sign-in and carries Leaderboard as the action to run
            // afterwards.
            Game.Messenger.Publish(new ShowGoogleSignInMessage(Mobile.PostSignInAction.Leaderboard));
        }
        else
        {
            Persistence.Instance.Mobile.ShowLeaderboard();
        }
    }

    public void OnAchievementsButton()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Primary));

        //handle connect then show
        if (!Persistence.Instance.Mobile.IsConnected())
        {
            // Same flow as leaderboards, with Achievements as the follow-up action.
            Game.Messenger.Publish(new ShowGoogleSignInMessage(Mobile.PostSignInAction.Achievements));
        }
        else
        {
            Persistence.Instance.Mobile.ShowAchievements();
        }
    }

    public void OnWatchVideo()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Primary));

        //button should not be visible if not loaded
        Dbg.Assert(UnityAdManager.Instance.IsReady());
        // OnAdComplete receives the ad's ShowResult when playback ends.
        UnityAdManager.Instance.Play(OnAdComplete);
    }

    public void OnAdComplete(ShowResult result)
    {
        //either way disable it
        NGUITools.SetActive(mGatherCoinsBanner.gameObject, false);
        // The banner is hidden whether the ad finished or not, so the video can be offered only
        // once per results screen.
        UnityAdManager.Instance.ResetTimer();

        // Only a Finished result grants the reward.
        if (result == ShowResult.Finished)
        {

            //reward player here  
            Game.Instance.OnIncentiveTaskComplete();
        }
        else
        {
            Dbg.Log("Some UI to indicate failure or incompletion");
        }
    }

    public void Handle(IncentiveCompleteMessage msg)
    {
        //if any, show the number of coins earned as a temporary fx.
        NGUITools.SetActive(mCoinRewardsLabel.gameObject, true);
        mCoinRewardsLabel.text = "+" + msg.mCoinCount;
        // Example: a label at y = 1.0 moves to 0.75 over 2.9 s (3.0 minus FADE_TIME) while scaling
        // to 1.5 over 3 s. When the scale tween completes, CompleteRewardsAnim hides the label.
        float y = mCoinRewardsLabel.transform.position.y;
        y -= 0.25f;
        float seconds = 3.0f;
        const float FADE_TIME = 0.1f;
        mCoinRewardsLabel.transform.DOMoveY(y, seconds - FADE_TIME);
        mCoinRewardsLabel.transform.DOScale(1.5f, seconds).OnComplete(CompleteRewardsAnim);

        // update the earned coins
        mCoinCounter.SetValue(PointsManager.Instance.GetCoins(), false);
    }

    private void CompleteRewardsAnim()
    {
        NGUITools.SetActive(mCoinRewardsLabel.gameObject, false);
    }

    /// <summary>
    /// Only logs for now; it changes no state.
    /// </summary>
    public void OnClaimTreasure()
    {
        Dbg.Log("Treasure claimed!");
    }
}

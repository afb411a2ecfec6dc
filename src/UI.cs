/*
 * Owns the in-game NGUI menus. It creates each menu from its prefab under Root when first needed
 * and switches between them in response to messages. Pausing hides the in-game and tutorial panels
 * and shows the pause menu. Unpausing reverses this, but the tutorial only returns while it is
 * incomplete. Hero death swaps pause and tutorial for a new game-over menu. A screenshot request
 * sets the UI camera's depth to -99 and puts the in-game menu in its screenshot state. At the end
 * of the frame, both cameras render into the shared texture, the pixels are stored in persistence,
 * and the menu is blanked.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UI : MonoBehaviour, IHandle<HeroDeathMessage>, IHandle<TutorialMessage>, IHandle<AllowInputMessage>, IHandle<ScreenshotMessage>, IHandle<PauseMenuMessage>
{
	public bool EnabledInGame = false;		/// UI menus for use ingame only

	public UIRoot Root;
	public InGame PrefabInGame;
	public PauseMenu PrefabPauseMenu;
	public GameOverMenu PrefabGameOverMenu;
	public TutorialBehaviour PrefabTutorialPanel;

	private InGame mInGameMenu = null;
	private PauseMenu mPauseMenu = null;
	private GameOverMenu mGameOverMenu = null;
	private TutorialBehaviour mTutorial = null;
	
	// Use this for initialization
	void Awake () {
		Game.Messenger.Subscribe(this);
	}

	void OnDestroy()
	{
		Game.Messenger.Unsubscribe(this);
	}
	
	/// <summary>
	/// Destroys the pause, game-over and tutorial objects, but keeps the in-game menu. The in-game
	/// menu is created if missing, activated and reset.
	/// </summary>
	public void Reset()
	{
		if (mPauseMenu)
		{
			NGUITools.Destroy(mPauseMenu.gameObject);
		}
		
		if (mGameOverMenu != null)
		{
			NGUITools.Destroy(mGameOverMenu.gameObject);
		}

		if (mTutorial != null)
		{
			NGUITools.Destroy(mTutorial.gameObject);
		}
		
		if (mInGameMenu == null)
		{
			var go = NGUITools.AddChild(Root.gameObject, PrefabInGame.gameObject);
			mInGameMenu = go.GetComponent<InGame>();
		}
		
		if (!NGUITools.GetActive(mInGameMenu))
		{
			NGUITools.SetActive(mInGameMenu.gameObject, true);
		}
		
		var inGame = mInGameMenu.GetComponent<InGame>();
		inGame.Reset();
	}
	
	public void Handle(PauseMenuMessage msg)
	{
		if (msg.mPaused)
		{
			if (mInGameMenu != null && NGUITools.GetActive(mInGameMenu))
			{
				NGUITools.SetActive(mInGameMenu.gameObject, false);
			}
			
			if (mPauseMenu == null)
			{
				var go = NGUITools.AddChild(Root.gameObject, PrefabPauseMenu.gameObject);
				mPauseMenu = go.GetComponent<PauseMenu>();
			}
			
			if (!NGUITools.GetActive(mPauseMenu))
			{
				NGUITools.SetActive(mPauseMenu.gameObject, true);
			}

			if (mTutorial != null && NGUITools.GetActive(mTutorial))
			{
				NGUITools.SetActive(mTutorial.gameObject, false);
			}
		}
		else
		{
			if (mPauseMenu != null && NGUITools.GetActive(mPauseMenu))
			{
				NGUITools.SetActive(mPauseMenu.gameObject, false);
			}
			
			if (mInGameMenu == null)
			{
				var go = NGUITools.AddChild(Root.gameObject, PrefabInGame.gameObject);
				mInGameMenu = go.GetComponent<InGame>();
			}
			
			if (!NGUITools.GetActive(mInGameMenu))
			{
				NGUITools.SetActive(mInGameMenu.gameObject, true);
			}

			// The tutorial reappears only when it exists, is hidden, and the tutorial is not
			// complete.
			if (mTutorial != null && !NGUITools.GetActive(mTutorial) && !Tutorial.Instance.IsComplete())
			{
				NGUITools.SetActive(mTutorial.gameObject, true);
			}
			
		}
	}

	IEnumerator RenderScreenshot()
	{
		// Waiting until the end of the frame lets the screenshot state set by TakeScreenshot apply
		// before the cameras render by hand.
		yield return new WaitForEndOfFrame();
		
		if (mInGameMenu == null)
		{
			yield break;
		}
		
		// Take a snapshot of the current game state from the main 3D camera
		Camera mainCam = Camera.main;
		mainCam.targetTexture = Game.Instance.Script.ScreenshotTexture;
		// Rendering is skipped when there is no screenshot texture. The target is set back to null
		// afterwards so the camera draws to the screen again.
		if (mainCam.targetTexture != null)
		{
			mainCam.Render();
		}
		mainCam.targetTexture = null;
		
		// Take a snapshot of the NGUI UI
		GameObject nguiCam = GameObject.Find("UI Root/Camera");
		Camera uiCam = nguiCam.GetComponent<Camera>();
		uiCam.targetTexture = Game.Instance.Script.ScreenshotTexture;
		if (uiCam.targetTexture != null)
		{
			uiCam.Render();
		}
		uiCam.targetTexture = null;
		// Sets the depth back to 0 after TakeScreenshot lowered it to -99.
		uiCam.depth = 0f;
		
		RenderTexture screenshot = Game.Instance.Script.ScreenshotTexture;
		// ReadPixels copies from RenderTexture.active, so the screenshot texture is made active
		// first. The whole width by height area is then copied into the new Texture2D.
		RenderTexture.active = screenshot;
		int width = screenshot.width;
		int height = screenshot.height;
		Texture2D tex = new Texture2D(width, height);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		Persistence.Instance.Mobile.Screenshot = tex;
		
		mInGameMenu.SetState(InGame.State.Blank);
	}
	
	void TakeScreenshot()
	{
		GameObject nguiCam = GameObject.Find("UI Root/Camera");
		Camera uiCam = nguiCam.GetComponent<Camera>();
		uiCam.depth = -99f;
		
		// Update the KillCount in the ingame UI prefab
		if (mInGameMenu != null)
		{
			Transform killCountTransform = mInGameMenu.transform.FindChild("Screenshot/Panel/SquareContainer/KillCount");
			UILabel label = killCountTransform.GetComponent<UILabel>();
			label.text = PointsManager.Instance.GetPoints().ToString();
			// The kill count label is filled before the state switch, so the screenshot shows the
			// current points.
			mInGameMenu.SetState(InGame.State.Screenshot);
		}
		
		StartCoroutine("RenderScreenshot");
	}

	public void Handle(HeroDeathMessage msg)
	{
		if (msg.mExpired)
		{
			if (mPauseMenu != null)
			{
				NGUITools.Destroy(mPauseMenu.gameObject);
				mPauseMenu = null;
			}
			
			if (mTutorial != null)
			{
				NGUITools.Destroy(mTutorial.gameObject);
				mTutorial = null;
			}
			
			// Any existing game-over menu is destroyed first, so only one exists. Nothing happens
			// unless mExpired is set.
			if (mGameOverMenu != null)
			{
				NGUITools.Destroy(mGameOverMenu.gameObject);
			}
			
			var go = NGUITools.AddChild(Root.gameObject, PrefabGameOverMenu.gameObject);
			if (go != null) {
				mGameOverMenu = go.GetComponent<GameOverMenu>();
			}
		}
	}

	public void Handle(AllowInputMessage msg)
	{
		// Display tutorial panel
		if(mTutorial == null)
		{
			// The tutorial panel is created only once, but InitStage runs on every
			// AllowInputMessage.
			var go = NGUITools.AddChild(Root.gameObject, PrefabTutorialPanel.gameObject);
			mTutorial = go.GetComponent<TutorialBehaviour>();
		}
		Tutorial.Instance.InitStage();
	}

	public void Handle(TutorialMessage msg)
	{
		if (mTutorial == null)
		{
			return;
		}

		// Shows the tutorial while it is incomplete and hides it once complete. Without a panel,
		// the message is ignored.
		NGUITools.SetActive(mTutorial.gameObject, !Tutorial.Instance.IsComplete());
	}

	public void Handle(ScreenshotMessage msg)
	{
		TakeScreenshot();
	}

	public bool IsPauseMenuActive()
	{
		return (mPauseMenu != null && NGUITools.GetActive(mPauseMenu));
	}

	public InGame GetInGameMenu()
	{
		return mInGameMenu;
	}
}

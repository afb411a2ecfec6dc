/*
 * Menu flow driven by two ids, one requested and one current. SetState only records the request.
 * The next Update then shuts down the current menu state and creates, initializes and installs the
 * new one. Each MenuStateBase subclass creates its menu prefab as an NGUI child of Root in Init
 * and destroys it in Shutdown, and it hands itself to the prefab's MenuBase script if there is
 * one. Start picks the first menu from the persisted character-menu mode.
 */
using UnityEngine;

public class MenuBehaviour : MonoBehaviour
{
  public enum MenuState 
  {
    /// <summary>
    /// Requesting None runs the current state's Shutdown but installs nothing, so mCurState and
    /// mCurStateId stay as they were and the ids still differ on the next Update.
    /// </summary>
    None = 0,
    Splash = 1,
    Main,
    Character,
  }

  public GameObject Root;
  public SplashMenu SplashMenu;
  public MainMenu MainMenu;
  public CharacterMenu CharacterMenu;
  /// <summary>
  /// The requested state; Update compares it with mCurStateId to detect a change.
  /// </summary>
  private MenuState mStateId = MenuState.None;
  private MenuState mCurStateId = MenuState.None;
  private MenuStateBase mCurState = null;
  
  void Start()
  {
    // HACK: jump right into character selection if needed.
    bool show = Persistence.Instance.IsCharacterMenuMode();
    // Both ids start at None, so the first Update after Start builds this menu.
    mStateId = show ? MenuState.Character : MenuState.Splash;
  }

  public void SetState(MenuState state)
  {
    // The change takes effect on the next Update, so a state can call this from its own methods
    // while it is still current.
    mStateId = state;
  }

  void Update()
  {
    if (mStateId != mCurStateId)    // State change...
    {
      // Shutdown current state.
      if (mCurState != null)
      {
        mCurState.Shutdown();
      }
      
      // Instantiate new state.
      MenuStateBase newState = null;
      // Example: GoToMainMenu sets Main. On the next frame the splash UI is destroyed and
      // MenuStateMain creates the main menu, and no state's Update runs in that frame.
      switch(mStateId)
      {
      case MenuState.Splash:
        newState = new MenuStateSplash(this);
        break;
      case MenuState.Main:
        newState = new MenuStateMain(this);
        break;
      case MenuState.Character:
        newState = new MenuStateCharacter(this);
        break;
      }
      
      // Initialize new state.
      if (newState != null)
      {
        newState.Init();
        
        // Update state.
        mCurState = newState;
        mCurStateId = mStateId;
      }
    }
    else if (mCurState != null)
    {
      mCurState.Update();
    }
  }
}

public abstract class MenuStateBase
{
  /// <summary>
  /// The id is a MenuState value cast to int; MenuBehaviour never reads it, and only Id exposes it.
  /// </summary>
  public MenuStateBase(int id, MenuBehaviour script)
  {
    mId = id;
    mScript = script;
  }
  
  public abstract void Init();
  public abstract void Shutdown();
  public abstract void Update();
  
  public int Id { get { return mId; } }
  
  /// <summary>
  /// Needs Root and the prefab to be assigned; a prefab with no MenuBase component simply gets no
  /// link back to this state.
  /// </summary>
  protected void Create(GameObject prefab)
  {
    mUIObject = NGUITools.AddChild(mScript.Root, prefab);
    MenuBase script = mUIObject.GetComponent<MenuBase>();
    if (script != null)
    {
      script.SetState(this);
    }
  }
  
  /// <summary>
  /// Clears mUIObject afterwards, so a second call does nothing.
  /// </summary>
  protected void Destroy()
  {
    if (mUIObject != null)
    {
      NGUITools.Destroy(mUIObject);
      mUIObject = null;
    }
  }
  
  public MenuBehaviour Script
  {
    get { return mScript; }
  }
  
  protected int mId;
  protected MenuBehaviour mScript;
  protected GameObject mUIObject;
}

/// <summary>
/// The splash, main and character states differ only in which prefab field they instantiate and
/// which menu their navigation method requests.
/// </summary>
public class MenuStateSplash : MenuStateBase
{
  public MenuStateSplash(MenuBehaviour script) 
    : base((int)MenuBehaviour.MenuState.Splash, script)
  {
  }
  
  public override void Init()
  {
    Create(mScript.SplashMenu.gameObject);
  }
  
  public override void Shutdown()
  {
    Destroy();
  }
  
  public override void Update()
  {
  }
  
  public void GoToMainMenu()
  {
    mScript.SetState(MenuBehaviour.MenuState.Main);
  }
}

public class MenuStateMain : MenuStateBase
{
  public MenuStateMain(MenuBehaviour script) 
    : base((int)MenuBehaviour.MenuState.Main, script)
  {
  }
  
  public override void Init()
  {
    Create(mScript.MainMenu.gameObject);
  }
  
  public override void Shutdown()
  {
    Destroy();
  }
  
  public override void Update()
  {
  }
  
  public void GoToCharacterMenu()
  {
    mScript.SetState(MenuBehaviour.MenuState.Character);
  }
}

public class MenuStateCharacter : MenuStateBase
{
  public MenuStateCharacter(MenuBehaviour script) 
    : base((int)MenuBehaviour.MenuState.Character, script)
  {
  }
  
  public override void Init()
  {
    Create(mScript.CharacterMenu.gameObject);
  }
  
  public override void Shutdown()
  {
    Destroy();
  }
  
  public override void Update()
  {
  }
  
  public void GoBackToMainMenu()
  {
    mScript.SetState(MenuBehaviour.MenuState.Main);
  }
}

using UnityEngine;

public class LongPress 
{
  public LongPress(float longPressTime)
  {
    mLongPressTime = longPressTime;
  }
  
  public GameObject mObject;
  public float mLongPressTime;
  public Vector3 mPosition = Vector3.zero;
}

public class LongPressManager
{
  public void Init(float longPressTime)
  {
    mLongPress = new LongPress(longPressTime);
  }
  
  /// <summary>
  /// The long press fires once per Set, unless Cancel ends the press first.
  /// </summary>
  public void Update()
  {
    // Check the timer to see if longpress has occurred.
    if (mLongPressTimer.Update(TimeManager.Instance.dtSec, 1.0f))
    {
      Game.Messenger.Publish(new PositionLongPressMessage(mLongPress.mPosition, mLongPress.mObject));
      mLongPressTimer.ResetTimer(false);
    }
  }
  
  public void Set(GameObject obj, Vector3 pos)
  {
    // Start the long press timer.
    mLongPressTimer.SetTriggerTime(mLongPress.mLongPressTime);
    mLongPress.mObject = obj;
    mLongPress.mPosition = pos;
  }
  
  public void Cancel()
  {
    mLongPressTimer.ResetTimer(false);
  }
  
  private LongPress mLongPress;
  private StateTimer mLongPressTimer = new StateTimer(false);  // manually start.
}

public class InputBehaviour : MonoBehaviour
{
  // HACK
  public GameObject PositionTestFlag;
  
  /// <summary>
  /// By default a press counts as long after 0.1 seconds.
  /// </summary>
  public float LongPressTimeSec = 0.1f;
  private LongPressManager mLongPressMgr = new LongPressManager();

  void Start()
  {
    mLongPressMgr.Init(LongPressTimeSec);
    
    // Tap.
    UICamera.onPress += HandlePress;
    UICamera.onKey += HandleKey;

    // Flick
    UICamera.onDragStart += HandleDragStart;
    UICamera.onDragEnd += HandleDragEnd;
    UICamera.onDrag += HandleDrag;
    
    mEnemiesLayer = LayerMask.NameToLayer("EnemyCapsuleColliders");
  }
  
  void OnDestroy()
  {
    // A new delegate from the same method removes the earlier subscription, because delegate
    // equality compares target and method.
    UICamera.onPress -= new UICamera.BoolDelegate(HandlePress);
    UICamera.onKey -= new UICamera.KeyCodeDelegate(HandleKey);

    UICamera.onDragStart -= new UICamera.VoidDelegate(HandleDragStart);
    UICamera.onDragEnd -= new UICamera.VoidDelegate(HandleDragEnd);
    UICamera.onDrag -= new UICamera.VectorDelegate(HandleDrag);
  }
  
  void Update()
  {
    mLongPressMgr.Update();
  }
  
  // Just used to determine where the user selected from the perspective of raycast hit,
  // so no need to ignore certain layers. However, enemies are in a special layer needed for
  // collision and they should be ignored.
  Vector3 CalculateRaycastHitPosition(bool ignoreEnemies = false)
  {
    // Get the ray to do intersection test against for triggering events.
    Ray ray = UICamera.currentRay;
    
    // Do intersection tests for a given layer mask.
    RaycastHit hit;
    Vector3 ret = Vector3.zero;
    
    // Mask out the ignore raycast layer.
    int layerMask = ~Physics.IgnoreRaycastLayer;
    
    // Mask all layers from that don't have the enemy bit.
    if (ignoreEnemies)
    {
      // %32 keeps the shift in range if the name is missing and -1 comes back.
      layerMask &= ~(1 << (mEnemiesLayer%32));
    }
    
    // Generate a ray and do a raycast and trigger on a collider event.
    if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
    {
      ret = hit.point;
      
      // HACK
      if (PositionTestFlag != null)
      {
        PositionTestFlag.transform.localPosition = ret;
      }
    }
    
    // A miss returns Vector3.zero, which cannot be told apart from a real hit at the origin.
    return ret;
  }
  
  bool IsUIObject(GameObject obj)
  {
    // Presses on NGUI widgets or the pause menu go to the UI and never become game input.
    return obj.GetComponent<UIWidget>() != null || obj.GetComponent<PauseMenu>() != null;
  }
  
  void HandlePress(GameObject obj, bool pressed)
  {
    if (IsUIObject(obj))
    {
      return;
    }
    
    // Enemies are skipped so the point lands on the ground behind them.
    Vector3 hitPoint = CalculateRaycastHitPosition(true);

    if (!pressed)
    {
      // A release before the long press time is an ordinary tap.
      mLongPressMgr.Cancel();
      Game.Messenger.Publish(new PositionUpMessage(hitPoint, obj));
    }
    else
    {
      Game.Messenger.Publish(new PositionDownMessage(hitPoint, obj));
      
      // Start the long press timer.
      mLongPressMgr.Set(obj, hitPoint);
    }
  }

  void HandleKey(GameObject obj, KeyCode key)
  {
    // While paused every key but Escape is swallowed, and Escape unpauses.
    if (Game.Instance.UI.IsPauseMenuActive()) 
    {
      if (key == KeyCode.Escape)  // Process only the escape key while paused.
      {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Start));
        Game.Messenger.Publish(new PauseMessage());
      }
      return;
    }
    
    if (key == KeyCode.T)
    {
      Game.Messenger.Publish(new HeroToggleWeaponMessage());
    }
    else if (key == KeyCode.W || key == KeyCode.LeftBracket || key == KeyCode.RightBracket)
    {
      Game.Messenger.Publish(new HeroChangeWeaponMessage());
    }
    // HACK: Simulate on devices by using Esc. to exit.
    else if (key == KeyCode.Escape)
    {
      // The key-down check stops a held Escape from toggling pause over and over.
      if (UICamera.GetKeyDown(key))
      {
        Game.Messenger.Publish(new PauseMessage());
      }
    }
  }
  
  void HandleDragStart(GameObject obj) 
  {
    if (IsUIObject(obj))
    {
      return;
    }
  }
  
  void HandleDrag(GameObject obj, Vector2 pos)
  {
    if (IsUIObject(obj))
    {
      return;
    }
    
    // Calculate position of the hit point.
    Vector3 hitPoint = CalculateRaycastHitPosition(true);
    
    // Detect slice.
    Game.Messenger.Publish(new PositionDragMessage(hitPoint, obj));
  }
  
  void HandleDragEnd(GameObject obj)
  {
    if (IsUIObject(obj))
    {
      return;
    }
  }

  private int mEnemiesLayer;
}

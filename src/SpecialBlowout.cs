/*
 * Shows a blinking arrow when the selected character or a newly chosen mesh is a special-occasion
 * item, and a countdown label of days left. Start subscribes and requests the current selection so
 * the arrow is set right away. Visibility changes restart or stop a StateTimer, which Update uses
 * to flip the arrow's alpha between fully on and fully off.
 */
using UnityEngine;

public class SpecialBlowout : MonoBehaviour,
  IHandle<CharacterMenuMessages.SelectedCharacterUpdateMessage>,
  IHandle<CharacterMenuMessages.MeshChangeMessage>
{
  // animation arrow
  private Transform mArrow;
  private Transform mDaysLeft;

  // animation
  private bool mLightOn = true;
  private StateTimer mTimer = new StateTimer(false);

  private void Awake()
  {
    mArrow = this.transform.FindChild("Arrow");
    mDaysLeft = this.transform.FindChild("CountdownLabel");
  }

  private void Start()
  {
    Game.Messenger.Subscribe(this);
    Game.Messenger.Publish(new CharacterMenuMessages.RequestSelectedCharacterUpdateMessage());
  }

  private void OnDestroy()
  {
    Game.Messenger.Unsubscribe(this);
  }

  public void SetDaysLeft(int daysLeft)
  {
    if (mDaysLeft == null)
    {
      return;
    }

    UILabel label = mDaysLeft.GetComponent<UILabel>();

    // Negative values clear the label and 0 shows the last-day text. Otherwise 1 gives "( 1 DAY
    // LEFT )" and 3 gives "( 3 DAYS LEFT )".
    if (daysLeft < 0)
    {
      label.text = string.Empty;
    }
    else if (daysLeft == 0)
    {
      label.text = "( LAST DAY )";
    }
    else
    {
      string dayString = daysLeft == 1 ? " DAY" : " DAYS";
      label.text = "( " + daysLeft + dayString + " LEFT )";
    }
  }

  void Update()
  {
    // Each time the timer fires, the arrow alpha is inverted and the timer restarted, so the arrow
    // blinks for as long as the timer runs.
    if (mTimer.IsRunning() && mTimer.Update(TimeManager.Instance.dtSec, 1.0f))
    {
      UpdateArrowAlpha(!mLightOn);
      mTimer.ResetTimer(true);
    }
  }

  private void UpdateArrowAlpha(bool on)
  {
    if (mArrow == null) { return; }

    mLightOn = on;

    UISprite arrowSprite = mArrow.GetComponent<UISprite>();
    if (arrowSprite != null)
    {
      Color c = arrowSprite.color;
      // Only alpha changes; the sprite's colour channels are kept.
      c.a = on ? 1.0f : 0;
      arrowSprite.color = c;
    }
  }

  private void UpdateArrowVisibility(bool specialOccasion)
  {
    if (mArrow != null)
    {
      NGUITools.SetActive(mArrow.gameObject, specialOccasion);
      InitArrowAnimation(specialOccasion);
    }
  }

  public void Handle(CharacterMenuMessages.SelectedCharacterUpdateMessage msg)
  {
    // An update with no character leaves the arrow as it was.
    if (msg.mCustomChar == null) { return; }

    bool isSpecial = CharacterCatalog.IsAnyItemSpecialOccasion(msg.mCustomChar);
    UpdateArrowVisibility(isSpecial);
  }

  public void Handle(CharacterMenuMessages.MeshChangeMessage msg)
  {
    bool isSpecial = CharacterCatalog.IsSpecialOccasionItem(msg.mId);
    UpdateArrowVisibility(isSpecial);
  }

  private void InitArrowAnimation(bool run)
  {
    if (run)
    {
      // Starting the blink first forces the arrow fully visible, then restarts the timer with a
      // 0.5 second trigger time. Stopping leaves the alpha as it was.
      UpdateArrowAlpha(true);

      mTimer.ResetTimer(true);
      mTimer.SetTriggerTime(0.5f);
    }
    else
    {
      mTimer.ResetTimer(false);
    }
  }
}

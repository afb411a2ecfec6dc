/*
 * Plays the primary menu sound and destroys the credits panel when it is clicked.
 */
using UnityEngine;

public class CreditsPanel : MonoBehaviour
{
    private UIButton mButton;

    void Start()
    {
        mButton = GameUtils.FindChildAndGetComponent<UIButton>(transform, "Button");
    }//Start

    public void OnClick()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Primary));
        NGUITools.Destroy(this.gameObject);
    }//OnClick
}//class CreditsPanel

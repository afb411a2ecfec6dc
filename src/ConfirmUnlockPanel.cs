/*
 * Asks the player to confirm spending coins on an unlock. Init stores the price and a callback,
 * Start writes the price into the Title label, and OK or Cancel reports true or false to the
 * callback before destroying the panel.
 */
using UnityEngine;

public class ConfirmUnlockPanel : MonoBehaviour
{
    public delegate void UnlockCallback(bool purchased);

    private int mValue;

    private Transform mLabel;

    private UnlockCallback mCallback;


    public void OnOK()
    {
        if(mCallback != null)
            mCallback(true);

        NGUITools.Destroy(this.gameObject);
    }//OnOK

    public void OnCancel()
    {
        if (mCallback != null)
            mCallback(false);

        NGUITools.Destroy(this.gameObject);
    }//OnCancel

    void Awake()
    {
        mLabel = transform.FindChild("Title");
    }

    void Start()
    {
        if (mLabel != null)
        {
            SetText(mLabel, "BUY FOR " + mValue + "COINS?");
        }
    }

    /// <summary>
    /// Call this before Start runs so the title text includes this price; otherwise mValue is still
    /// 0 when the label is written.
    /// </summary>
    public void Init(int coinValue, UnlockCallback callback)
    {
        mValue = coinValue;
        mCallback = callback;
    }//Init

    private void OnDestroy()
    {

    }//OnDestroy

    void SetText(Transform obj, string text)
    {
        UILabel label = obj.GetComponent<UILabel>();
        if (label != null)
        {
            label.text = text;
        }
    }
}//class ConfirmUnlockPanel

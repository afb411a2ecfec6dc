/*
 * Turns horizontal drags on this object into rotation of the turntable found by name in Start, and
 * springs it to a fixed angle when a drag ends. Handlers join the global UICamera events in Start
 * and leave them in OnDestroy.
 */
using UnityEngine;

public class TouchPanel : MonoBehaviour {

    private TurnTable mTurnTable;

    public TouchPanel() {}

    // Use this for initialization
    void Start() {
        GameObject obj = GameObject.Find("TurnTableCenter");
        if (obj != null) {
            mTurnTable = obj.GetComponent<TurnTable>();
        }
        UICamera.onPress += HandlePress;
        UICamera.onDragStart += HandleDragStart;
        UICamera.onDragEnd += HandleDragEnd;
        UICamera.onDrag += HandleDrag;
    }
    /// <summary>
    /// Unsubscribing stops the shared static events from calling handlers on a destroyed object.
    /// </summary>
    void OnDestroy() {
        UICamera.onPress -= HandlePress;
        UICamera.onDragStart -= HandleDragStart;
        UICamera.onDragEnd -= HandleDragEnd;
        UICamera.onDrag -= HandleDrag;
    }
    public void HandlePress(GameObject obj, bool pressed) {
        if (obj == this.gameObject) {
        }
    }
    public void HandleDragStart(GameObject obj) {
    }

    public void HandleDragEnd(GameObject obj) {
        // Not filtered by obj, so the end of any drag snaps the turntable.
        mTurnTable.SpringSnapToClosestFixedAngle();
    }
    public void HandleDrag(GameObject obj, Vector2 v) {
        if (obj == this.gameObject) {
            // Skips drags with no horizontal motion, so purely vertical drags do nothing.
            if (v.x > 0 || v.x < 0) {
                mTurnTable.UpdateTurnTable(GetDragSpeedMultiplier()* v.x);
            }
        }
    }
    /// <summary>
    /// A 50-pixel horizontal drag rotates by 0.2 on mobile and 0.5 elsewhere.
    /// </summary>
    float GetDragSpeedMultiplier() {
        if (Application.isMobilePlatform) {
            return 0.004f;
        }
        return 0.01f;
    }

    // Update is called once per frame
    void Update() {
    }
}

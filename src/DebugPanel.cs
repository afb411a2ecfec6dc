/*
 * Debug menu that mirrors GameDebug switches. Start sets four named toggles from the current
 * GameDebug state, and each toggle handler reads UIToggle.current to push the new value back.
 * Other handlers force a death, flip the scene spotlight or close the panel.
 */
using UnityEngine;

public class DebugPanel : MonoBehaviour
{
	/// <summary>
	/// The prefab must contain children named ToggleSpawner, GodMode, ToggleDebugAnim and
	/// CinemaCam, because each lookup result is used without a null check.
	/// </summary>
	void Start()
	{
        // spawner
        Transform curChild = transform.FindChild("ToggleSpawner");
        UIToggle spawnerToggle = curChild.GetComponent<UIToggle>();
        spawnerToggle.value = GameDebug.Instance.IsSpawnerEnabled();
        
        // invincibility
        curChild = transform.FindChild("GodMode");
        UIToggle godToggle = curChild.GetComponent<UIToggle>();
        godToggle.value = GameDebug.Instance.IsGodMode();

        // debug animations
        curChild = transform.FindChild("ToggleDebugAnim");
        UIToggle animToggle = curChild.GetComponent<UIToggle>();
        animToggle.value = GameDebug.Instance.IsDebugAnim();

        // cinematic camera
        curChild = transform.FindChild("CinemaCam");
        UIToggle cinemaToggle = curChild.GetComponent<UIToggle>();
        cinemaToggle.value = GameDebug.Instance.IsCinematic();
    }

    /// <summary>
    /// UIToggle.current is set only while NGUI dispatches a toggle's change event, so these
    /// handlers belong on toggle callbacks and are not meant to be called directly.
    /// </summary>
    public void OnDebugToggleSpawner()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Toggle));
        GameDebug.Instance.SetSpawnerEnabled(UIToggle.current.value);
    }//OnDebugToggleSpawner

    public void OnDebugForceDie()
    {
        GameDebug.Instance.Instadeath();
    }//OnDebugForceDie

    public void OnDebugCinematicCamera()
    {
        GameDebug.Instance.CinematicCamera(UIToggle.current.value);
    }//OnDebugCinematicCamera

    public void OnDebugGodMode()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Toggle));
        GameDebug.Instance.SetGodMode(UIToggle.current.value);
    }//OnDebugGodMode

    public void OnDebugAnimViz()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Toggle));
        GameDebug.Instance.SetDebugAnim(UIToggle.current.value);
    }//OnDebugAnimViz

    public void OnDebugToggleSpot()
    {
        // Requires a scene object named Lights with a child named Spotlight; ToggleSpot receives
        // that child's GameObject.
        GameObject lightsGO = GameObject.Find("Lights");
        Transform spotlightTR = lightsGO.transform.FindChild("Spotlight");
        GameDebug.Instance.ToggleSpot(spotlightTR.gameObject);
    }//OnDebugToggleSpot

    public void OnExit()
    {
        NGUITools.Destroy(this.gameObject);
    }//OnExit
}//class DebugPanel

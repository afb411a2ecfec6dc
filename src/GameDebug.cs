/*
 * Provides a lazily created singleton of debug switches that act on the live game through
 * Game.Instance: god mode on the hero, the monster spawn timer, a spotlight toggle, forced death
 * and a cinematic camera, plus a stored animation flag.
 */
using UnityEngine;

public class GameDebug
{
    GameDebug()
    {
        // nothing yet...
    }

    private static GameDebug sDebug = null;

    private bool mDebugAnim = false;
    private bool mDebugCinematicCam = false;

    public bool IsGodMode()
    {
        Hero hero = Game.Instance.Hero;
        // With no hero yet, god mode reads as off and setting it does nothing.
        if (hero != null)
        {
            return hero.GodMode;
        }
        return false;
    }

    public void SetGodMode(bool enabled)
    {
        Hero hero = Game.Instance.Hero;
        if (hero != null)
        {
            hero.GodMode = enabled;
        }
    }

    public bool IsDebugAnim()
    {
        return mDebugAnim;
    }

    public void SetDebugAnim(bool enabled)
    {
        mDebugAnim = enabled;
    }

    public bool IsSpawnerEnabled()
    {
        // Reads and writes the monster manager's timer directly, so Game.Init must already have
        // run.
        return Game.Instance.MonsterMgr.EnableTimer;
    }

    public void SetSpawnerEnabled(bool enabled)
    {
        Game.Instance.MonsterMgr.EnableTimer = enabled;
    }

    public void ToggleSpot(GameObject spotlight)
    {
        if (spotlight != null)
        {
            spotlight.SetActive(!spotlight.activeSelf);
        }
    }

    public void Instadeath()
    {
        Dbg.Log("Force Die");
        // Publishes a PauseMessage, which Game.OnPause treats as a toggle, then an
        // EnemyStrikeMessage with a null argument.
        Game.Messenger.Publish(new PauseMessage());
        Game.Messenger.Publish(new EnemyStrikeMessage(null));
    }

    public void CinematicCamera(bool cinematic)
    {
        CameraController camCtrl = null;

        GameObject camera = GameObject.Find("CameraCrane");
        if (camera != null)
        {
            camCtrl = camera.GetComponent<CameraController>();
        }

        // Without a "CameraCrane" object or its controller nothing changes, including the flag
        // IsCinematic reports.
        if (camCtrl == null)
            return;

        camCtrl.SetCinematicCamera(cinematic);
        mDebugCinematicCam = cinematic;
    }

    public bool IsCinematic()
    {
        return mDebugCinematicCam;
    }

    public static GameDebug Instance
    {
        get
        {
            if (sDebug == null)
            {
                sDebug = new GameDebug();
            }
            return sDebug;
        }
    }
}

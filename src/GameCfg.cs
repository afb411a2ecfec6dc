/*
 * Stored an online flag and an offline high score in game.cfg. Because Obsolete is marked as an
 * error, any use of this class fails to compile.
 */
using System;
using UnityEngine;

[Obsolete("Game config is now saved in PlayerPrefs", true)]
public class GameCfg : Configuration 
{
    public GameCfg() : base("game.cfg")
    {
        SetPermitOnline(false);
        SetOfflineHighScore(0);
    }

    protected override void OnFileDoesNotExist()
    {
    }

    public void SetPermitOnline(bool permit)
    {
        SetValue("online", permit);
    }

    public bool GetPermitOnline()
    {
        return GetValue("online");
    }

    public void SetOfflineHighScore(int highScore)
    {
        SetValue("highscore", highScore);
    }

    public int GetOfflineHighScore()
    {
        return GetValueInt("highscore");
    }
}

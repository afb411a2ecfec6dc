/*
 * Tracks tutorial progress as a stage number stored in PlayerPrefs under one key, so progress
 * persists between runs. The singleton reads the preference on every query instead of caching it.
 * Initialising or advancing a stage first publishes any weapon or hero setup that stage needs,
 * then announces the stage with a TutorialMessage. The message's start flag is true when the stage
 * is initialised and false when it is reached by advancing.
 */
using UnityEngine;

public class TutorialMessage
{
    public Tutorial.Stage mStage;
    public bool mStart;

    public TutorialMessage(Tutorial.Stage stage, bool start = false)
    {
        mStage = stage;
        mStart = start;
    }
}

public class Tutorial
{
    static string kPrefKey = "tutorial";

    /// <summary>
    /// Order matters. Advancing adds one to the stored int, so stages run in declaration order and
    /// Completed must stay last.
    /// </summary>
    public enum Stage
    {
        Jab = 0,
        Swipe,
        Defend,
        DefendOkay,
        Arrow,
        Special,
        Status,
        Final,
        Completed
    }

    static Tutorial sInstance;
	
    Tutorial()
    {
        CreateState();
    }

    void CreateState()
    {
        if (!PlayerPrefs.HasKey(kPrefKey))
        {
            // A fresh install starts at Stage.Jab.
            PlayerPrefs.SetInt(kPrefKey, (int)Stage.Jab);
        }
    }

    public void Reset()
    {
        // Either branch leaves Jab stored. The stage is then initialised and announced.
        if (PlayerPrefs.HasKey(kPrefKey))
        {
            PlayerPrefs.SetInt(kPrefKey, (int)Stage.Jab);
        }
        else
        {
            CreateState();
        }

        InitStage();
    }

    public bool IsComplete()
    {
        return GetStage() == Stage.Completed;
    }

    public Stage GetStage()
    {
        return (Stage)PlayerPrefs.GetInt(kPrefKey);
    }

    public void InitStage()
    {
        Stage stage = GetStage();
        InitStage(stage);
        Dbg.Log("TutorialMesage init stage: " + stage.ToString());
        Game.Messenger.Publish(new TutorialMessage(stage, true));
    }

    public void AdvanceStage()
    {
        // AdvanceStage does not stop at Completed by itself; MarkComplete is what keeps the stage
        // from going past it.
        int stage = (int)GetStage();
        ++stage;
        PlayerPrefs.SetInt(kPrefKey, stage);

        InitStage((Stage)stage);
        Dbg.Log("TutorialMesage Advance Stage: " + stage.ToString());
        Game.Messenger.Publish(new TutorialMessage((Stage)stage, false));
    }

    void InitStage(Stage stage)
    {
        // Only Jab, Arrow and Completed publish setup messages; every other stage publishes
        // nothing here.
        switch (stage)
        {
            case Stage.Jab:
                Game.Messenger.Publish(new ChangeWeaponMessage(Weapon.WeaponType.Melee));
                Game.Messenger.Publish(new HeroStatMessage(new HealthStat(Hero.kDefaultHealthLevel)));
                break;
            case Stage.Arrow:
                Game.Messenger.Publish(new HeroDefendMessage(HeroDefendMessage.Mode.Off));
                Game.Messenger.Publish(new ChangeWeaponMessage(Weapon.WeaponType.Range));
                break;
            case Stage.Completed:
                Game.Messenger.Publish(new ChangeWeaponMessage(Weapon.WeaponType.Melee));
                break;
        }
    }

    public void MarkComplete(Stage stage)
    {
        // Only the current stage can be completed. Repeated or out-of-order calls, such as
        // OnDefend while the stage is Special, do nothing.
        if (stage == GetStage() &&
            stage != Stage.Completed)
        {
            Instance.AdvanceStage();
        }
    }

    public static Tutorial Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new Tutorial();
            }

            return sInstance;
        }
    }
}

/*
 * Shows the prompt panel for the current tutorial stage and hides all the others. Awake maps
 * stages to entries of Panels, with several stages sharing a panel, so Panels needs at least five
 * entries. A TutorialMessage or an AllowInputMessage redraws the panel. Each public On method
 * marks one specific stage complete, and Tutorial advances only when that stage is the current
 * one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialBehaviour : MonoBehaviour, IHandle<TutorialMessage>, IHandle<AllowInputMessage>
{
    // Populate with various screen prompts to inform user about game flow.
    public GameObject[] Panels;

    public Dictionary<Tutorial.Stage, GameObject> mMap = new Dictionary<Tutorial.Stage, GameObject>();

	// Use this for initialization
	void Awake()
    {
        // Dictionary.Add throws on a duplicate key, so each stage may appear only once. Completed
        // has no entry, and DisplayPanel leaves every panel hidden for it.
        mMap.Add(Tutorial.Stage.Jab, Panels[0]);
        mMap.Add(Tutorial.Stage.Swipe, Panels[0]);
        mMap.Add(Tutorial.Stage.Arrow, Panels[0]);
        mMap.Add(Tutorial.Stage.Defend, Panels[1]);
        mMap.Add(Tutorial.Stage.DefendOkay, Panels[1]);
        mMap.Add(Tutorial.Stage.Special, Panels[2]);
        mMap.Add(Tutorial.Stage.Status, Panels[3]);
        mMap.Add(Tutorial.Stage.Final, Panels[4]);
	}
	
    void Start()
    {
        Game.Messenger.Subscribe(this);
        // Draws the panel for the stored stage right away instead of waiting for the first
        // message.
        TutorialMessage msg = new TutorialMessage(Tutorial.Instance.GetStage());
        Handle(msg);
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
        mMap.Clear();
    }

	void HideAll()
    {
        foreach (GameObject panel in Panels)
        {
            NGUITools.SetActive(panel, false);
        }
    }

    public void Handle(TutorialMessage msg)
    {
        DisplayPanel(msg.mStage);
    }

    private void DisplayPanel(Tutorial.Stage stage)
    {
        // Hiding everything first means that Completed, or a stage with no entry, ends with no
        // panel shown.
        HideAll();

        if (stage != Tutorial.Stage.Completed)
        {
            if (mMap.ContainsKey(stage))
            {
                GameObject panel = mMap[stage];
                Dbg.Log("Setting active screen: " + stage.ToString());
                NGUITools.SetActive(panel, true);

                // The sub-panel, such as DefenseTutorial or WeaponsTutorial, receives the stage so
                // that one panel can change its content across the stages that share it.
                TutorialSubPanel pan = panel.GetComponent<TutorialSubPanel>();

                if (pan != null)
                {
                    pan.Init(stage);
                }
            }
            else
            {
                Dbg.Log("Key not found: " + stage.ToString());
            }
        }
    }

    public void Handle(AllowInputMessage msg)
    {
        // display appropriate panel for the current stage
        Tutorial.Stage stage = Tutorial.Instance.GetStage();
        // Redraws from the stored stage, because this message carries no stage of its own.
        DisplayPanel(stage);
    }

    public void OnDefend()
    {
        // Hack - this would be nice if we triggered it off an Hero.IsBlocking dirty flag.
        Tutorial.Instance.MarkComplete(Tutorial.Stage.DefendOkay);
    }

    public void OnSpecial()
    {
        Tutorial.Instance.MarkComplete(Tutorial.Stage.Special);
    }

    public void OnStatus()
    {
        Tutorial.Instance.MarkComplete(Tutorial.Stage.Status);
    }

    public void OnFinal()
    {
        Tutorial.Instance.MarkComplete(Tutorial.Stage.Final);
    }
}

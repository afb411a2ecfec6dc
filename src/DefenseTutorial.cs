/*
 * Shows or hides the child object named Button by tutorial stage: hidden during Defend and shown
 * during DefendOkay. Awake must run before Init so that the button reference is set.
 */
using UnityEngine;

public class DefenseTutorial : TutorialSubPanel
{
    GameObject mButton;

	// Use this for initialization
	void Awake()
    {
        Transform button = transform.FindChild("Button");
        mButton = button.gameObject;
	}
	
    void Start()
    {
    }

	// Update is called once per frame
	void Update () 
    {
	}

    public override void Init(Tutorial.Stage stage)
    {
        // Any other stage leaves the button as it is.
        switch (stage)
        {
            case Tutorial.Stage.Defend:
                NGUITools.SetActive(mButton, false);
                break;
            case Tutorial.Stage.DefendOkay:
                NGUITools.SetActive(mButton, true);
                break;
        }
    }
}

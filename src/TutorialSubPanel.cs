using UnityEngine;

/// <summary>
/// Base for panels that change their contents per stage; TutorialBehaviour calls Init after
/// activating the panel.
/// </summary>
public abstract class TutorialSubPanel : MonoBehaviour
{
    public abstract void Init(Tutorial.Stage stage);

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

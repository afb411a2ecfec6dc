/*
 * Switches between a face panel and a costume panel, each created from a prefab inside a Container
 * child, and enlarges the selected tab button. The class is marked obsolete with the error flag
 * set, so any code that references it fails to compile.
 */
using UnityEngine;

// DEPRECATED
[System.Obsolete("Use CustomPanel instead", true)]
public class TabPanel : MonoBehaviour
{
  public bool PortraitMode;
  public GameObject PrefabCostumePanel;
  public GameObject PrefabFacePanel;

  private UIWidget mContainer;

  private GameObject mCostumeMenu;
  private GameObject mFaceMenu;
  private GameObject mCurMenu;

  private Transform mFaceTab;
  private Transform mCostumeTab;

  void Start()
  {
    Transform trans = this.transform.FindChild("Container");
    if (trans != null)
    {
      mContainer = trans.GetComponent<UIWidget>();
    }

    mFaceTab = this.transform.FindChild("FaceTab");
    mCostumeTab = this.transform.FindChild("CostumeTab");

    // Starting on the face tab creates the face panel as the initial menu.
    this.OnFaceTab();
  }

  void Update()
  {
  }

  private void ResizeButtons(Transform focus, Transform normal)
  {
    // The focused tab grows to 1.1 times its size and the other returns to normal scale, so one
    // call updates both tabs.
    float scale = 1.1f;
    focus.localScale = new Vector3(scale, scale, scale);
    normal.localScale = Vector3.one;
  }

  public void OnFaceTab()
  {
    // A panel is built only while its field is null. The currently shown panel is destroyed first,
    // and mCurMenu then points at the new one.
    if (mFaceMenu == null)
    {
      if (mCurMenu != null)
      {
        NGUITools.Destroy(mCurMenu);
      }

      if (PrefabFacePanel != null)
      {
        mFaceMenu = NGUITools.AddChild(mContainer.gameObject, PrefabFacePanel);
      }

      mCurMenu = mFaceMenu;
    }

    this.ResizeButtons(mFaceTab, mCostumeTab);
  }

  public void OnCostumeTab()
  {
    if (mCostumeMenu == null)
    {
      if (mCurMenu != null)
      {
        NGUITools.Destroy(mCurMenu);
      }

      if (PrefabCostumePanel != null)
      {
        mCostumeMenu = NGUITools.AddChild(mContainer.gameObject, PrefabCostumePanel);
      }

      mCurMenu = mCostumeMenu;
    }

    this.ResizeButtons(mCostumeTab, mFaceTab);
  }
}

// Stand-in for NGUI's UISlider: a progress bar the user drags (NGUIPlayer.Slide sets its value).
using UnityEngine;

public class UISlider : UIProgressBar
{
}

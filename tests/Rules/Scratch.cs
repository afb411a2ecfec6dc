using Xunit;
using Xunit.Abstractions;
using UnityEngine;
using System.Linq;
namespace Tests.Rules {
public class Scratch {
  readonly ITestOutputHelper o; public Scratch(ITestOutputHelper o){this.o=o;}
  [Fact] public void Shadow() {
    var p = RulePlay.InGame(1);
    o.WriteLine(p.Run("click PauseButton"));
    o.WriteLine(p.Run("click SettingsButton"));
    o.WriteLine(p.Run("wait 0.1"));
    o.WriteLine(p.Run("slide ShadowQuality/SliderBG 1"));
    o.WriteLine("q "+QualitySettings.GetQualityLevel()+" pref "+PlayerPrefs.GetInt("shadowquality"));
    o.WriteLine(p.Run("slide ShadowQuality/SliderBG 0.25"));
    o.WriteLine("q "+QualitySettings.GetQualityLevel()+" pref "+PlayerPrefs.GetInt("shadowquality"));
  }
  [Fact] public void Death() {
    var p = RulePlay.InGame(1, null, true);
    RulePlay.FinishTutorial(p);
    o.WriteLine(p.Run("click PauseButton"));
    o.WriteLine("ts "+Time.timeScale+" "+TimeManager.Instance.dtSec);
    o.WriteLine(p.Run("click DebugButton"));o.WriteLine(p.Run("wait 0.1"));
    o.WriteLine(p.Run("click ForceDieButton"));
    o.WriteLine("ts "+Time.timeScale+" dying "+Game.Instance.Hero.IsDeadOrDying());
    o.WriteLine(p.Run("key Escape"));
    o.WriteLine(p.Run("click PauseButton"));
    o.WriteLine("ts "+Time.timeScale+" pause "+Game.Instance.UI.IsPauseMenuActive());
    for (int i=0;i<18;i++){ p.Run("wait 1"); o.WriteLine(i+" ts "+Time.timeScale);}    
    o.WriteLine(p.Run("show"));
  }
}}

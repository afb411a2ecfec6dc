// ShadowQualityMessage: the settings slider's 0..1 maps to Low / Med / High (the quality level index
// ShadowManager sets and stores), and back for showing the stored level on the slider.
using UnityEngine;
using Xunit;
using Level = ShadowQualityMessage.Value;

namespace Tests.Rules
{
    public class ShadowQualityTests
    {
        /// <summary>
        /// The cases sit just below and on each cut, so the test expects a slider value under 0.25
        /// to give Low, 0.25 through 0.75 inclusive to give Med, and anything above 0.75 to give
        /// High.
        /// </summary>
        [Theory]
        [InlineData(0f, Level.Low)]
        [InlineData(0.2499f, Level.Low)]
        [InlineData(0.25f, Level.Med)]
        [InlineData(0.75f, Level.Med)]
        [InlineData(0.7501f, Level.High)]
        [InlineData(1f, Level.High)]
        public void Slider_MapsToThreeLevels(float slider, Level level)
        {
            Assert.Equal(level, new ShadowQualityMessage(slider).mQuality);
        }

        [Fact]
        public void EachLevel_ShowsOnTheSliderWhereItMapsBack()
        {
            foreach (Level level in new[] { Level.Low, Level.Med, Level.High })
            {
                // GetNormalized turns a level into a slider position and Get turns it back, so
                // showing a stored level and reading it off the slider must return the same level.
                Assert.Equal(level, ShadowQualityMessage.Get(ShadowQualityMessage.GetNormalized(level)));
            }
            // Low, Med and High are expected at the slider's left end, middle and right end: 0,
            // 0.5 and 1.
            Assert.Equal((0f, 0.5f, 1f), (ShadowQualityMessage.GetNormalized(Level.Low), ShadowQualityMessage.GetNormalized(Level.Med), ShadowQualityMessage.GetNormalized(Level.High)));
            // A Level made by casting 0 is expected to show at the middle, 0.5, as Med does.
            Assert.Equal(0.5f, ShadowQualityMessage.GetNormalized((Level)0));
        }

        [Fact]
        public void SettingsSlider_SetsAndStoresTheQualityLevel()
        {
            GamePlayer p = RulePlay.InGame(71);
            p.Run("click PauseButton");
            p.Run("click SettingsButton");
            p.Run("wait 0.1");

            // Sliding to 1 gives High, which is expected as quality level 3, both applied and
            // stored; 0.1 gives Low, expected as level 1.
            p.Run("slide ShadowQuality/SliderBG 1");
            Assert.Equal((3, 3), (QualitySettings.GetQualityLevel(), Persistence.Instance.GetShadowQuality()));
            p.Run("slide ShadowQuality/SliderBG 0.1");
            Assert.Equal((1, 1), (QualitySettings.GetQualityLevel(), Persistence.Instance.GetShadowQuality()));
        }
    }
}

/*
 * Checks how Camera builds its offered resolutions from the platform id and the bool flag that the
 * tests call analog versus IP. It also checks how a CameraConfiguration preset becomes the
 * selected resolution, frame rate and quality.
 */
using System.Linq;
using Xunit;

namespace RecordTimeEstimator.Tests {
    public class CameraTests {
        [Fact]
        public void ResolutionItemsDependOnPlatformAndKind() {
            var sd300Analog = new Camera(1, true, VideoPlatform.SD_300.PlatformId, CameraConfiguration.Balanced).ResolutionItems;
            Assert.DoesNotContain(VideoResolution.R_1080P, sd300Analog);
            // Analog lists end with the platform's top resolution, R_1080P on HD5 and R_N_1080P on
            // HD6, while the IP lists below start with it.
            Assert.Same(VideoResolution.R_1080P, new Camera(1, true, VideoPlatform.HD5_600.PlatformId, CameraConfiguration.Balanced).ResolutionItems.Last());
            Assert.Same(VideoResolution.R_N_1080P, new Camera(1, true, VideoPlatform.HD6_600.PlatformId, CameraConfiguration.Balanced).ResolutionItems.Last());
            Assert.Same(VideoResolution.R_1080P, new Camera(1, false, VideoPlatform.HD5_600.PlatformId, CameraConfiguration.Balanced).ResolutionItems.First());
            Assert.Same(VideoResolution.R_N_1080P, new Camera(1, false, VideoPlatform.HD6_600.PlatformId, CameraConfiguration.Balanced).ResolutionItems.First());
        }

        [Fact]
        public void SetConfigurationTakesThePresetForTheCameraKind() {
            var analog = new Camera(1, true, VideoPlatform.HD5_600.PlatformId, CameraConfiguration.HighQuality);
            analog.SetConfiguration(CameraConfiguration.Balanced);
            // Calling SetConfiguration after construction replaces the HighQuality values with the
            // Balanced analog preset.
            Assert.Equal(new object[] { VideoResolution.R_D1, 15, 7 }, new object[] { analog.SelectedResolution, analog.SelectedFrameRate, analog.SelectedQuality });
            var ip = new Camera(1, false, VideoPlatform.HD5_600.PlatformId, CameraConfiguration.Balanced);
            Assert.Equal(VideoResolution.R_1080P, ip.SelectedResolution);
        }

        [Fact]
        public void SetConfigurationFallsBackToTheLastItemForValuesNotOffered() {
            // Whichever preset resolution applies, along with 60 fps and quality 0, is not offered
            // on SD_300 analog, so each selection becomes the last list item: 720P, 30 and 10.
            var camera = new Camera(1, true, VideoPlatform.SD_300.PlatformId, new CameraConfiguration("Odd", VideoResolution.R_1080P, VideoResolution.R_4M, 60, 0));
            Assert.Same(VideoResolution.R_720P, camera.SelectedResolution);
            Assert.Equal(30, camera.SelectedFrameRate);
            Assert.Equal(10, camera.SelectedQuality);
        }
    }
}

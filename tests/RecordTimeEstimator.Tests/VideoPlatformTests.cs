/*
 * Checks VideoPlatform.GetAnalogMaxResources against counts of enabled 1080P channels, and for a
 * platform the class does not recognise.
 */
using Xunit;
using static RecordTimeEstimator.Tests.CalculationHelperTests;

namespace RecordTimeEstimator.Tests {
    public class VideoPlatformTests {
        /// <summary>
        /// Enabled channels come first; the rest are disabled copies at the default frame rate and
        /// quality.
        /// </summary>
        private static VideoChannel[] Channels1080P(int enabled, int disabled) {
            var channels = new VideoChannel[enabled + disabled];
            for (var i = 0; i < channels.Length; i++) {
                channels[i] = Channel(VideoResolution.R_1080P, enabled: i < enabled);
            }
            return channels;
        }

        [Fact]
        public void HD5AnalogResourcesDropWithEnough1080PChannels() {
            Assert.Equal(960, VideoPlatform.HD5_600.GetAnalogMaxResources(Channels1080P(1, 1)));
            // Only enabled 1080P channels count: HD5_600 drops from 960 to 720 at two, HD5_1200
            // from 1920 to 1440 at four, and HD6_600 keeps 960 at four.
            Assert.Equal(720, VideoPlatform.HD5_600.GetAnalogMaxResources(Channels1080P(2, 0)));
            Assert.Equal(1920, VideoPlatform.HD5_1200.GetAnalogMaxResources(Channels1080P(3, 1)));
            Assert.Equal(1440, VideoPlatform.HD5_1200.GetAnalogMaxResources(Channels1080P(4, 0)));
            Assert.Equal(960, VideoPlatform.HD6_600.GetAnalogMaxResources(Channels1080P(4, 0)));
        }

        [Fact]
        public void UnknownPlatformHasNoAnalogResources() {
            // An unrecognised name gives -1 even with no channels.
            Assert.Equal(-1, new VideoPlatform("HD7-600", 4, 2, 17884, 6).GetAnalogMaxResources(Channels1080P(0, 0)));
        }
    }
}

/*
 * Pins CalculationHelper's totals on small channel sets: bitrate by frame-rate band, sums over
 * enabled channels only, the H.265 reduction on main streams only, and analog units times frame
 * rate, with -1 whenever an enabled channel is invalid.
 */
using Xunit;

namespace RecordTimeEstimator.Tests {
    public class CalculationHelperTests {
        /// <summary>
        /// Defaults give an enabled channel at 30 fps and quality 10; VideoPlatformTests imports
        /// this helper too.
        /// </summary>
        internal static VideoChannel Channel(VideoResolution resolution, int frameRate = 30, int quality = 10, bool enabled = true) {
            return new VideoChannel { Enabled = enabled, Resolution = resolution, FrameRate = frameRate, Quality = quality };
        }

        /// <summary>
        /// Expected values equal 8192 × frameRate / 30 × band factor, truncated: 6 fps gives 1638.4
        /// × 1.4 = 2293.76, so 2293; pairs such as 14 and 15 sit either side of a band edge.
        /// </summary>
        [Theory]
        [InlineData(6, 2293)]   // factor 1.4
        [InlineData(7, 2484)]   // factor 1.3
        [InlineData(14, 4969)]
        [InlineData(15, 4915)]  // factor 1.2
        [InlineData(21, 6881)]
        [InlineData(22, 6608)]  // factor 1.1
        [InlineData(27, 8110)]
        [InlineData(28, 7645)]  // factor 1.0
        public void TotalBitrateScalesByFrameRateBand(int frameRate, int expected) {
            Assert.Equal(expected, CalculationHelper.GetTotalBitrate(new[] { Channel(VideoResolution.R_1080P, frameRate) }));
        }

        [Fact]
        public void TotalBitrateSkipsDisabledChannelsAndFailsOnAnInvalidOne() {
            var full = Channel(VideoResolution.R_1080P);
            // The disabled 4M channel adds nothing and its zero frame rate and quality are not
            // rejected; CIF at quality 5 gives half of its quality-10 figure of 750.
            Assert.Equal(8192 + 375, CalculationHelper.GetTotalBitrate(new[] { full, Channel(VideoResolution.R_CIF, 30, 5), Channel(VideoResolution.R_4M, 0, 0, false) }));
            // One invalid enabled channel, at quality 0 here or 31 fps below, makes the whole
            // total -1.
            Assert.Equal(-1, CalculationHelper.GetTotalBitrate(new[] { full, Channel(VideoResolution.R_CIF, 30, 0) }));
            Assert.Equal(-1, CalculationHelper.GetTotalBitrate(new[] { full, Channel(VideoResolution.R_CIF, 31) }));
        }

        [Fact]
        public void IPTotalResourcesTakesH265OffTheMainStreamsOnly() {
            var main = new[] { Channel(VideoResolution.R_1080P) };
            var sub = new[] { Channel(VideoResolution.R_CIF) };
            Assert.Equal(8192 + 750, CalculationHelper.GetIPTotalResources(main, sub, VideoFormat.Format_H264));
            // 8192 × 0.7 = 5734.4 truncates to 5734, while the CIF sub stream stays 750.
            Assert.Equal(5734 + 750, CalculationHelper.GetIPTotalResources(main, sub, VideoFormat.Format_H265));
        }

        [Fact]
        public void IPTotalResourcesFailsWhenEitherStreamIsInvalid() {
            var valid = new[] { Channel(VideoResolution.R_CIF) };
            var invalid = new[] { Channel(VideoResolution.R_CIF, 31) };
            Assert.Equal(-1, CalculationHelper.GetIPTotalResources(invalid, valid, VideoFormat.Format_H265));
            Assert.Equal(-1, CalculationHelper.GetIPTotalResources(valid, invalid, VideoFormat.Format_H264));
        }

        [Fact]
        public void AnalogTotalResourcesSumsUnitsTimesFrameRateOfEnabledChannels() {
            var channels = new[] { Channel(VideoResolution.R_720P, 25), Channel(VideoResolution.R_D1, 10), Channel(VideoResolution.R_1080P, 31, 0, false) };
            // 720P counts 8 units and D1 counts 4; the disabled 1080P channel's 31 fps is not
            // checked.
            Assert.Equal(8 * 25 + 4 * 10, CalculationHelper.GetAnalogTotalResources(channels));
            Assert.Equal(-1, CalculationHelper.GetAnalogTotalResources(new[] { Channel(VideoResolution.R_D1, 0) }));
        }
    }
}

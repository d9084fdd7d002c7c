/*
 * Holds one stream's settings: on/off flag, resolution, frame rate and quality.
 */
namespace RecordTimeEstimator {
    public class VideoChannel {
        public bool Enabled;
        public VideoResolution Resolution;
        public int FrameRate;
        public int Quality;
    }
}

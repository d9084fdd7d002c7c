/*
 * Immutable preset of camera settings holding separate analog and IP resolutions plus a frame rate
 * and quality. Four named instances are provided. Camera.SetConfiguration picks whichever
 * resolution matches the camera's kind. Equality and hashing use only Name, so presets with equal
 * values but different names are unequal.
 */
namespace RecordTimeEstimator {
    public class CameraConfiguration {
        public readonly string Name;                     // 配置名称
        public readonly VideoResolution AnalogResolution;
        public readonly VideoResolution IPResolution;
        public readonly int FrameRate;
        public readonly int Quality;

        public CameraConfiguration(string name, VideoResolution analogResolution, VideoResolution ipResolution, int frameRate, int quality) {
            Name = name;
            AnalogResolution = analogResolution;
            IPResolution = ipResolution;
            FrameRate = frameRate;
            Quality = quality;
        }

        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Null or non-preset arguments return false.
        /// </summary>
        public override bool Equals(object obj) {
            CameraConfiguration config = obj as CameraConfiguration;
            if (config == null) {
                return false;
            }

            return Name.Equals(config.Name);
        }

        public override int GetHashCode() {
            return Name.GetHashCode();
        }

        public static readonly CameraConfiguration MoreRecordTime = new CameraConfiguration("More Record Time",
            VideoResolution.R_CIF, VideoResolution.R_1080P, 15, 5);

        public static readonly CameraConfiguration Balanced = new CameraConfiguration("Balanced", VideoResolution.R_D1,
            VideoResolution.R_1080P, 15, 7);

        public static readonly CameraConfiguration HighQuality = new CameraConfiguration("High Quality",
            VideoResolution.R_720P, VideoResolution.R_1080P, 30, 10);

        /// <summary>
        /// Custom holds the same values as HighQuality but compares unequal to it, because the
        /// names differ.
        /// </summary>
        public static readonly CameraConfiguration Custom = new CameraConfiguration("Custom",
            VideoResolution.R_720P, VideoResolution.R_1080P, 30, 10);
    }
}

/*
 * Resolution option carrying two values: a unit weight that analog totals multiply by frame rate,
 * and a maximum bitrate that IP bitrate estimates scale down from. Equality and hashing use only
 * Name.
 */
namespace RecordTimeEstimator {
    public class VideoResolution {
        public readonly string Name;
        public readonly int ResourceUnits;   // DS7700系列平台模拟输入中1路1080P图像的分辨率（帧率为每秒1帧）占用的资源数
        public readonly int MaxBitrate;      // 码率

        public VideoResolution(string name, int resourceUnits, int maxBitrate) {
            Name = name;
            ResourceUnits = resourceUnits;
            MaxBitrate = maxBitrate;
        }

        public override string ToString() {
            return Name;
        }

        public override bool Equals(object obj) {
            VideoResolution resolution = obj as VideoResolution;
            if (resolution == null) {
                return false;
            }

            return Name.Equals(resolution.Name);
        }

        public override int GetHashCode() {
            return Name.GetHashCode();
        }

        public static readonly VideoResolution R_CIF = new VideoResolution("CIF", 1, 750);
        public static readonly VideoResolution R_2CIF = new VideoResolution("2CIF", 2, 1536);
        public static readonly VideoResolution R_D1 = new VideoResolution("D1", 4, 3072);
        public static readonly VideoResolution R_WD1 = new VideoResolution("WD1", 4, 4096);
        public static readonly VideoResolution R_720P = new VideoResolution("720P", 8, 5120);
        public static readonly VideoResolution R_1080P = new VideoResolution("1080P", 18, 8192);
        /// <summary>
        /// This entry shares the name "1080P" with R_1080P, so the two display identically and
        /// compare equal. At 25 fps it costs 16 × 25 = 400 units against 450 for R_1080P.
        /// </summary>
        public static readonly VideoResolution R_N_1080P = new VideoResolution("1080P", 16, 8192);   // DS8600系列平台模拟输入通道的1080P为1080N
        public static readonly VideoResolution R_4M = new VideoResolution("4M", 36, 15360);
    }
}

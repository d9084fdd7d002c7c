/*
 * Named codec choice that pairs a display name with a VideoFormat. ToString returns the name for
 * display, and equality and hashing use only the name. H264 and H265 are the two instances
 * provided.
 */
namespace RecordTimeEstimator {
    public class VideoCompression {
        public readonly string Name;
        public readonly VideoFormat Format;

        public VideoCompression(string name, VideoFormat format) {
            Name = name;
            Format = format;
        }

        public override string ToString() {
            return Name;
        }

        public override bool Equals(object obj) {
            VideoCompression compression = obj as VideoCompression;
            if (compression == null) {
                return false;
            }

            return Name.Equals(compression.Name);
        }

        public override int GetHashCode() {
            return Name.GetHashCode();
        }

        public static readonly VideoCompression H264 = new VideoCompression("H.264", VideoFormat.Format_H264);
        public static readonly VideoCompression H265 = new VideoCompression("H.265", VideoFormat.Format_H265);
    }
}

/*
 * Lists the two codecs a resource total can be computed for.
 */
namespace RecordTimeEstimator {
    public enum VideoFormat {
        Format_H264,
        Format_H265
    }
}

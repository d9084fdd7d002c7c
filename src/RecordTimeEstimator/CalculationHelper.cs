/*
 * Estimates resource use and bitrate for sets of VideoChannel objects. Each method returns -1 as
 * soon as an enabled channel has a frame rate outside 1–30 or a quality outside 1–10. Analog
 * totals multiply each enabled channel's resolution units by its frame rate. IP totals sum
 * per-channel bitrates derived from MaxBitrate, frame rate, quality and a frame-rate band factor,
 * and main-stream totals are cut to 70% for H.265 before sub-streams are added.
 */
using System.Collections.Generic;

namespace RecordTimeEstimator {
    public class CalculationHelper {
        private static bool ChannelIsInvalid(VideoChannel channel) {
            return channel.FrameRate < 1 || channel.FrameRate > 30 || channel.Quality < 1 || channel.Quality > 10;
        }

        /// <summary>
        /// 计算码率（ByteRate）
        /// </summary>
        /// <param name="channel">通道</param>
        /// <returns>通道的码率。若参数不符合要求，则返回-1</returns>
        private static int GetBitrate(VideoChannel channel) {
            int ret = 0;

            // Disabled channels contribute 0, so they never trigger the -1 result.
            if (channel.Enabled) {
                // ReSharper disable once CommentTypo
                // 码率 = {{ 标准码率 } * { 帧率/30 } * { 质量值/10 } * 系数

                if (ChannelIsInvalid(channel)) {
                    ret = -1;
                } else {
                    // The factor runs from 14 down to 10 and is divided by 10 below, so low frame
                    // rates get up to a 1.4× boost. Rates 28–30 fall to the else branch with 1.0.
                    int factor;     // 为了方便计算乘0.1
                    if (channel.FrameRate <= 6) {
                        factor = 14;
                    } else if (channel.FrameRate >= 7 && channel.FrameRate <= 14) {
                        factor = 13;
                    } else if (channel.FrameRate >= 15 && channel.FrameRate <= 21) {
                        factor = 12;
                    } else if (channel.FrameRate >= 22 && channel.FrameRate <= 27) {
                        factor = 11;
                    } else {
                        factor = 10;
                    }

                    // 优先级相等，从左往右进行计算
                    ret = (int)((channel.Resolution.MaxBitrate * (channel.FrameRate / 30.0))
                                    * (channel.Quality / 10.0) * (factor / 10.0));
                }
            }

            return ret;
        }

        public static int GetAnalogTotalResources(IEnumerable<VideoChannel> channels) {
            int ret = 0;

            foreach (VideoChannel channel in channels) {
                if (channel.Enabled) {
                    if (ChannelIsInvalid(channel)) {
                        ret = -1;
                        break;
                    }

                    // Example: two enabled D1 channels (4 units each) at 25 fps give 4 × 25 × 2 =
                    // 200.
                    ret += channel.Resolution.ResourceUnits * channel.FrameRate;
                }
            }

            return ret;
        }

        public static int GetIPResources(IEnumerable<VideoChannel> streams) {
            int ret = 0;

            foreach (VideoChannel stream in streams) {
                int bitrate = GetBitrate(stream);
                if (bitrate < 0) {
                    ret = -1;
                    break;
                }

                ret += bitrate;
            }

            return ret;
        }

        public static int GetIPTotalResources(IEnumerable<VideoChannel> mainStreams, IEnumerable<VideoChannel> subStreams, VideoFormat format) {
            int ret = 0;

            // 计算主码流消耗的资源数
            int value = GetIPResources(mainStreams);
            if (value == -1) {
                return value;
            }

            if (format == VideoFormat.Format_H265) {
                // Convert.ToInt32 rounds halves to even, so 2408.5 would become 2408. Only main
                // streams get this reduction; sub-streams are added unscaled.
                value = System.Convert.ToInt32(value * 0.7);
            }

            ret += value;

            // 计算子码流消耗的资源数
            value = GetIPResources(subStreams);
            if (value == -1) {
                return -1;
            }

            ret += value;

            return ret;
        }

        public static int GetTotalBitrate(IEnumerable<VideoChannel> channels) {
            int ret = 0;

            foreach (VideoChannel channel in channels) {
                int bitrate = GetBitrate(channel);
                if (bitrate < 0) {
                    ret = -1;
                    break;
                }

                ret += bitrate;
            }

            return ret;
        }
    }
}

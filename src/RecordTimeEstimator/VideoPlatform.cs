/*
 * Describes recorder platform models, each with a name, analog input count, IP camera count, IP
 * resource budget and numeric id, and defines five fixed instances. GetAnalogMaxResources returns
 * the analog resource budget, which shrinks for the HD5 models once enough enabled channels use
 * 1080P. Camera compares PlatformId to choose which resolution lists to offer. Equality and
 * hashing use only Name.
 */
using System.Collections.Generic;
using System.Linq;

namespace RecordTimeEstimator {
    public class VideoPlatform {
        // 指示设备名称
        public readonly string Name;

        // 指示该平台支持最大的模拟输入数
        public readonly int AnalogCount;

        // 指示平台最大的IP摄像机接入数
        public readonly int IPCount;

        // 指示平台拥有的资源数
        public readonly int IPMaxResources;

        public readonly int PlatformId;

        public VideoPlatform(string name, int analogCount, int ipCount, int ipMaxResources, int platformID) {
            Name = name;
            AnalogCount = analogCount;
            IPCount = ipCount;
            IPMaxResources = ipMaxResources;
            PlatformId = platformID;
        }

        public int GetAnalogMaxResources(IEnumerable<VideoChannel> channels) {
            int ret = -1;
            // The count compares by name, so enabled R_N_1080P channels also count as 1080P.
            int channelCount = channels.Count(channel => channel.Enabled && channel.Resolution.Equals(VideoResolution.R_1080P));

            if (Equals(HD6_600)) {
                ret = 960;
            } else if (Equals(HD6_1200)) {
                ret = 1920;
            } else if (Equals(HD5_600)) {
                // Example: HD5-600 with two enabled 1080P channels gets 720, and with one gets
                // 960. A platform matching no branch returns -1.
                ret = channelCount >= 2 ? 720 : 960;
            } else if (Equals(HD5_1200)) {
                ret = channelCount >= 4 ? 1440 : 1920;
            } else if (Equals(SD_300)) {
                ret = 480;
            }

            return ret;
        }

        public override string ToString() {
            return Name;
        }

        public override bool Equals(object obj) {
            VideoPlatform platform = obj as VideoPlatform;
            if (platform == null) {
                return false;
            }

            return Name.Equals(platform.Name);
        }

        public override int GetHashCode() {
            return Name.GetHashCode();
        }

        /// <summary>
        /// PlatformId values 1–5 are what Camera compares against to pick resolution lists.
        /// </summary>
        public static readonly VideoPlatform HD5_600 = new VideoPlatform("HD5-600", 4, 2, 17884, 1);
        public static readonly VideoPlatform HD5_1200 = new VideoPlatform("HD5-1200", 8, 4, 35768, 2);
        public static readonly VideoPlatform SD_300 = new VideoPlatform("SD-300", 2, 1, 8942, 3);
        public static readonly VideoPlatform HD6_600 = new VideoPlatform("HD6-600", 4, 2, 17884, 4);
        public static readonly VideoPlatform HD6_1200 = new VideoPlatform("HD6-1200", 8, 4, 35768, 5);
    }
}

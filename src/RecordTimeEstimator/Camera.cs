/*
 * View model for one camera row. It holds the camera's number, analog/IP kind and platform id, and
 * supplies the resolution, frame-rate and quality choices the UI lists. It raises PropertyChanged
 * when a selection changes so WPF bindings refresh. The constructor must set kind and platform
 * before calling SetConfiguration, because the resolution list depends on both.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using RecordTimeEstimator.Annotations;

namespace RecordTimeEstimator {
    public class Camera : INotifyPropertyChanged {
        /// <summary>
        /// These are plain fields, so changing them raises no notification and does not recheck the
        /// current selections against the new lists.
        /// </summary>
        public bool IsAnalog;
        public int CameraNumber;
        public int PlatformID;

        public string CameraName {
            get {
                return (IsAnalog ? "Analog Camera " : "IP Camera ") + CameraNumber;
            }
        }

        /// <summary>
        /// Every get builds a new list. Analog SD-300 stops at 720P, HD6 platforms offer R_N_1080P
        /// in place of R_1080P, and IP cameras get only 1080P-class and 4M entries.
        /// </summary>
        public ObservableCollection<VideoResolution> ResolutionItems {
            get {
                if (IsAnalog) {
                    if (PlatformID == VideoPlatform.SD_300.PlatformId) {
                        return new ObservableCollection<VideoResolution> { VideoResolution.R_CIF, VideoResolution.R_2CIF, VideoResolution.R_D1, VideoResolution.R_WD1, VideoResolution.R_720P };
                    } else if (PlatformID == VideoPlatform.HD6_600.PlatformId || PlatformID == VideoPlatform.HD6_1200.PlatformId) { // DS8600平台还支持1080N
                        return new ObservableCollection<VideoResolution> { VideoResolution.R_CIF, VideoResolution.R_2CIF, VideoResolution.R_D1, VideoResolution.R_WD1, VideoResolution.R_720P, VideoResolution.R_N_1080P };
                    }else {
                        return new ObservableCollection<VideoResolution> { VideoResolution.R_CIF, VideoResolution.R_2CIF, VideoResolution.R_D1, VideoResolution.R_WD1, VideoResolution.R_720P, VideoResolution.R_1080P };
                    }
                } else {
                    if (PlatformID == VideoPlatform.HD6_600.PlatformId || PlatformID == VideoPlatform.HD6_1200.PlatformId) { // DS8600平台还支持1080N
                        return new ObservableCollection<VideoResolution> { VideoResolution.R_N_1080P, VideoResolution.R_4M };
                    } else {
                        return new ObservableCollection<VideoResolution> { VideoResolution.R_1080P, VideoResolution.R_4M };
                    }
                }
            }
        }

        public ObservableCollection<int> FrameRateItems {
            get {
                // 1–30 is the same range CalculationHelper accepts, so any value chosen here
                // passes its validity check.
                return new ObservableCollection<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30 };
            }
        }

        public ObservableCollection<int> QualityItems {
            get {
                // 1–10 likewise matches the quality range CalculationHelper accepts.
                return new ObservableCollection<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            }
        }

        private bool _isEnabled = true;

        public bool IsEnabled {
            get {
                return _isEnabled;
            }
            set {
                // Returning early on an unchanged value avoids raising redundant change
                // notifications; the same pattern is used by the other setters.
                if (Equals(value, _isEnabled)) {
                    return;
                }

                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        private VideoResolution _selectedResolution;

        public VideoResolution SelectedResolution {
            get { return _selectedResolution; }
            set {
                if (Equals(value, _selectedResolution)) {
                    return;
                }

                _selectedResolution = value;
                OnPropertyChanged("SelectedResolution");
            }
        }

        private int _selectedFrameRate;

        public int SelectedFrameRate {
            get { return _selectedFrameRate; }
            set {
                if (Equals(value, _selectedFrameRate)) {
                    return;
                }

                _selectedFrameRate = value;
                OnPropertyChanged("SelectedFrameRate");
            }
        }

        private int _selectedQuality;

        public int SelectedQuality {
            get { return _selectedQuality; }
            set {
                if (Equals(value, _selectedQuality)) {
                    return;
                }

                _selectedQuality = value;
                OnPropertyChanged("SelectedQuality");
            }
        }

        public Camera(int cameraNumber, bool isAnalog, int platformId, CameraConfiguration initialConfiguration) {
            CameraNumber = cameraNumber;
            IsAnalog = isAnalog;
            PlatformID = platformId;
            SetConfiguration(initialConfiguration);
        }

        public void SetConfiguration(CameraConfiguration configuration) {
            VideoResolution resolution = IsAnalog ? configuration.AnalogResolution : configuration.IPResolution;
            // Equality compares only names, so a preset's R_1080P counts as present in HD6 lists
            // and stays selected as that object, with 18 units. An unlisted resolution falls back
            // to the last item; for example, an analog SD-300 camera would get 720P.
            resolution = ResolutionItems.Contains(resolution) ? resolution : ResolutionItems.Last();
            // An out-of-range preset value such as 0 falls back to 30, and quality falls back to
            // 10.
            int frameRate = FrameRateItems.Contains(configuration.FrameRate) ? configuration.FrameRate : FrameRateItems.Last();
            int quality = QualityItems.Contains(configuration.Quality) ? configuration.Quality : QualityItems.Last();

            SelectedResolution = resolution;
            SelectedFrameRate = frameRate;
            SelectedQuality = quality;
        }

        #region 有关WPF数据绑定的事件

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null) {
            // With no subscribers, the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}

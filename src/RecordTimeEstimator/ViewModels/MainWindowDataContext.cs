/*
 * Estimates, for a recorder setup, how many hours of main-stream and sub-stream video fit on the
 * chosen disk capacity and what percentage of the analog and IP encoding resources the cameras
 * need, and exposes these as bindable values for a WPF window. Camera option controls are rebuilt
 * per platform into two collections, and each camera model's property changes are routed through
 * Camera_PropertyChanged. That handler re-raises the derived values, switches the preset to Custom
 * after a manual edit and re-evaluates the six select-all check boxes. The stream lists, resource
 * percentages and sub-stream hours are recomputed on every read rather than cached. Reading
 * MaxMainStreamHours also rescales and stores MainStreamHours. The flags _updatingConfiguration
 * and _update* are raised only while a preset or a select-all value is being pushed into the
 * cameras, so the change events this causes don't loop back into the same operation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using RecordTimeEstimator.Annotations;
using System;

namespace RecordTimeEstimator
{
    /// <summary>
    /// View model for the main window; it raises PropertyChanged for its own derived values and
    /// also re-raises camera model events, and it forwards the camera collections'
    /// CollectionChanged events.
    /// </summary>
    public class MainWindowDataContext : INotifyPropertyChanged, INotifyCollectionChanged
    {
        /// <summary>
        /// Upper bound on the hour-by-hour search in MaxMainStreamHours; if the search runs past
        /// this many hours, the getter gives up and returns 0.
        /// </summary>
        private const int MainStreamLimit = 1000000;

        /// <summary>
        /// True only while UpdateConfiguration is applying a preset to the cameras, so that
        /// Camera_PropertyChanged doesn't treat those edits as manual and switch the preset to
        /// Custom.
        /// </summary>
        private bool _updatingConfiguration;

        #region Properties

        /// <summary>
        /// Resource values are percentages of the platform maximum, so anything above 100 means the
        /// analog cameras need more than the platform offers.
        /// </summary>
        public bool IsOverAnalogResources => AnalogResources > 100;

        public bool IsOverIPResources => IPResources > 100;

        /// <summary>
        /// Each read builds a new collection; the constructor relies on this order, taking Last()
        /// as the default platform.
        /// </summary>
        public ObservableCollection<VideoPlatform> PlatformItems => new ObservableCollection<VideoPlatform>
        {
            VideoPlatform.HD6_600,
            VideoPlatform.HD5_600,
            VideoPlatform.HD5_1200,
            VideoPlatform.SD_300,
        };

        public ObservableCollection<int> CapacityItems => new ObservableCollection<int>
        {
            500,
            1000,
            2000,
            4000,
        };

        public ObservableCollection<VideoCompression> CompressionItems => new ObservableCollection<VideoCompression>
        {
            VideoCompression.H264,
            VideoCompression.H265,
        };

        public ObservableCollection<CameraConfiguration> ConfigurationItems => new ObservableCollection<CameraConfiguration>
        {
            CameraConfiguration.MoreRecordTime,
            CameraConfiguration.Balanced,
            CameraConfiguration.HighQuality,
            CameraConfiguration.Custom,
        };

        public ObservableCollection<int> SubStreamFrameRateItems => new ObservableCollection<int>
        {
            1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15,
            16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30,
        };

        public ObservableCollection<int> SubStreamQualityItems => new ObservableCollection<int>
        {
            1, 2, 3, 4, 5, 6, 7, 8, 9, 10,
        };

        /// <summary>
        /// Filled by UpdatePlatform; every camera added there has its model's PropertyChanged
        /// hooked to Camera_PropertyChanged.
        /// </summary>
        public ObservableCollection<CameraOptionControl> AnalogCameras { get; } = new ObservableCollection<CameraOptionControl>();

        public ObservableCollection<CameraOptionControl> IPCameras { get; } = new ObservableCollection<CameraOptionControl>();

        private VideoPlatform _selectedPlatform;
        public VideoPlatform SelectedPlatform
        {
            get { return _selectedPlatform; }
            set
            {
                // Returning early on an unchanged value matters because the steps below rebuild
                // all analog cameras.
                if (Equals(value, _selectedPlatform)) return;
                _selectedPlatform = value;
                // Rebuilds the cameras first, so the select-all checks below read the new camera
                // set before the dependent values are announced.
                UpdatePlatform();
                UpdateSelectAllACResolution();
                UpdateSelectAllACFrameRate();
                UpdateSelectAllACQuality();
                UpdateSelectAllIPCResolution();
                UpdateSelectAllIPCFrameRate();
                UpdateSelectAllIPCQuality();
                OnPropertyChanged();
                OnPropertyChanged(nameof(MaxMainStreamHours));
                OnPropertyChanged(nameof(AnalogResources));
                OnPropertyChanged(nameof(IPResources));
                OnPropertyChanged(nameof(IsOverAnalogResources));
                OnPropertyChanged(nameof(IsOverIPResources));
            }
        }

        private int _selectedCapacity;
        public int SelectedCapacity
        {
            get { return _selectedCapacity; }
            set
            {
                if (Equals(value, _selectedCapacity)) return;
                _selectedCapacity = value;
                OnPropertyChanged();
                // Notifying MaxMainStreamHours makes bindings read it again, and that read also
                // rescales MainStreamHours to the new maximum.
                OnPropertyChanged(nameof(MaxMainStreamHours));
            }
        }

        private VideoCompression _selectedCompression;
        public VideoCompression SelectedCompression
        {
            get { return _selectedCompression; }
            set
            {
                if (Equals(value, _selectedCompression)) return;
                _selectedCompression = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(MaxMainStreamHours));
                // IPResources depends on the compression only for platforms whose name starts with
                // "HD6".
                OnPropertyChanged(nameof(IPResources));
            }
        }

        /// <summary>
        /// Shown only for platforms whose name starts with "HD6"; UpdatePlatform sets it.
        /// </summary>
        private Visibility _visibledCompression = Visibility.Hidden;

        public Visibility VisibledCompression
        {
            get { return _visibledCompression; }
            set
            {
                if (Equals(value, _visibledCompression)) return;
                _visibledCompression = value;
                OnPropertyChanged();
            }
        }

        private bool _checkedSelectAllACResolution;
        /// <summary>
        /// True only while the setter below copies a resolution to the cameras, so
        /// Camera_PropertyChanged skips UpdateSelectAllACResolution for the change events this
        /// produces.
        /// </summary>
        private bool _updateSelectAllACResolution;

        /// <summary>
        /// Checked means every enabled analog camera shares one resolution. Checking it copies the
        /// first enabled camera's resolution to all enabled analog cameras. The box is enabled only
        /// while unchecked with at least one enabled camera, so a user can move it only from
        /// unchecked to checked.
        /// </summary>
        public bool CheckedSelectAllACResolution
        {
            get { return _checkedSelectAllACResolution; }
            set
            {
                if (Equals(value, _checkedSelectAllACResolution)) return;
                _updateSelectAllACResolution = true;
                _checkedSelectAllACResolution = value;
                // The first enabled camera is both the source of the value to copy and the test
                // for whether any camera is enabled.
                var selectedCamera = AnalogCameras.FirstOrDefault(camera => camera.Model.IsEnabled);
                EnabledSelectAllACResolution = selectedCamera != null;
                if (value)
                {
                    if (selectedCamera != null)
                    {
                        var selectedResolution = selectedCamera.Model.SelectedResolution;
                        foreach (var analogCamera in AnalogCameras)
                            if (analogCamera.Model.IsEnabled)
                                analogCamera.Model.SelectedResolution = selectedResolution;
                    }
                    // Once checked, the box stays disabled until a camera diverges and
                    // UpdateSelectAllACResolution unchecks it.
                    EnabledSelectAllACResolution = false;
                }
                // Only the enabled state is announced here; the checked state is announced by
                // UpdateSelectAllACResolution after it calls this setter.
                OnPropertyChanged(nameof(EnabledSelectAllACResolution));
                // Cleared after the loop, so each camera's SelectedResolution change event seen
                // during the copy had the flag set.
                _updateSelectAllACResolution = false;
            }
        }

        private bool _checkedSelectAllACFrameRate;
        private bool _updateSelectAllACFrameRate;

        /// <summary>
        /// Same scheme as CheckedSelectAllACResolution, applied to the frame rate of the analog
        /// cameras.
        /// </summary>
        public bool CheckedSelectAllACFrameRate
        {
            get { return _checkedSelectAllACFrameRate; }
            set
            {
                if (Equals(value, _checkedSelectAllACFrameRate)) return;
                _updateSelectAllACFrameRate = true;
                _checkedSelectAllACFrameRate = value;
                var selectedCamera = AnalogCameras.FirstOrDefault(camera => camera.Model.IsEnabled);
                EnabledSelectAllACFrameRate = selectedCamera != null;
                if (value)
                {
                    if (selectedCamera != null)
                    {
                        var selectedFrameRate = selectedCamera.Model.SelectedFrameRate;
                        foreach (var analogCamera in AnalogCameras)
                            if (analogCamera.Model.IsEnabled)
                                analogCamera.Model.SelectedFrameRate = selectedFrameRate;
                    }
                    EnabledSelectAllACFrameRate = false;
                }
                OnPropertyChanged(nameof(EnabledSelectAllACFrameRate));
                _updateSelectAllACFrameRate = false;
            }
        }

        private bool _checkedSelectAllACQuality;
        private bool _updateSelectAllACQuality;

        /// <summary>
        /// Same scheme as CheckedSelectAllACResolution, applied to the quality of the analog
        /// cameras.
        /// </summary>
        public bool CheckedSelectAllACQuality
        {
            get { return _checkedSelectAllACQuality; }
            set
            {
                if (Equals(value, _checkedSelectAllACQuality)) return;
                _updateSelectAllACQuality = true;
                _checkedSelectAllACQuality = value;
                var selectedCamera = AnalogCameras.FirstOrDefault(camera => camera.Model.IsEnabled);
                EnabledSelectAllACQuality = selectedCamera != null;
                if (value)
                {
                    if (selectedCamera != null)
                    {
                        var selectedQuality = selectedCamera.Model.SelectedQuality;
                        foreach (var analogCamera in AnalogCameras)
                            if (analogCamera.Model.IsEnabled)
                                analogCamera.Model.SelectedQuality = selectedQuality;
                    }
                    EnabledSelectAllACQuality = false;
                }
                OnPropertyChanged(nameof(EnabledSelectAllACQuality));
                _updateSelectAllACQuality = false;
            }
        }

        private bool _enabledSelectAllACResolution = true;

        /// <summary>
        /// The setter raises no notification itself; the CheckedSelectAll* setters announce this
        /// name after changing it.
        /// </summary>
        public bool EnabledSelectAllACResolution
        {
            get { return _enabledSelectAllACResolution; }
            set
            {
                if (Equals(value, _enabledSelectAllACResolution)) return;
                _enabledSelectAllACResolution = value;
            }
        }

        private bool _enabledSelectAllACFrameRate = true;

        public bool EnabledSelectAllACFrameRate
        {
            get { return _enabledSelectAllACFrameRate; }
            set
            {
                if (Equals(value, _enabledSelectAllACFrameRate)) return;
                _enabledSelectAllACFrameRate = value;
            }
        }

        private bool _enabledSelectAllACQuality = true;

        public bool EnabledSelectAllACQuality
        {
            get { return _enabledSelectAllACQuality; }
            set
            {
                if (Equals(value, _enabledSelectAllACQuality)) return;
                _enabledSelectAllACQuality = value;
            }
        }

        private bool _checkedSelectAllIPCResolution;
        private bool _updateSelectAllIPCResolution;

        /// <summary>
        /// Same scheme as CheckedSelectAllACResolution, applied to the IP camera collection.
        /// </summary>
        public bool CheckedSelectAllIPCResolution
        {
            get { return _checkedSelectAllIPCResolution; }
            set
            {
                if (Equals(value, _checkedSelectAllIPCResolution)) return;
                _updateSelectAllIPCResolution = true;
                _checkedSelectAllIPCResolution = value;
                var selectedCamera = IPCameras.FirstOrDefault(camera => camera.Model.IsEnabled);
                EnabledSelectAllIPCResolution = selectedCamera != null;
                if (value)
                {
                    if (selectedCamera != null)
                    {
                        var selectedResolution = selectedCamera.Model.SelectedResolution;
                        foreach (var ipCamera in IPCameras)
                            if (ipCamera.Model.IsEnabled)
                                ipCamera.Model.SelectedResolution = selectedResolution;
                    }
                    EnabledSelectAllIPCResolution = false;
                }
                OnPropertyChanged(nameof(EnabledSelectAllIPCResolution));
                _updateSelectAllIPCResolution = false;
            }
        }

        private bool _checkedSelectAllIPCFrameRate;
        private bool _updateSelectAllIPCFrameRate;

        /// <summary>
        /// Same scheme as CheckedSelectAllACResolution, applied to the frame rate of the IP
        /// cameras.
        /// </summary>
        public bool CheckedSelectAllIPCFrameRate
        {
            get { return _checkedSelectAllIPCFrameRate; }
            set
            {
                if (Equals(value, _checkedSelectAllIPCFrameRate)) return;
                _updateSelectAllIPCFrameRate = true;
                _checkedSelectAllIPCFrameRate = value;
                var selectedCamera = IPCameras.FirstOrDefault(camera => camera.Model.IsEnabled);
                EnabledSelectAllIPCFrameRate = selectedCamera != null;
                if (value)
                {
                    if (selectedCamera != null)
                    {
                        var selectedFrameRate = selectedCamera.Model.SelectedFrameRate;
                        foreach (var ipCamera in IPCameras)
                            if (ipCamera.Model.IsEnabled)
                                ipCamera.Model.SelectedFrameRate = selectedFrameRate;
                    }
                    EnabledSelectAllIPCFrameRate = false;
                }
                OnPropertyChanged(nameof(EnabledSelectAllIPCFrameRate));
                _updateSelectAllIPCFrameRate = false;
            }
        }

        private bool _checkedSelectAllIPCQuality;
        private bool _updateSelectAllIPCQuality;

        /// <summary>
        /// Same scheme as CheckedSelectAllACResolution, applied to the quality of the IP cameras.
        /// </summary>
        public bool CheckedSelectAllIPCQuality
        {
            get { return _checkedSelectAllIPCQuality; }
            set
            {
                if (Equals(value, _checkedSelectAllIPCQuality)) return;
                _updateSelectAllIPCQuality = true;
                _checkedSelectAllIPCQuality = value;
                var selectedCamera = IPCameras.FirstOrDefault(camera => camera.Model.IsEnabled);
                EnabledSelectAllIPCQuality = selectedCamera != null;
                if (value)
                {
                    if (selectedCamera != null)
                    {
                        var selectedQuality = selectedCamera.Model.SelectedQuality;
                        foreach (var ipCamera in IPCameras)
                            if (ipCamera.Model.IsEnabled)
                                ipCamera.Model.SelectedQuality = selectedQuality;
                    }
                    EnabledSelectAllIPCQuality = false;
                }
                OnPropertyChanged(nameof(EnabledSelectAllIPCQuality));
                _updateSelectAllIPCQuality = false;
            }
        }

        private bool _enabledSelectAllIPCResolution = true;

        /// <summary>
        /// Like the analog counterparts, this setter stays silent and relies on the matching
        /// CheckedSelectAll* setter to announce the change.
        /// </summary>
        public bool EnabledSelectAllIPCResolution
        {
            get { return _enabledSelectAllIPCResolution; }
            set
            {
                if (Equals(value, _enabledSelectAllIPCResolution)) return;
                _enabledSelectAllIPCResolution = value;
            }
        }

        private bool _enabledSelectAllIPCFrameRate = true;

        public bool EnabledSelectAllIPCFrameRate
        {
            get { return _enabledSelectAllIPCFrameRate; }
            set
            {
                if (Equals(value, _enabledSelectAllIPCFrameRate)) return;
                _enabledSelectAllIPCFrameRate = value;
            }
        }

        private bool _enabledSelectAllIPCQuality = true;

        public bool EnabledSelectAllIPCQuality
        {
            get { return _enabledSelectAllIPCQuality; }
            set
            {
                if (Equals(value, _enabledSelectAllIPCQuality)) return;
                _enabledSelectAllIPCQuality = value;
            }
        }

        private CameraConfiguration _selectedConfiguration;
        public CameraConfiguration SelectedConfiguration
        {
            get { return _selectedConfiguration; }
            set
            {
                if (Equals(value, _selectedConfiguration)) return;
                _selectedConfiguration = value;
                // Pushes the preset into every camera first, unless the preset is Custom, and then
                // re-evaluates the select-all boxes from the resulting values.
                // Camera_PropertyChanged also sets this property to Custom after a manual edit; in
                // that case UpdateConfiguration returns at once.
                UpdateConfiguration();
                UpdateSelectAllACResolution();
                UpdateSelectAllACFrameRate();
                UpdateSelectAllACQuality();
                UpdateSelectAllIPCResolution();
                UpdateSelectAllIPCFrameRate();
                UpdateSelectAllIPCQuality();
                OnPropertyChanged();
            }
        }

        private int _subStreamFrameRate;
        /// <summary>
        /// Sub-stream frame rate shared by every camera's sub stream; it feeds AnalogSubStreams and
        /// IPSubStreams and through them every derived value.
        /// </summary>
        public int SubStreamFrameRate
        {
            get { return _subStreamFrameRate; }
            set
            {
                if (Equals(value, _subStreamFrameRate)) return;
                _subStreamFrameRate = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(AnalogSubStreams));
                OnPropertyChanged(nameof(IPSubStreams));
                OnPropertyChanged(nameof(MaxMainStreamHours));
                OnPropertyChanged(nameof(AnalogResources));
                OnPropertyChanged(nameof(IPResources));
                OnPropertyChanged(nameof(IsOverAnalogResources));
                OnPropertyChanged(nameof(IsOverIPResources));
            }
        }

        private int _subStreamQuality;
        /// <summary>
        /// Sub-stream quality shared by every camera's sub stream, with the same dependents as
        /// SubStreamFrameRate.
        /// </summary>
        public int SubStreamQuality
        {
            get { return _subStreamQuality; }
            set
            {
                if (Equals(value, _subStreamQuality)) return;
                _subStreamQuality = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(AnalogSubStreams));
                OnPropertyChanged(nameof(IPSubStreams));
                OnPropertyChanged(nameof(MaxMainStreamHours));
                OnPropertyChanged(nameof(AnalogResources));
                OnPropertyChanged(nameof(IPResources));
                OnPropertyChanged(nameof(IsOverAnalogResources));
                OnPropertyChanged(nameof(IsOverIPResources));
            }
        }

        /// <summary>
        /// Largest main-stream hour count found by the last read of MaxMainStreamHours, or 0 when
        /// none fits. The next read uses it as the old scale for rescaling MainStreamHours.
        /// </summary>
        private int _maxMainStreamHours;
        /// <summary>
        /// Highest whole number of main-stream hours for which CalculateSubStreamHours still
        /// succeeds. Reading it also moves MainStreamHours so that it keeps its relative position
        /// within the new range.
        /// </summary>
        public int MaxMainStreamHours
        {
            get
            {
                var onceMainStreamHours = 1;
                var subStreamHours = CalculateSubStreamHours(onceMainStreamHours);
                // Linear search: hours are raised one at a time until CalculateSubStreamHours
                // returns -1, meaning the main stream no longer fits or the sub stream can't
                // record for at least as long.
                while (subStreamHours >= 0)
                {
                    // Returns 0 without touching MainStreamHours or _maxMainStreamHours when no
                    // failing hour count is found within the limit.
                    if (onceMainStreamHours > MainStreamLimit)
                        return 0;

                    onceMainStreamHours++;
                    subStreamHours = CalculateSubStreamHours(onceMainStreamHours);
                }
                // Steps back to the last hour count that passed; this gives 0 when even one hour
                // failed.
                onceMainStreamHours--;

                if (onceMainStreamHours > 1)
                {
                    // Without a usable previous maximum (1 or less), the current one is used, so
                    // the ratio maps MainStreamHours onto itself and only the clamp below applies.
                    var oldOnceMainStreamHours = _maxMainStreamHours > 1 ? _maxMainStreamHours : onceMainStreamHours;
                    // Maps the old range 1..old onto 1..new, rounding to the nearest whole hour
                    // (midpoints go to the even number). Example: old maximum 100, MainStreamHours
                    // 50, new maximum 199: 49 / 99 * 198 = 98, plus 1 gives 99.
                    var newOnceMainStreamHours = (int)Math.Round((MainStreamHours - 1.0) / (oldOnceMainStreamHours - 1.0) * (onceMainStreamHours - 1.0)) + 1;
                    // Results above the new maximum or below 1 fall back to the maximum. For
                    // example, MainStreamHours 0 with an old maximum of 100 and a new one of 199
                    // gives -2 + 1 = -1, so it becomes 199.
                    MainStreamHours = newOnceMainStreamHours > onceMainStreamHours || newOnceMainStreamHours < 1
                        ? onceMainStreamHours
                        : newOnceMainStreamHours;
                }
                else if (onceMainStreamHours == 1)
                    MainStreamHours = 1;
                else
                {
                    MainStreamHours = 0;
                    onceMainStreamHours = 0;
                }

                _maxMainStreamHours = onceMainStreamHours;

                // SubStreamHours depends on MainStreamHours, which may have been changed above
                // without going through the notification path the caller expects.
                OnPropertyChanged(nameof(SubStreamHours));

                return onceMainStreamHours;
            }
        }

        private int _mainStreamHours;
        public int MainStreamHours
        {
            get { return _mainStreamHours; }
            set
            {
                // The equality check keeps repeated reads of MaxMainStreamHours from raising
                // events when the rescaled value is unchanged.
                if (Equals(value, _mainStreamHours)) return;
                _mainStreamHours = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(SubStreamHours));
            }
        }

        /// <summary>
        /// Gives 0 for MainStreamHours below 1, and -1 when CalculateSubStreamHours finds the main
        /// stream doesn't fit.
        /// </summary>
        public int SubStreamHours => CalculateSubStreamHours(MainStreamHours);

        /// <summary>
        /// Analog load as a percentage of the platform maximum for the current main streams,
        /// rounded up. Example: total 450 against maximum 400 gives ceiling(112.5) = 113. Either
        /// helper value below 0 yields 0.
        /// </summary>
        public int AnalogResources
        {
            get
            {
                var analogMaxResources = SelectedPlatform.GetAnalogMaxResources(AnalogMainStreams);
                var analogTotalResources = CalculationHelper.GetAnalogTotalResources(AnalogMainStreams);
                if (analogMaxResources < 0) return 0;
                if (analogTotalResources < 0) return 0;
                return (int)Math.Ceiling((double)analogTotalResources / analogMaxResources * 100);
            }
        }

        /// <summary>
        /// IP load as a rounded-up percentage of the platform's IPMaxResources. The selected
        /// compression is used only on platforms whose name starts with "HD6"; every other platform
        /// is computed as H264.
        /// </summary>
        public int IPResources
        {
            get
            {
                var IPMaxResources = SelectedPlatform.IPMaxResources;
                var IPTotalResources = 0;
                if (SelectedPlatform.Name.StartsWith("HD6"))
                    IPTotalResources = CalculationHelper.GetIPTotalResources(IPMainStreams, IPSubStreams, SelectedCompression.Format);
                else
                    IPTotalResources = CalculationHelper.GetIPTotalResources(IPMainStreams, IPSubStreams, VideoFormat.Format_H264);
                if (IPMaxResources < 0) return 0;
                if (IPTotalResources < 0) return 0;
                return (int)Math.Ceiling((double)IPTotalResources / IPMaxResources * 100);
            }
        }

        /// <summary>
        /// A new list on every read: one entry per analog camera, disabled cameras included with
        /// Enabled false, taking each model's own resolution, frame rate and quality.
        /// </summary>
        public List<VideoChannel> AnalogMainStreams => AnalogCameras.Select(cameraOptionControl => new VideoChannel
        {
            Enabled = cameraOptionControl.Model.IsEnabled,
            Resolution = cameraOptionControl.Model.SelectedResolution,
            FrameRate = cameraOptionControl.Model.SelectedFrameRate,
            Quality = cameraOptionControl.Model.SelectedQuality,
        }).ToList();

        /// <summary>
        /// Sub streams ignore per-camera settings: each uses R_CIF with the shared
        /// SubStreamFrameRate and SubStreamQuality, keeping only the camera's enabled state.
        /// </summary>
        public List<VideoChannel> AnalogSubStreams => AnalogCameras.Select(cameraOptionControl => new VideoChannel
        {
            Enabled = cameraOptionControl.Model.IsEnabled,
            Resolution = VideoResolution.R_CIF,
            FrameRate = SubStreamFrameRate,
            Quality = SubStreamQuality,
        }).ToList();

        /// <summary>
        /// Same projection as AnalogMainStreams, over the IP cameras.
        /// </summary>
        public List<VideoChannel> IPMainStreams => IPCameras.Select(cameraOptionControl => new VideoChannel
        {
            Enabled = cameraOptionControl.Model.IsEnabled,
            Resolution = cameraOptionControl.Model.SelectedResolution,
            FrameRate = cameraOptionControl.Model.SelectedFrameRate,
            Quality = cameraOptionControl.Model.SelectedQuality,
        }).ToList();

        /// <summary>
        /// Same projection as AnalogSubStreams, over the IP cameras.
        /// </summary>
        public List<VideoChannel> IPSubStreams => IPCameras.Select(cameraOptionControl => new VideoChannel
        {
            Enabled = cameraOptionControl.Model.IsEnabled,
            Resolution = VideoResolution.R_CIF,
            FrameRate = SubStreamFrameRate,
            Quality = SubStreamQuality,
        }).ToList();
        #endregion

        #region Methods

        /// <summary>
        /// Sets the backing fields directly instead of using the setters, because those setters
        /// would rebuild cameras, apply presets and raise events before any camera exists. Defaults
        /// are the last platform in PlatformItems, capacity 500, the HighQuality preset, sub-stream
        /// frame rate 30, sub-stream quality 10 and H264.
        /// </summary>
        public MainWindowDataContext()
        {
            // Hooked before UpdatePlatform fills the collections, so the initial additions are
            // forwarded through OnCollectionChanged.
            AnalogCameras.CollectionChanged += OnCollectionChanged;
            IPCameras.CollectionChanged += OnCollectionChanged;

            _selectedPlatform = PlatformItems.Last();
            _selectedCapacity = CapacityItems.First();
            _selectedConfiguration = CameraConfiguration.HighQuality;
            _subStreamFrameRate = SubStreamFrameRateItems.Last();
            _subStreamQuality = SubStreamQualityItems.Last();
            _selectedCompression = CompressionItems.First();

            // Every select-all box starts checked and disabled; the UpdateSelectAll* calls below
            // then correct this from the actual camera values.
            _checkedSelectAllACResolution = true;
            _checkedSelectAllACFrameRate = true;
            _checkedSelectAllACQuality = true;
            _enabledSelectAllACResolution = false;
            _enabledSelectAllACFrameRate = false;
            _enabledSelectAllACQuality = false;
            _checkedSelectAllIPCResolution = true;
            _checkedSelectAllIPCFrameRate = true;
            _checkedSelectAllIPCQuality = true;
            _enabledSelectAllIPCResolution = false;
            _enabledSelectAllIPCFrameRate = false;
            _enabledSelectAllIPCQuality = false;

            // Order matters: UpdatePlatform creates the cameras that UpdateConfiguration and the
            // select-all checks then read.
            UpdatePlatform();
            UpdateConfiguration();
            UpdateSelectAllACResolution();
            UpdateSelectAllACFrameRate();
            UpdateSelectAllACQuality();
            UpdateSelectAllIPCResolution();
            UpdateSelectAllIPCFrameRate();
            UpdateSelectAllIPCQuality();
        }

        /// <summary>
        /// Camera property change
        /// </summary>
        /// <param name="sender">Camera model</param>
        /// <param name="e">Property change event args</param>
        private void Camera_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these four model properties feed the estimates; any edit to them counts as
            // manual unless a preset is being applied.
            if (e.PropertyName == "IsEnabled" || e.PropertyName == "SelectedResolution" || e.PropertyName == "SelectedFrameRate" || e.PropertyName == "SelectedQuality")
            {
                OnPropertyChanged(nameof(MaxMainStreamHours));
                OnPropertyChanged(nameof(AnalogResources));
                OnPropertyChanged(nameof(IPResources));
                OnPropertyChanged(nameof(IsOverAnalogResources));
                OnPropertyChanged(nameof(IsOverIPResources));
                // Setting Custom runs the SelectedConfiguration setter, whose UpdateConfiguration
                // call returns at once for Custom.
                if (!_updatingConfiguration && !SelectedConfiguration.Equals(CameraConfiguration.Custom))
                    SelectedConfiguration = CameraConfiguration.Custom;
            }

            // Each select-all check is skipped while its own setter is copying values, since that
            // setter sets the box state itself. Both the analog and the IP check run whichever
            // collection the camera belongs to.
            if (e.PropertyName == "SelectedFrameRate")
            {
                if (!_updateSelectAllACFrameRate)
                    UpdateSelectAllACFrameRate();
                if (!_updateSelectAllIPCFrameRate)
                    UpdateSelectAllIPCFrameRate();
            }

            if (e.PropertyName == "SelectedQuality")
            {
                if (!_updateSelectAllACQuality)
                    UpdateSelectAllACQuality();
                if (!_updateSelectAllIPCQuality)
                    UpdateSelectAllIPCQuality();
            }

            if (e.PropertyName == "SelectedResolution")
            {
                if (!_updateSelectAllACResolution)
                    UpdateSelectAllACResolution();
                if (!_updateSelectAllIPCResolution)
                    UpdateSelectAllIPCResolution();
            }

            // Enabling or disabling a camera changes which cameras are compared, so all six boxes
            // are re-evaluated without the in-progress guards.
            if (e.PropertyName == "IsEnabled")
            {
                UpdateSelectAllACResolution();
                UpdateSelectAllACFrameRate();
                UpdateSelectAllACQuality();
                UpdateSelectAllIPCResolution();
                UpdateSelectAllIPCFrameRate();
                UpdateSelectAllIPCQuality();
            }

            // Re-raises the camera model's event from this object's PropertyChanged, with the
            // model as sender and its original property name.
            PropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Hours the sub streams can still record after mainStreamHours of main stream fills part
        /// of the capacity. Returns 0 for fewer than 1 hour, and -1 when either total bitrate is 0
        /// or below, when the main stream alone exceeds the capacity, or when the sub stream can't
        /// cover at least as many seconds as the main stream.
        /// </summary>
        private int CalculateSubStreamHours(int mainStreamHours)
        {
            if (mainStreamHours < 1)
                return 0;

            var mainStreams = AnalogMainStreams.Concat(IPMainStreams);
            var subStreams = AnalogSubStreams.Concat(IPSubStreams);

            // The helper's total is scaled by 1024 / 8. On H265 the main-stream figure is cut to
            // 70% whatever the platform, unlike IPResources, which uses the compression only on
            // "HD6" platforms. Example: a total of 8 gives 1024, and with H265 this becomes 717.
            var kiloBitrateOfMainStream = CalculationHelper.GetTotalBitrate(mainStreams) * 1024 / 8;
            if (SelectedCompression.Format == VideoFormat.Format_H265)
                kiloBitrateOfMainStream = Convert.ToInt32((kiloBitrateOfMainStream * 0.7));
            var kiloBitrateOfSubStream = CalculationHelper.GetTotalBitrate(subStreams) * 1024 / 8;
            if (kiloBitrateOfMainStream <= 0 || kiloBitrateOfSubStream <= 0)
                return -1;

            // Capacity times 10^9 is computed in long arithmetic, together with the seconds below,
            // so large capacities and hour counts don't overflow int. Example: 500 gives
            // 500,000,000,000.
            var longCapacity = (long)SelectedCapacity * 1000 * 1000 * 1000;
            var mainStreamSeconds = mainStreamHours * 3600L;
            var longMainStreamOccupied = kiloBitrateOfMainStream * mainStreamSeconds;
            // Example: 500 capacity, 10 main hours (36,000 s) at 1024 per second uses 36,864,000;
            // the remaining 499,963,136,000 / 1024 leaves 488,245,250 s of sub stream, which is
            // 135,623 whole hours.
            var subStreamSeconds = ((longCapacity - longMainStreamOccupied) / kiloBitrateOfSubStream);

            var subStreamHours = (int)(subStreamSeconds / 3600);
            // Checked after the division, so a main stream larger than the capacity yields a
            // negative remainder here and is then rejected.
            if (longMainStreamOccupied > longCapacity || mainStreamSeconds > subStreamSeconds)
                return -1;
            return subStreamHours;
        }

        /// <summary>
        /// Matches the cameras to _selectedPlatform. Analog cameras are always recreated, IP
        /// cameras are trimmed from the end or appended so that surviving IP cameras keep their
        /// settings, and every new camera starts with the current SelectedConfiguration.
        /// </summary>
        private void UpdatePlatform()
        {
            var analogCount = _selectedPlatform.AnalogCount;
            var IPCount = _selectedPlatform.IPCount;
            var platformId = _selectedPlatform.PlatformId;
            var isHD6Platform = _selectedPlatform.Name.StartsWith("HD6");
            VisibledCompression = isHD6Platform ? Visibility.Visible : Visibility.Hidden;

            AnalogCameras.Clear();
            for (var i = 0; i < analogCount; ++i)
            {
                var camera = new CameraOptionControl(i + 1, true, platformId, SelectedConfiguration);
                camera.Model.PropertyChanged += Camera_PropertyChanged;
                AnalogCameras.Add(camera);
            }
            // Removes from the highest index down to IPCount, so lower-numbered cameras survive.
            for (var i = IPCameras.Count; i > IPCount; --i)
            {
                IPCameras.RemoveAt(i - 1);
            }
            // New IP cameras are numbered from the current count plus 1, continuing after the
            // survivors.
            for (var i = IPCameras.Count; i < IPCount; ++i)
            {
                var camera = new CameraOptionControl(i + 1, false, platformId, SelectedConfiguration);
                camera.Model.PropertyChanged += Camera_PropertyChanged;
                IPCameras.Add(camera);
            }
        }

        /// <summary>
        /// Applies a non-Custom preset to every analog and IP camera. The flag suppresses the
        /// switch to Custom for the change events this causes, and the finally block clears it even
        /// when SetConfiguration throws; the exception is written to the console and rethrown.
        /// </summary>
        private void UpdateConfiguration()
        {
            if (_selectedConfiguration.Equals(CameraConfiguration.Custom))
                return;

            try
            {
                _updatingConfiguration = true;
                foreach (var camera in AnalogCameras.Concat(IPCameras))
                {
                    camera.Model.SetConfiguration(_selectedConfiguration);
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
            finally
            {
                _updatingConfiguration = false;
            }
        }

        /// <summary>
        /// Checks the box when no analog camera is enabled, or when every enabled one has the same
        /// frame rate as the first; otherwise unchecks it. The notification is raised
        /// unconditionally because the setter announces only the enabled state.
        /// </summary>
        private void UpdateSelectAllACFrameRate()
        {
            var camera = AnalogCameras.FirstOrDefault(c => c.Model.IsEnabled);
            if (camera == null)
            {
                CheckedSelectAllACFrameRate = true;
            }
            else
            {
                var frameRate = camera.Model.SelectedFrameRate;
                if (AnalogCameras.ToList().Exists(c => c.Model.IsEnabled && c.Model.SelectedFrameRate != frameRate))
                {
                    CheckedSelectAllACFrameRate = false;
                }
                else
                {
                    CheckedSelectAllACFrameRate = true;
                }
            }

            OnPropertyChanged(nameof(CheckedSelectAllACFrameRate));
        }

        /// <summary>
        /// Same test as UpdateSelectAllACFrameRate, comparing the resolutions of the enabled analog
        /// cameras.
        /// </summary>
        private void UpdateSelectAllACResolution()
        {
            var camera = AnalogCameras.FirstOrDefault(c => c.Model.IsEnabled);
            if (camera == null)
            {
                CheckedSelectAllACResolution = true;
            }
            else
            {
                var resolution = camera.Model.SelectedResolution;
                if (AnalogCameras.ToList().Exists(c => c.Model.IsEnabled && c.Model.SelectedResolution != resolution))
                {
                    CheckedSelectAllACResolution = false;
                }
                else
                {
                    CheckedSelectAllACResolution = true;
                }
            }

            OnPropertyChanged(nameof(CheckedSelectAllACResolution));
        }

        /// <summary>
        /// Same test as UpdateSelectAllACFrameRate, comparing the qualities of the enabled analog
        /// cameras.
        /// </summary>
        private void UpdateSelectAllACQuality()
        {
            var camera = AnalogCameras.FirstOrDefault(c => c.Model.IsEnabled);
            if (camera == null)
            {
                CheckedSelectAllACQuality = true;
            }
            else
            {
                var quality = camera.Model.SelectedQuality;
                if (AnalogCameras.ToList().Exists(c => c.Model.IsEnabled && c.Model.SelectedQuality != quality))
                {
                    CheckedSelectAllACQuality = false;
                }
                else
                {
                    CheckedSelectAllACQuality = true;
                }
            }

            OnPropertyChanged(nameof(CheckedSelectAllACQuality));
        }

        /// <summary>
        /// Same test as UpdateSelectAllACFrameRate, comparing the frame rates of the enabled IP
        /// cameras.
        /// </summary>
        private void UpdateSelectAllIPCFrameRate()
        {
            var camera = IPCameras.FirstOrDefault(c => c.Model.IsEnabled);
            if (camera == null)
            {
                CheckedSelectAllIPCFrameRate = true;
            }
            else
            {
                var frameRate = camera.Model.SelectedFrameRate;
                if (IPCameras.ToList().Exists(c => c.Model.IsEnabled && c.Model.SelectedFrameRate != frameRate))
                {
                    CheckedSelectAllIPCFrameRate = false;
                }
                else
                {
                    CheckedSelectAllIPCFrameRate = true;
                }
            }

            OnPropertyChanged(nameof(CheckedSelectAllIPCFrameRate));
        }

        /// <summary>
        /// Same test as UpdateSelectAllACFrameRate, comparing the resolutions of the enabled IP
        /// cameras.
        /// </summary>
        private void UpdateSelectAllIPCResolution()
        {
            var camera = IPCameras.FirstOrDefault(c => c.Model.IsEnabled);
            if (camera == null)
            {
                CheckedSelectAllIPCResolution = true;
            }
            else
            {
                var resolution = camera.Model.SelectedResolution;
                if (IPCameras.ToList().Exists(c => c.Model.IsEnabled && c.Model.SelectedResolution != resolution))
                {
                    CheckedSelectAllIPCResolution = false;
                }
                else
                {
                    CheckedSelectAllIPCResolution = true;
                }
            }

            OnPropertyChanged(nameof(CheckedSelectAllIPCResolution));
        }

        /// <summary>
        /// Same test as UpdateSelectAllACFrameRate, comparing the qualities of the enabled IP
        /// cameras.
        /// </summary>
        private void UpdateSelectAllIPCQuality()
        {
            var camera = IPCameras.FirstOrDefault(c => c.Model.IsEnabled);
            if (camera == null)
            {
                CheckedSelectAllIPCQuality = true;
            }
            else
            {
                var quality = camera.Model.SelectedQuality;
                if (IPCameras.ToList().Exists(c => c.Model.IsEnabled && c.Model.SelectedQuality != quality))
                {
                    CheckedSelectAllIPCQuality = false;
                }
                else
                {
                    CheckedSelectAllIPCQuality = true;
                }
            }

            OnPropertyChanged(nameof(CheckedSelectAllIPCQuality));
        }

        /// <summary>
        /// Carries this object's own property names and also the camera model events that
        /// Camera_PropertyChanged re-raises with the model as sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised for changes to either camera collection, with that collection as sender.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Forwards the changes of AnalogCameras and IPCameras unchanged, keeping the original
        /// collection as sender.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            CollectionChanged?.Invoke(sender, notifyCollectionChangedEventArgs);
        }
        #endregion
    }
}

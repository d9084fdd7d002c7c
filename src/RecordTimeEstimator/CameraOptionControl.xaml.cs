/*
 * User control for one camera's settings. It builds a Camera model from the given number, kind,
 * platform and preset, and makes that model its binding source.
 */
using System.Windows.Controls;

namespace RecordTimeEstimator {
    /// <summary>
    /// CameraOptionControl.xaml 的交互逻辑
    /// </summary>
    public partial class CameraOptionControl : UserControl {
        // ReSharper disable once MemberCanBePrivate.Global
        public readonly Camera Model;

        /// <param name="cameraNumber">这是数据绑定的总控件的编号</param>
        public CameraOptionControl(int cameraNumber, bool isAnalog, int platformId, CameraConfiguration initialConfiguration) {
            InitializeComponent();
            Model = new Camera(cameraNumber, isAnalog, platformId, initialConfiguration);
            DataContext = Model;
        }
    }
}

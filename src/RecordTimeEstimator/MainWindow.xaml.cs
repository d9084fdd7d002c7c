/*
 * Window that loads its XAML and binds it to a new MainWindowDataContext instance.
 */
using System.Windows;

namespace RecordTimeEstimator {
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window {
        public MainWindow() {
            InitializeComponent();
            DataContext = new MainWindowDataContext();
        }
    }
}

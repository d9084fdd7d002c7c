using System.Windows;

namespace RecordTimeEstimator {
    public partial class App : Application {
    }
}

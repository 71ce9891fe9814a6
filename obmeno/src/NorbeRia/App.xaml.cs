using System.Windows;

namespace NorbeRia {
    /// <summary>
    /// Interaktionslogik für "App.xaml"
    /// </summary>
    public partial class App : Application {
    }
}

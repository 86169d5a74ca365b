using System.Windows;

namespace TouchTools3
{
    /// <summary>
    /// The program's start: opens MainWindow; its resources map each view model to its view.
    /// </summary>
    public partial class App : Application
    {
    }
}

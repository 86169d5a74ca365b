using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Security.Permissions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using Lanrilin.App.Datalyzer.ViewModels;

namespace Lanrilin.App.Datalyzer
{
    /// <summary>
    /// Interaction logic for DatalyzerWindow.xaml
    /// </summary>
    public partial class DatalyzerWindow : Window
    {
        private Datalyzer datalyzer;

        public DatalyzerWindow(Datalyzer datalyzer)
        {
            InitializeComponent();

            this.datalyzer = datalyzer;

            // The title shows this assembly's name and file version, then the entry assembly's
            // name and file version; GetEntryAssembly returns null when the window is hosted
            // from unmanaged code, and the title then shows this assembly alone.
            Title = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + " " + System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            if (System.Reflection.Assembly.GetEntryAssembly() != null)
                Title += " --> " + System.Reflection.Assembly.GetEntryAssembly().GetName().Name + " " + System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location).FileVersion;

            this.Loaded += DatalyzerWindow_Loaded;

            this.Closing += DatalyzerWindow_Closing;
        }

        /// <summary>
        /// The view model is created on Loaded rather than in the constructor, so its bindings
        /// start after the window is in the visual tree.
        /// </summary>
        private void DatalyzerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DatalyzerWindowViewModel Context = new DatalyzerWindowViewModel(this.datalyzer);

            this.DataContext = Context;
            
            // Lets the view model close the window without a reference to it.
            Context.RequestClose +=
                    () => {
                        this.Close();
                    };
        }

        private void DatalyzerWindow_Closing(object sender, CancelEventArgs e)
        {
            Window ThisWindow = GetWindow(this);
        }

    }
}

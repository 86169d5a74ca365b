/*
 * Code-behind for the sender view: a user control whose constructor only loads its XAML-defined
 * layout through InitializeComponent.
 */
using Lanrilin.Common;
using System.Windows;
using System.Windows.Controls;

namespace Lanrilin.App.DataPipe.Views
{
    /// <summary>
    /// Interaction logic for DataPipeSenderView.xaml
    /// </summary>
    public partial class DataPipeSenderView : UserControl
    {
        public DataPipeSenderView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the receiver view: a user control whose constructor only loads its XAML-defined
 * layout through InitializeComponent.
 */
using Lanrilin.Common;
using System.Windows;
using System.Windows.Controls;

namespace Lanrilin.App.DataPipe.Views
{
    /// <summary>
    /// Interaction logic for DataPipeReceiverView.xaml
    /// </summary>
    public partial class DataPipeReceiverView : UserControl
    {
        public DataPipeReceiverView()
        {
            InitializeComponent();
        }
    }
}

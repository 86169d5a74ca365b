namespace Lanrilin.Common.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UnsavedChangesView.xaml
    /// </summary>
    public partial class UnsavedChangesView : UserControl
    {
        public UnsavedChangesView()
        {
            // Only loads the XAML. This prompt has no code-behind logic.
            InitializeComponent();
        }
    }
}

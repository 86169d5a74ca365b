namespace Views
{
    /// <summary>
    /// Interaction logic for MeasInfoDetailedView.xaml
    /// </summary>
    public partial class MeasInfoDetailedView : System.Windows.Controls.UserControl
    {
        public MeasInfoDetailedView()
        {
            InitializeComponent();
        }
    }
}

namespace Views
{
    /// <summary>
    /// Interaction logic for GroupInfoDetailedView.xaml
    /// </summary>
    public partial class GroupInfoDetailedView : System.Windows.Controls.UserControl
    {
        public GroupInfoDetailedView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for an object view whose text boxes commit their text to the bound source when
 * Return is released.
 */
namespace Lanrilin.Common.WPF.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for ObjectView.xaml
    /// </summary>
    public partial class ObjectView : UserControl
    {
        public ObjectView()
        {
            InitializeComponent();
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    // Pushes the Text binding to its source at once instead of waiting for the
                    // binding's own update trigger.
                    var binding = textBox.GetBindingExpression(TextBox.TextProperty);
                    binding.UpdateSource();
                }
            }
        }
    }
}

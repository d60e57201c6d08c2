/*
 * A plain notice window; its OK button only closes it.
 */
using System.Windows;
namespace FindSources
{
    public partial class Messages : Window
    {
        public Messages()
        {
            InitializeComponent();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

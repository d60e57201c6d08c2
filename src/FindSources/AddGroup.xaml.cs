/*
 * A dialog owned by the main window: the confirm button hands the typed GroupName text to the main
 * window's SelectMainSourceFromAnyThread and closes it, while Cancel only closes it.
 */
using System.Windows;
namespace FindSources
{
    public partial class AddGroup : Window
    {
        DradaVel.MainWindow m_mainWindow;

        public AddGroup(DradaVel.MainWindow mainWindow)
        {
            InitializeComponent();
            m_mainWindow = mainWindow;
            Owner = m_mainWindow;
        }

        private void Cancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            m_mainWindow.SelectMainSourceFromAnyThread(GroupName.Text);
            this.Close();
        }

    }
}

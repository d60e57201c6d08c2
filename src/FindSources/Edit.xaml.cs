using System.Windows;
namespace FindSources
{
    public partial class Edit : Window
    {
        DradaVel.MainWindow m_mainWindow;

        public Edit(DradaVel.MainWindow mainWindow)
        {
            InitializeComponent();
            m_mainWindow = mainWindow;
            Owner = m_mainWindow;
        }

        private void Cancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Passes the new name on to the main window, which renames the selected group, then
        /// closes the dialog.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            m_mainWindow.UpdateGroupNameFromAnyThread(GroupName.Text);
            this.Close();
        }
    }
}

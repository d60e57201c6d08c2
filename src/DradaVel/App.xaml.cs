using System.Windows;

namespace DradaVel;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    // The desk is created unshown: only the licence check (Module_Name) shows it.
    private void Application_Startup(object sender, StartupEventArgs e)
    {
        MainWindow = new MainWindow();
    }
}

using System.Windows;

namespace DradaVel;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}

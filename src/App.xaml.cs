using System.Windows;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Management.Deployment;
namespace SmartConnectExtInstaller
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

    }
}

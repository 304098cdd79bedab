using System.Windows;

namespace TinyChat
{
    /// <summary>
    /// App.xaml 
    /// </summary>
    public partial class App : Application
    {
    }
}

using System.Windows;
using G70xLib;

namespace SoulConfigV2
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}

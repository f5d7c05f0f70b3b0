using CRUDpr.ClassForUpdate;
using System.Windows;

namespace CRUDpr
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}

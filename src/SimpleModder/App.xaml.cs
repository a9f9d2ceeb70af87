using System.Windows;
using SimpleModder.ViewModels;
namespace SimpleModder
{
    public partial class App : System.Windows.Application
    {
    }
}

/*
 * Sets British English as the UI culture of the startup thread when the application object is
 * created.
 */
using System.Globalization;
using System.Threading;
using System.Windows;

namespace VALSAVIK
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private App()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
        }
    }
}

using System;
using System.Windows;
using zalveza.mycontrol._AutoSizeForm;

namespace DrawTools
{
    /// <summary>
    /// 几何画板. zalveza's toolbox starts it with the arguments "UserId password"; the board does
    /// not need them. The window placement is read at start and written at exit.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            SettingsManager.Load();
            App app = new App();
            app.Exit += (sender, e) => SettingsManager.Save();
            app.Run(new GeometricTools());
        }
    }
}

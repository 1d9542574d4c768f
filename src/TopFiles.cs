using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TopFiles;

namespace TopFiles
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Startup handler wired from app.xaml. Headless command modes are checked before any
        /// window exists so they can exit without showing UI.
        /// </summary>
        private void OnStartup(object sender, System.Windows.StartupEventArgs e)
        {
            // Handle headless modes first (no window)
            if (TopFiles.MftScanner.HandleCommandLine(e.Args))
            {
                Shutdown();
                return;
            }
            
            var mw = new TopFiles.MainWindow();
            
            // Apply window position/size from command line
            bool enableMft = false;
            for (int i = 0; i < e.Args.Length; i++)
            {
                if (e.Args[i] == "--mft")
                {
                    enableMft = true;
                }
                else if (e.Args[i] == "--window" && i + 5 < e.Args.Length)
                {
                    if (int.TryParse(e.Args[i + 1], out int left) &&
                        int.TryParse(e.Args[i + 2], out int top) &&
                        int.TryParse(e.Args[i + 3], out int width) &&
                        int.TryParse(e.Args[i + 4], out int height) &&
                        int.TryParse(e.Args[i + 5], out int maximized))
                    {
                        // Manual placement is required, otherwise WPF ignores Left and Top and
                        // centers the window.
                        mw.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                        mw.Left = left;
                        mw.Top = top;
                        mw.Width = width;
                        mw.Height = height;
                        // Maximized is set after the size, which stays as the restore bounds.
                        if (maximized != 0)
                            mw.WindowState = System.Windows.WindowState.Maximized;
                    }
                    // Skips the five values even when one fails to parse, so a bad value is not
                    // re-read as a flag.
                    i += 5;
                }
            }
            
            if (enableMft)
            {
                mw.EnableMftOnStart = true;
            }
            
            // The flag is set before Show so the window sees it when it loads.
            mw.Show();
        }
    }

public class Data
    {
        public double Val;
        public string FullPath;
        public string Name;
    }
}

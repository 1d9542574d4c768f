/*
 * Finds the largest files under a folder, either headlessly from the command line or in a small
 * window. A "--scan FOLDER FILE" argument writes the result to a file and exits before any window
 * exists. Otherwise "--mft" and "--window" configure the window before it is shown. Both paths
 * share one scan, which walks the folder recursively without following reparse points, sorts by
 * length and keeps the top 100.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TopFiles
{
    public partial class App : Application
    {
        /// <summary>
        /// Headless handling runs first, so a scan request never creates a window.
        /// </summary>
        private void OnStartup(object sender, StartupEventArgs e)
        {
            // Handle headless modes first (no window)
            if (MftScanner.HandleCommandLine(e.Args))
            {
                Shutdown();
                return;
            }
            
            var mw = new MainWindow();
            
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
                        mw.WindowStartupLocation = WindowStartupLocation.Manual;
                        mw.Left = left;
                        mw.Top = top;
                        mw.Width = width;
                        mw.Height = height;
                        if (maximized != 0)
                            mw.WindowState = WindowState.Maximized;
                    }
                    // The five values are skipped even when one fails to parse, so they are never
                    // read as further options.
                    i += 5;
                }
            }
            
            if (enableMft)
            {
                mw.EnableMftOnStart = true;
            }
            
            mw.Show();
        }
    }

public class Data
    {
        public double Size;
        public string FullPath;
        public string Name;
    }

    public static class MftScanner
    {
        // Reading the NTFS master file table needs Windows and administrator rights, so the
        // files are listed through .NET's own file enumeration instead.
        public static List<Data> Scan(string folder) => !Directory.Exists(folder) ? new List<Data>() :
            new DirectoryInfo(folder).EnumerateFiles("*", new EnumerationOptions { RecurseSubdirectories = true, AttributesToSkip = FileAttributes.ReparsePoint })
                .OrderByDescending(f => f.Length).Take(100)
                .Select(f => new Data { Size = f.Length, FullPath = f.FullName, Name = f.Name }).ToList();

        // Headless mode --scan FOLDER FILE writes one "size<TAB>full path" line a file.
        public static bool HandleCommandLine(string[] args)
        {
            int i = Array.IndexOf(args, "--scan");
            // Both a folder and an output file must follow "--scan"; with fewer, startup falls
            // through to the window.
            if (i < 0 || i + 2 >= args.Length)
                return false;
            File.WriteAllLines(args[i + 2], Scan(args[i + 1]).Select(d => $"{d.Size:F0}\t{d.FullPath}"));
            return true;
        }
    }

    public class MainWindow : Window
    {
        public bool EnableMftOnStart;
        readonly TextBox folder = new TextBox { Text = Directory.GetCurrentDirectory() };
        readonly CheckBox mft = new CheckBox { Content = "MFT" };
        readonly ListBox list = new ListBox();

        public MainWindow()
        {
            Title = "TopFiles";
            var scan = new Button { Content = "Scan" };
            scan.Click += (s, e) => Scan();
            var bar = new DockPanel();
            DockPanel.SetDock(scan, Dock.Right);
            DockPanel.SetDock(mft, Dock.Right);
            bar.Children.Add(scan);
            bar.Children.Add(mft);
            bar.Children.Add(folder);
            var root = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            root.Children.Add(bar);
            root.Children.Add(list);
            Content = root;
            Loaded += (s, e) =>
            {
                // Loaded fires after Show, so the flag that OnStartup sets before calling Show is
                // already in place here.
                if (EnableMftOnStart)
                {
                    mft.IsChecked = true;
                    Scan();
                }
            };
        }

        // With MFT checked the whole volume of the folder, its root, is scanned.
        async void Scan()
        {
            // Only the drive root is kept, so "C:\Users\me" becomes "C:\".
            string path = mft.IsChecked == true ? Path.GetPathRoot(folder.Text) : folder.Text;
            // The scan runs off the UI thread, and await resumes on it, so the list can be
            // assigned directly afterwards.
            var files = await Task.Run(() => MftScanner.Scan(path));
            // Size is a double, so 5242880 bytes divides to exactly 5 and shows as "5.0 MB".
            list.ItemsSource = files.Select(d => $"{d.Size / 1048576:F1} MB  {d.Name}  {d.FullPath}");
        }
    }
}

// Stand-in for the Silverlight browser plug-in: creates App, raises Startup, shows its root visual
// in a window and runs the UI loop. It prints what is on screen when that changes, and a typed
// number clicks that button; the end of input raises Exit and ends.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace EmpireOfSmoke.Host
{
    internal static class Program
    {
        // A typed line is taken once the screen has stayed the same this long.
        private static readonly TimeSpan s_settled = TimeSpan.FromSeconds(1);

        private static int Main(string[] a_args)
        {
            if (a_args.Length == 2)
                PluginWindow.Size = new Size(double.Parse(a_args[0], CultureInfo.InvariantCulture), double.Parse(a_args[1], CultureInfo.InvariantCulture));

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            var app = new App();
            PluginWindow.Start(app);

            var buttons = new Button[0];
            string shown = null;
            var changed = DateTime.Now;
            Deployment.Current.Dispatcher.Run(() =>
            {
                var windows = PluginWindow.TakeOpenedWindows();
                foreach (var window in windows)
                    Console.WriteLine("[{0}] {1}", window.Title, PluginWindow.TextOf(window));

                var visible = PluginWindow.VisibleButtons().ToArray();
                var listing = string.Join(Environment.NewLine, visible.Select((button, index) => Describe(button, index + 1)));
                if (windows.Length > 0 || listing != shown)
                {
                    Console.WriteLine(listing.Length == 0 ? "(no buttons)" : listing);
                    shown = listing;
                    buttons = visible;
                    changed = DateTime.Now;
                }
                if (DateTime.Now - changed < s_settled)
                    return false;

                string typed;
                if (lines.TryTake(out typed))
                {
                    int number;
                    if (int.TryParse(typed.Trim(), out number) && number >= 1 && number <= buttons.Length)
                        Deployment.Current.Dispatcher.BeginInvoke(buttons[number - 1].RaiseClick);
                    else
                        Console.WriteLine("Type the number of a button.");
                    changed = DateTime.Now;
                    return false;
                }
                return lines.IsCompleted;
            }, Timeout.InfiniteTimeSpan);

            PluginWindow.Exit(app);
            return 0;
        }

        /// <summary>
        /// The button's text, or else the type of the control that holds it, and its centre.
        /// </summary>
        private static string Describe(Button a_button, int a_number)
        {
            var centre = PluginWindow.CentreOf(a_button);
            var text = a_button.Content as string ?? PluginWindow.HolderOf(a_button).GetType().Name;
            return string.Format(CultureInfo.InvariantCulture, "{0}. {1} at ({2:0}, {3:0})", a_number, text, centre.X, centre.Y);
        }
    }
}

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EmpireOfSmoke.Services;
using Xunit;

// Game and TurnSystem are single instances with a background task.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EmpireOfSmoke.Tests
{
    /// <summary>
    /// Shows the game's page through the runtime stand-in and plays it as the host does.
    /// </summary>
    internal static class Play
    {
        private static readonly TimeSpan s_timeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Ends any earlier game, then shows a new page, which starts a new game, and waits for the
        /// player's first orders: the turn loop waits on them while a test plays.
        /// </summary>
        public static MainPage Start()
        {
            End();
            PluginWindow.Size = new Size(900, 600);
            var page = new MainPage();
            PluginWindow.Show(page);
            Until(() => Buttons().Any());
            return page;
        }

        /// <summary>
        /// Runs the UI loop until a_condition holds; fails on a time-out.
        /// </summary>
        public static void Until(Func<bool> a_condition)
        {
            Assert.True(Deployment.Current.Dispatcher.Run(a_condition, s_timeout), "timed out");
        }

        /// <summary>
        /// Ends the turn loop and runs the work it left queued.
        /// </summary>
        public static void End()
        {
            TurnSystem.Current.EndRun();
            Deployment.Current.Dispatcher.Run(() => false, TimeSpan.FromMilliseconds(50));
            PluginWindow.Show(null);
            PluginWindow.TakeOpenedWindows();
        }

        public static Button[] Buttons()
        {
            return PluginWindow.VisibleButtons().ToArray();
        }

        public static Button Button(string a_text)
        {
            return Buttons().FirstOrDefault(button => (button.Content as string) == a_text);
        }

        public static Button[] ButtonsOf<TControl>()
        {
            return Buttons().Where(button => PluginWindow.HolderOf(button) is TControl).ToArray();
        }
    }
}

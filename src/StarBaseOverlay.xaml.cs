/*
 * Shows a starbase's available activities over a map, marks its system with a 35 by 35
 * CurrentIndicator, and lets the player pick one activity for the turn. Picking calls
 * ChangeActivity on the starbase, then EndTurn on the shared TurnState, and collapses the overlay.
 * On each size change, the indicator is placed by scaling the system location from a 150 by 100
 * map, and the Commands panel is aligned to the side away from it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke
{
    /// <summary>
    /// Provides lists of activities on top of a starbase control.
    /// </summary>
    public partial class StarBaseOverlay : UserControl
    {
        #region Fields ========================================================

        private readonly SystemMap _map;
        private readonly StarBase _starBase;
        private readonly TurnState _state;

        #endregion

        #region Ctor ==========================================================

        public StarBaseOverlay(SystemMap a_map, StarBase a_starBase, TurnState a_state)
        {
            if (a_map == null)
            { throw new ArgumentNullException("a_map"); }
            if (a_starBase == null)
            { throw new ArgumentNullException("a_starBase"); }
            if (a_state == null)
            { throw new ArgumentNullException("a_state"); }

            this._map = a_map;
            this._starBase = a_starBase;
            this._state = a_state;

            InitializeComponent();

            // Show activities at this base
            foreach (var activity in _starBase.AvailableActivities)
            {
                Activities.Items.Add(activity);
            }

            // Mark current system
            var indicator = new CurrentIndicator();
            // Tag carries the system so that OnSizeChanged can find where to place the indicator.
            indicator.Tag = a_starBase.System;
            indicator.Width = 35;
            indicator.Height = 35;
            MapRectangle.Children.Add(indicator);

            // Reposition ourselves
            SizeChanged += OnSizeChanged;
        }

        #endregion

        #region Private Methods ===============================================

        private void OnActivityClicked(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            // If the sender is not a Button, or its Tag is not a SelectableActivity<StarBase>, the
            // click does nothing and the turn continues.
            var activity = button.Tag as Models.Activities.SelectableActivity<StarBase>;
            if (activity != null)
            {
                _starBase.ChangeActivity(activity);
                _state.EndTurn();
                Visibility = Visibility.Collapsed;
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Get all indicators
            var controls = MapRectangle.Children.OfType<CurrentIndicator>();
            // With the single indicator, left and right become its own edges and mid is its
            // centre. A system at X = 150 on a 600-wide overlay and map gives x = 582.5 and mid =
            // 600, which is not below 300, so Commands goes left.
            double left = Double.MinValue, right = Double.MaxValue;
            foreach (CurrentIndicator control in controls)
            {
                if (control.Tag is PlanetSystem)
                {
                    var system = control.Tag as PlanetSystem;
                    double x = (RenderSize.Width * (system.Location.X / 150)) - (control.Width / 2);
                    double y = (RenderSize.Height * (system.Location.Y / 100)) - (control.Height / 2);
                    left = Math.Max(x, left);
                    right = Math.Min(x + control.Width, right);
                    Canvas.SetTop(control, y);
                    Canvas.SetLeft(control, x);
                }
            }

            // Position commands
            double mid = (left + right) / 2.0;
            // A midpoint in the left half of the map puts Commands on the right, and otherwise on
            // the left.
            if (mid < (MapRectangle.RenderSize.Width / 2.0))
            {
                Commands.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else
            {
                Commands.HorizontalAlignment = HorizontalAlignment.Left;
            }
        }

        #endregion
    }
}

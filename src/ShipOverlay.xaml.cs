/*
 * Offers a ship its moves for the turn over a map. The overlay holds the ship's own piece control,
 * an ActionButton at each system joined to the current one, and command buttons that are made
 * visible only when they apply. Every handler that acts changes an activity or an owner, then
 * calls EndTurn on the shared TurnState and collapses the overlay, so one choice ends the turn. On
 * each size change, pieces and buttons are placed by scaling system locations from a 150 by 100
 * map, and the Commands panel moves to the side opposite the buttons.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Models.Activities;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke
{
    /// <summary>
    /// Provides lists of activities on top of a ship control.
    /// </summary>
    public partial class ShipOverlay : UserControl
    {
        #region Fields ========================================================

        private readonly SystemMap _map;
        private readonly Ship _ship;
        private readonly TurnState _state;
        private readonly PlanetSystem _currentSystem;

        #endregion

        #region Ctor ==========================================================

        public ShipOverlay(SystemMap a_map, Ship a_ship, TurnState a_state)
        {
            if (a_map == null)
			{ throw new ArgumentNullException("a_map"); }
            if (a_ship == null)
            { throw new ArgumentNullException("a_ship"); }
            if (a_state == null)
            { throw new ArgumentNullException("a_state"); }
            InitializeComponent();

            _map = a_map;
            _ship = a_ship;
            _state = a_state;

            IGameControl control = null;
            // Only Sleeper, Fighter and Squadron get a piece control, and any other ship type
            // throws before anything is added.
            if (a_ship is Sleeper)
            {
                control = new SleeperControl(a_ship as Sleeper);
            }
			else if (a_ship is Fighter)
			{
				control = new FighterControl(a_ship as Fighter);
			}
            else if (a_ship is Squadron)
            {
                control = new SquadronControl(a_ship as Squadron);
            }
            else
            {
                throw new Exception("Unrecognized ship type!");
            }

            MapRectangle.Children.Add(control as UIElement);
            // RenderSize is still zero before the first layout pass, so this first placement is
            // provisional; OnSizeChanged repeats it with the real size.
            control.Position(MapRectangle.RenderSize);

            _currentSystem = Game.Current.GetPlanetSystemOfShip(_ship);
            if (_ship is Sleeper && _currentSystem.Owner == null)
            {
                Land.Visibility = Visibility.Visible;
            }

            // The squadron count picks the command. For a fighter in a system its race owns, no
            // squadron offers StartSquadron and exactly one offers JoinSquadron, while two or more
            // offer neither. A squadron gets WaitForMembers only when exactly one squadron is
            // present.
            Squadron[] squads = Game.Current.GetLocalPieces(_currentSystem).OfType<Squadron>().ToArray();
            if (_ship is Fighter &&
                _currentSystem.Owner == _ship.Race)
            {
                if (squads.Length == 0)
                {
                    StartSquadron.Visibility = Visibility.Visible;
                }
                else if (squads.Length == 1)
                {
                    JoinSquadron.Visibility = Visibility.Visible;
                }
            }
            if (_ship is Squadron)
            {
                if (squads.Length == 1)
                {
                    WaitForMembers.Visibility = Visibility.Visible;
                }
            }

            // Show connected systems!
            var connectedSystems = a_map.GetConnectedSystems(_currentSystem);
            foreach (PlanetSystem system in connectedSystems)
            {
                // Tag keeps the target system so that OnSizeChanged can place the button over it.
                var button = new ActionButton(
                    b => SelectSystem(system))
                             {
                                 Tag = system,
                             };
                MapRectangle.Children.Add(button);
            }

            SizeChanged += OnSizeChanged;
        }

        #endregion

        #region Private Methods ===============================================

        /// <summary>
        /// Moves the ship along the wormhole joining its current system to the chosen neighbour,
        /// then ends the turn and hides the overlay.
        /// </summary>
        private void SelectSystem(PlanetSystem a_system)
        {
            Wormhole connection = _map.GetConnectingWormhole(a_system, _currentSystem);

            _ship.ChangeActivity(new Traversal(connection, a_system));
            _state.EndTurn();
            Visibility = Visibility.Collapsed;
        }

        private void OnDefendSystemClicked(object sender, RoutedEventArgs e)
        {
            _ship.ChangeActivity(new DefendingSystem(_currentSystem));
            _state.EndTurn();
            Visibility = Visibility.Collapsed;
        }
        private void OnLandClicked(object sender, RoutedEventArgs e)
        {
            // Take over the system
            _currentSystem.ChangeOwner(_ship.Race);
            // The system passes to the ship's race and the sleeper is then killed, so landing uses
            // up the ship.
            _ship.Kill();

            // Trigger a bonus if available
            if (_currentSystem.OccupyBonus != null)
            {
                var message = new UserMessage(
                    _currentSystem.OccupyBonus.Name,
                    _currentSystem.OccupyBonus.Description);
                message.Show();
            }

            _state.EndTurn();
            Visibility = Visibility.Collapsed;
        }
        private void OnJoinSquadronClicked(object sender, EventArgs e)
        {
            // Squadrons are counted again at click time. If there is no longer exactly one, the
            // click is ignored and the turn does not end.
            Squadron[] existingSquads = Game.Current.GetLocalPieces(_currentSystem).OfType<Squadron>().ToArray();
            if (existingSquads.Length != 1)
            {
                return;
            }

            // Add fighter to squadron
            var squad = existingSquads.First();
            squad.AddMember(_ship as Fighter);

            // Remove fighter from map
            _ship.ChangeActivity(new InSquadron(squad));
            _state.EndTurn();
            Visibility = Visibility.Collapsed;
        }
        private void OnStartSquadronClicked(object sender, EventArgs e)
        {
            // The click is also ignored if any squadron has appeared in the system since the
            // overlay was built.
            Squadron[] existingSquads = Game.Current.GetLocalPieces(_currentSystem).OfType<Squadron>().ToArray();
            if (existingSquads.Length != 0)
            {
                return;
            }

            // Create new squadron
            var squad = Game.Current.CreateSquadron(
                _ship.Race, _currentSystem,
                new[] { _ship as Fighter });
            // The new squadron holds only this fighter and waits with a target of 3, the same
            // floor that OnWaitForMembersClicked uses.
            squad.ChangeActivity(new WaitForMembers(_currentSystem, 3));

            // Remove ship from map
            _ship.ChangeActivity(new InSquadron(squad));
            _state.EndTurn();
            Visibility = Visibility.Collapsed;
        }
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Get all controls
            var controls = MapRectangle.Children.OfType<IGameControl>();
            foreach (IGameControl control in controls)
            {
                control.Position(MapRectangle.RenderSize);
            }

            // Get buttons
            var buttons = MapRectangle.Children.OfType<ActionButton>();
            // After the loop, left is the largest button left edge and right is the smallest right
            // edge. For edges at 100 and 300 with width 20, left = 300, right = 120 and mid = 210.
            // With no buttons, the starting values give mid = (MinValue + MaxValue) / 2 = 0.
            double left = Double.MinValue, right = Double.MaxValue;
            foreach (ActionButton button in buttons)
            {
                if (button.Tag is PlanetSystem)
                {
                    var system = button.Tag as PlanetSystem;
                    double x = (RenderSize.Width * (system.Location.X / 150)) - (button.Width / 2);
                    double y = (RenderSize.Height * (system.Location.Y / 100)) - (button.Height / 2);
                    left = Math.Max(x, left);
                    right = Math.Min(x + button.Width, right);
                    Canvas.SetTop(button, y);
                    Canvas.SetLeft(button, x);
                }
            }

            // Position commands
            double mid = (left + right) / 2.0;
            // Commands goes right when that midpoint lies in the left half of the map and left
            // otherwise, so the panel sits on the side opposite the buttons.
            if (mid < (MapRectangle.RenderSize.Width / 2.0))
            {
                Commands.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else
            {
                Commands.HorizontalAlignment = HorizontalAlignment.Left;
            }
        }
        private void OnWaitForMembersClicked(object sender, RoutedEventArgs e)
        {
            var squad = _ship as Squadron;
            if (squad == null) { return; }

            // Asks for at least one member more than the squadron has, and never fewer than 3. For
            // example, 1 member gives max(2, 3) = 3, and 4 members give max(5, 3) = 5.
            int needed = Math.Max(squad.Members.Count + 1, 3);
            squad.ChangeActivity(new WaitForMembers(_currentSystem, needed));
            _state.EndTurn();
            this.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}

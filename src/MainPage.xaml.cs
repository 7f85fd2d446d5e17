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
    /// This user control can be seen as the main UI of the game. Game.Current manages
    /// the information in the backend, here is where we grab that information and prepare
    /// it for UI consumption.
    /// </summary>
    public partial class MainPage : UserControl, IUiHarness
    {
        #region Fields

        // Systems map containing information to build our UI
        private SystemMap _systemMap;

        // Store our views of the model for updated detection and motion
        readonly System.Collections.Generic.List<PlanetSystemControl> _planetSystemControls = new System.Collections.Generic.List<PlanetSystemControl>();
        /// <summary>
        /// These lists keep the created controls; layout is driven from the canvas children
        /// instead.
        /// </summary>
        readonly System.Collections.Generic.List<WormholeControl> _wormholeControls = new System.Collections.Generic.List<WormholeControl>();

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Standard constructor wires a Loaded event to a loading handler.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            // Game start waits for Loaded so the named parts exist before the map is built.
            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
        }

        #endregion //Constructor
        #region Methods
        private void OnLoaded(object a_sender, RoutedEventArgs a_routedEventArgs)
        {
            // The page hands itself to the game as the harness that will receive order and battle
            // requests.
            Game.Current.StartNewGame(this);
            _systemMap = Game.Current.SystemMap;

            var planetSystemControls = _systemMap.Systems.Select(planetSystem => new PlanetSystemControl(planetSystem));

            _planetSystemControls.AddRange(planetSystemControls);

            // Systems are added before wormholes, so wormholes come later in the canvas order and
            // are drawn over the systems.
            foreach (var planetSystemControl in _planetSystemControls)
                MapRectangle.Children.Add(planetSystemControl);

            var wormholeControls = _systemMap.Wormholes.Select(wormhole => new WormholeControl(wormhole));

            _wormholeControls.AddRange(wormholeControls);

            foreach (var wormholeControl in _wormholeControls)
                MapRectangle.Children.Add(wormholeControl);
        }

        /// <summary>
        /// Every IGameControl on the canvas is placed again on resize, because positions are
        /// fractions of the canvas size and do not follow it on their own.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            foreach (IGameControl child in MapRectangle.Children.OfType<IGameControl>())
                child.Position(MapRectangle.RenderSize);
        }

        #region IUiHarness Implementation

        /// <summary>
        /// Uses a read-only Activity to determine the state of the passed ship in
        /// order to set it up to receive orders (e.g. about to create a new ship at
        /// a star base and it needs orders about where to go).
        /// </summary>
        /// <param name="a_ship">The ship on which to act.</param>
        /// <param name="a_currentActivity">The current activity of the ship.</param>
        /// <param name="a_state">Way past our turn. :)</param>
        public void SelectShipActivity(Ship a_ship, Activity<Ship> a_currentActivity, TurnState a_state)
        {
            // All three arguments are checked before the overlay is built.
            if (a_ship == null)
                throw new System.ArgumentNullException("a_ship");
            if (a_currentActivity == null)
                throw new System.ArgumentNullException("a_currentActivity");
            if (a_state == null)
                throw new System.ArgumentNullException("a_state");

            // Handle standing by activity
            StandingBy standingBy = a_currentActivity as StandingBy;

            // Only a StandingBy activity opens the ship overlay; any other activity leaves the
            // screen unchanged.
            if (standingBy != null)
            {
                var overlay = new ShipOverlay(_systemMap, a_ship, a_state);
                // Only one overlay shows at a time; opening a new one discards whatever overlay
                // was showing.
                Overlays.Children.Clear();
                Overlays.Children.Add(overlay);
            }
        }

        /// <summary>
        /// Uses a read-only Activity to determine if the StarBase is in a position where
        /// it needs to receive orders.
        /// </summary>
        /// <param name="a_starBase">The star base on which to act.</param>
        /// <param name="a_currentActivity">The current activity of the star base.</param>
        /// <param name="a_state">Way past our turn. :)</param>
        public void SelectStarBaseActivity(StarBase a_starBase, Activity<StarBase> a_currentActivity, TurnState a_state)
        {
            // Handle waiting for carrier activity
            StarBaseWaiting waiting = a_currentActivity as StarBaseWaiting;

            // Only a StarBaseWaiting activity opens the star base overlay; these arguments are not
            // checked for null.
            if (waiting != null)
            {
                var overlay = new StarBaseOverlay(_systemMap, a_starBase, a_state);
                Overlays.Children.Clear();
                Overlays.Children.Add(overlay);
            }
        }

        /// <summary>
        /// Allows the UI to take control of presenting a battle to the user through another
        /// overlay that fades in and promises to resolve a battle and give control back to the
        /// TurnState with the updated battle information.
        /// </summary>
        /// <param name="a_location">The location with hostilities.</param>
        /// <param name="a_state">The state making this all possible.</param>
        public void StartBattle(IGameLocation a_location, TurnState a_state)
        {
            // A battle overlay replaces any open order overlay in the same way.
            var overlay = new BattleOverlay(a_location, a_state);
            Overlays.Children.Clear();
            Overlays.Children.Add(overlay);

        }
        #endregion
        #endregion // Methods

    }
}

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Primitives;

namespace EmpireOfSmoke
{
    /// <summary>
    /// A UserControl with markup defined in PlanetSystemControl.xaml.
    /// Represents the PlanetSystem class from the Model namespace in the Silverlight
    /// context.
    /// </summary>
    public partial class PlanetSystemControl : IGameControl
    {
        #region Fields

        /// <summary>
        /// The control owns a Changed subscription on this model, removed again in OnUnloaded so
        /// the model does not keep a dead control alive.
        /// </summary>
        private readonly PlanetSystem _planetSystem;
        /// <summary>
        /// Summed health of every piece in the system, fed to the health indicator; it is replaced
        /// in place so the indicator keeps the same instance.
        /// </summary>
        private readonly ReserveStat _occupantHealths = new ReserveStat();

        #endregion // Fields
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the PlanetSystemControl class, linking to
        /// the passed PlanetSystem as its corresponding Model instance.
        /// </summary>
        /// <param name="a_planetSystem">The Model instance of the PlanetSystem.</param>
        public PlanetSystemControl(PlanetSystem a_planetSystem)
        {
            if (a_planetSystem == null)
                throw new System.ArgumentNullException("a_planetSystem");

            InitializeComponent();

            Width = 20.0;
            Height = 20.0;
            // Wired before subscribing to the model so the unsubscribe path always exists.
            Unloaded += OnUnloaded;

            _planetSystem = a_planetSystem;
            _planetSystem.Changed += OnPlanetSystemChanged;

            Visibility = Visibility.Visible;

            // We only draw health of someone occupying this system.
            LayoutRoot.Children.Add(
                new HealthIndiciator(_occupantHealths)
                {
                    Width = 6,
                    Height = 6,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Bottom
                }
            );

            // Only the image is set at construction; occupants and health stay at their defaults
            // until the model first raises Changed.
            UpdateRace();
        }

        #endregion //Constructor
        #region Methods
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _planetSystem.Changed -= OnPlanetSystemChanged;
        }

        private void OnPlanetSystemChanged(object sender, System.EventArgs e)
        {
            UpdateRace();
            UpdateOccupants();
        }

        private void UpdateRace()
        {
            string imageSourceValue;

            // Systems hidden from the player always show the gray image at half opacity, whoever
            // owns them, so ownership does not leak.
            if (!Game.Current.IsPlayerVisible(_planetSystem))
            {
                imageSourceValue = "/Images/Systems/System.Gray.png";
                PlanetImage.Opacity = 0.5;
            }
            else
            {
                if (_planetSystem.Owner != null)
                {
                    // The owner's Color must name an existing image, e.g. a Color of Red gives
                    // "/Images/Systems/System.Red.png".
                    imageSourceValue = string.Format("/Images/Systems/System.{0}.png", _planetSystem.Owner.Color);
                    PlanetImage.Opacity = 1.0;
                }
                else
                {
                    imageSourceValue = "/Images/Systems/System.Gray.png";
                    PlanetImage.Opacity = 1.0;
                }
            }

            PlanetImage.Source = new BitmapImage(new System.Uri(imageSourceValue, System.UriKind.Relative));
        }

        private void UpdateOccupants()
        {
            // Hidden systems show a full health bar and a "?" instead of a ship count, so neither
            // strength nor numbers are revealed.
            if (!Game.Current.IsPlayerVisible(_planetSystem))
            {
                _occupantHealths.Maximum = 1;
                _occupantHealths.Value = 1;

                Occupants.Visibility = Visibility.Collapsed;
                Question.Visibility = Visibility.Visible;
            }
            else
            {
                Question.Visibility = Visibility.Collapsed;

                // Health sums over all pieces, while the count and colour use ships only, so a
                // system with only a star base shows health but no count.
                var pieces = _planetSystem.GetAllPieces();
                var ships = pieces.OfType<Ship>();

                int shipsCount = ships.Count();

                // Concurrently, calculate the health of the occupants.
                int maximum = pieces.Sum(i => i.Health.Maximum);
                int value = pieces.Sum(i => i.Health.Value);

                // With no pieces, or pieces whose maxima sum to zero, the stat is set to 1 of 1 so
                // Percent does not divide by zero.
                if (maximum == 0)
                {
                    _occupantHealths.Maximum = 1;
                    _occupantHealths.Value = 1;
                }
                else
                {
                    // Maximum is set before Value because the Value setter clamps to the current
                    // Maximum; the other order could cut Value to the old maximum.
                    _occupantHealths.Maximum = maximum;
                    _occupantHealths.Value = value;
                }

                if (shipsCount > 0)
                {
                    Occupants.Visibility = Visibility.Visible;

                    var raceSet = ships.Select(i => i.Race).Distinct();
                    var races = raceSet.ToArray();

                    // One race tints the count in that race's colour; ships of mixed races show it
                    // in white.
                    if (races.Length == 1)
                        Occupants.Foreground = RaceColors.GetRaceBrush(races[0], 0.75, 1.0);
                    else
                        Occupants.Foreground = new SolidColorBrush(Colors.White);

                    Occupants.Text = string.Format("{0}", shipsCount);
                }
                else
                {
                    Occupants.Visibility = Visibility.Collapsed;
                }
            }
        }

        #region IGameControl Implementation
        /// <summary>
        /// Handles the specific requirements for controlling the visual position
        /// on the canvas with respect to its position in the PlanetSystem object
        /// and the target size of the map itself (has to scale with the canvas).
        /// </summary>
        /// <param name="a_targetSize">The size of the map's Rectangle.</param>
        public void Position(Size a_targetSize)
        {
            // Map coordinates span 0 to 150 across and 0 to 100 down and scale to the canvas, e.g.
            // X 75 on a 600 wide canvas gives 300.
            double relativeX = a_targetSize.Width * (_planetSystem.Location.X / 150.0);
            double relativeY = a_targetSize.Height * (_planetSystem.Location.Y / 100.0);

            // Moving back by half the fixed 20 by 20 size centres the control on the system's
            // point.
            relativeY -= 10.0;
            relativeX -= 10.0;

            Canvas.SetTop(this, relativeY);
            Canvas.SetLeft(this, relativeX);
        }
        #endregion
        #endregion // Methods

    }
}

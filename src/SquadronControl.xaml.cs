/*
 * Draws a squadron as a 25 by 25 piece in its race's RaceColors brushes, with a text showing how
 * many members it has and a 6 by 6 HealthIndiciator at the bottom left. The count is refreshed
 * from the squadron's Changed event, which is subscribed in the constructor and removed when the
 * control is unloaded. Position centres the piece on the system where the squadron is standing by,
 * scaled from a 150 by 100 map.
 */
using System;
using System.Windows;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models;
using System.Windows.Controls;
using System.Windows.Media;
using EmpireOfSmoke.Models.Activities;

namespace EmpireOfSmoke
{
    /// <summary>
    /// Control class that represents a squadron of fighters.
    /// </summary>
    public partial class SquadronControl : UserControl, IGamePieceControl, IGameControl
    {
        #region Fields ========================================================

        private readonly Squadron _squadron;

        #endregion

        #region Ctor ==========================================================

        public SquadronControl(Squadron a_squadron)
        {
            if (a_squadron == null)
            { throw new ArgumentNullException("a_squadron"); }
            InitializeComponent();

            Width = 25;
            Height = 25;

            // Save init data
            _squadron = a_squadron;
            // The squadron's event holds a reference to this control until OnUnloaded removes the
            // handler, so a control taken off the map is not kept alive through it.
            _squadron.Changed += OnSquadronChanged;
            Unloaded += OnUnloaded;

            // Visual setup
            Visibility =  Visibility.Visible;
            Body.Fill = RaceColors.GetRaceBrush(_squadron.Race, 0.5);
            Shade.Fill= RaceColors.GetRaceBrush(_squadron.Race, 0.33);
            Fighters.Foreground = RaceColors.GetRaceBrush(_squadron.Race, 0.75);
            Fighters.Text = String.Format("{0}", _squadron.Members.Count);
            LayoutRoot.Children.Add(new HealthIndiciator(_squadron.Health)
                                         {
                                             Width = 6,
                                             Height = 6,
                                             HorizontalAlignment = HorizontalAlignment.Left,
                                             VerticalAlignment = VerticalAlignment.Bottom,
                                         });
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _squadron.Changed -= OnSquadronChanged;
        }

        #endregion

        #region Private Methods ===============================================

		public void Position(Size a_targetSize)
		{
			// Only a StandingBy squadron is moved; while it does anything else, the piece keeps
			// its last place.
			if (_squadron.Activity is StandingBy)
			{
				var activity = _squadron.Activity as StandingBy;
				PlanetSystem system = activity.CurrentSystem;
				double x = (a_targetSize.Width * (system.Location.X / 150)) - (Width / 2);
				double y = (a_targetSize.Height * (system.Location.Y / 100)) - (Height / 2);
				HorizontalAlignment = HorizontalAlignment.Left;
				VerticalAlignment = VerticalAlignment.Top;
				Canvas.SetLeft(this, x);
				Canvas.SetTop(this, y);
			}
		}

        /// <summary>
        /// Rereads the member count on each change, in the same format as the text set in the
        /// constructor.
        /// </summary>
        private void OnSquadronChanged(object sender, EventArgs e)
        {
            Fighters.Text = String.Format("{0}", _squadron.Members.Count);
        }

        #endregion

        #region IGamePieceControl Members =====================================

        public GamePiece Piece
        {
            get { return _squadron; }
        }

        #endregion
	}
}

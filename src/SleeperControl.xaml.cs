/*
 * Draws a sleeper ship as a 25 by 25 piece filled with RaceColors brushes for its race, with a 6
 * by 6 HealthIndiciator at the bottom left. The piece holds only the sleeper it was built for.
 * Position centres it on the map point of the system where the sleeper is standing by, scaled from
 * a 150 by 100 map, and Piece hands the sleeper back to callers through IGamePieceControl.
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
    /// Control class that represents a sleeper ship.
    /// </summary>
    public partial class SleeperControl : UserControl, IGamePieceControl, IGameControl
    {
        #region Fields ========================================================

        private readonly Sleeper _sleeper;

        #endregion

        #region Ctor ==========================================================

        public SleeperControl(Sleeper a_sleeper)
        {
            if (a_sleeper == null)
            { throw new ArgumentNullException("a_sleeper"); }
            InitializeComponent();

            Width = 25;
            Height = 25;

            // Save init data
            _sleeper = a_sleeper;

            // Visual setup
            Visibility =  Visibility.Visible;
            Body.Fill = RaceColors.GetRaceBrush(_sleeper.Race, 0.5);
            Shade.Fill = RaceColors.GetRaceBrush(_sleeper.Race, 0.33);
            LayoutRoot.Children.Add(new HealthIndiciator(_sleeper.Health)
                                         {
                                             Width = 6,
                                             Height = 6,
                                             HorizontalAlignment = HorizontalAlignment.Left,
                                             VerticalAlignment = VerticalAlignment.Bottom,
                                         });
        }

        #endregion

        #region Private Methods ===============================================

		/// <summary>
		/// Scales the system location and subtracts half the 25-pixel size to centre the piece, so
		/// a system at (0, 0) gives x = y = -12.5 for any target size. A sleeper in any activity
		/// other than StandingBy is not moved.
		/// </summary>
		public void Position(Size a_targetSize)
		{
			if (_sleeper.Activity is StandingBy)
			{
				var activity = _sleeper.Activity as StandingBy;
				PlanetSystem system = activity.CurrentSystem;
				double x = (a_targetSize.Width * (system.Location.X / 150)) - (Width / 2);
				double y = (a_targetSize.Height * (system.Location.Y / 100)) - (Height / 2);
				HorizontalAlignment = HorizontalAlignment.Left;
				VerticalAlignment = VerticalAlignment.Top;
				Canvas.SetLeft(this, x);
				Canvas.SetTop(this, y);
			}
		}

        #endregion

        #region IGamePieceControl Members =====================================

        public GamePiece Piece
        {
            get { return _sleeper; }
        }

        #endregion
	}
}

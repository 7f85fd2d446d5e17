/*
 * Draws a fighter as a 25 by 25 piece filled with RaceColors brushes for its race, with a 6 by 6
 * HealthIndiciator in the bottom left corner, and places it on a canvas over the map. Position
 * scales the location of the system where the fighter is standing by from a 150 by 100 map to the
 * size it is given, and the owning overlay calls it again whenever its size changes.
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
    /// Control class that represents a fighter.
    /// </summary>
    public partial class FighterControl : UserControl, IGamePieceControl, IGameControl
    {
        #region Fields ========================================================

        private readonly Fighter _fighter;

        #endregion

        #region Ctor ==========================================================

        public FighterControl(Fighter a_fighter)
        {
            // The fighter is checked before InitializeComponent, so no visual tree is built for a
            // null argument.
            if (a_fighter == null)
            { throw new ArgumentNullException("a_fighter"); }
            InitializeComponent();

            Width = 25;
            Height = 25;

            // Save init data
            _fighter = a_fighter;

            // Visual setup
            Visibility =  Visibility.Visible;
            Body.Fill = RaceColors.GetRaceBrush(_fighter.Race, 0.5);
            Shade.Fill = RaceColors.GetRaceBrush(_fighter.Race, 0.33);
            LayoutRoot.Children.Add(new HealthIndiciator(_fighter.Health)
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
		/// Centres the piece on its system by scaling the location and subtracting half the
		/// 25-pixel size. For a system at (150, 100) and a 600 by 400 target, x = 600 - 12.5 =
		/// 587.5 and y = 400 - 12.5 = 387.5. If the fighter's activity is not StandingBy, nothing
		/// is moved.
		/// </summary>
		public void Position(Size a_targetSize)
		{
			if (_fighter.Activity is StandingBy)
			{
				var activity = _fighter.Activity as StandingBy;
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
            get { return _fighter; }
        }

        #endregion
	}
}

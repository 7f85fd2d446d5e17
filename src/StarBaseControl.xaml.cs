/*
 * Draws a starbase as a 25 by 25 piece in RaceColors brushes for its race, passing 0.75 for the
 * body where the ship pieces pass 0.5, with a 6 by 6 HealthIndiciator at the bottom left. Position
 * centres it on its system's map point, scaled from a 150 by 100 map to the size it is given.
 */
using System;
using System.Windows;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models;
using System.Windows.Controls;
using System.Windows.Media;

namespace EmpireOfSmoke
{
    /// <summary>
    /// Control class that represents a starbase.
    /// </summary>
    public partial class StarBaseControl : UserControl, IGamePieceControl, IGameControl
    {
        #region Fields ========================================================

        private readonly StarBase _starBase;

        #endregion

        #region Ctor ==========================================================

        public StarBaseControl(StarBase a_starBase)
        {
            if (a_starBase == null)
            { throw new ArgumentNullException("a_starBase"); }
            InitializeComponent();

            Width = 25;
            Height = 25;

            // Save init data
            _starBase = a_starBase;

            // Visual setup
            Visibility =  Visibility.Visible;
            Body.Fill = RaceColors.GetRaceBrush(_starBase.Race, 0.75);
            Shade.Fill = RaceColors.GetRaceBrush(_starBase.Race, 0.33);
            LayoutRoot.Children.Add(new HealthIndiciator(_starBase.Health)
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
        /// Unlike the ship pieces, a starbase is placed on every call with no activity check,
        /// because it reads its system directly. A system at (150, 100) on a 300 by 200 target
        /// lands at x = 287.5 and y = 187.5.
        /// </summary>
        public void Position(Size a_targetSize)
        {
            PlanetSystem system = _starBase.System;
            double x = (a_targetSize.Width * (system.Location.X / 150)) - (Width / 2);
            double y = (a_targetSize.Height * (system.Location.Y / 100)) - (Height / 2);
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Canvas.SetLeft(this, x);
            Canvas.SetTop(this, y);
        }

        #endregion

        #region IGamePieceControl Members =====================================

        /// <summary>
        /// Returns the starbase as the GamePiece that other code reads through IGamePieceControl.
        /// </summary>
        public GamePiece Piece
        {
            get { return _starBase; }
        }

        #endregion
    }
}

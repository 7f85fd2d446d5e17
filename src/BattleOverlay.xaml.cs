/*
 * Runs a turn-based battle between the first two races at a game location on a hex grid. The
 * constructor registers every battle piece with a BattleTurnSystem, lays each race out on its own
 * side through BattleRace, then starts the first turn. Each turn, the next piece's race picks an
 * activity through the IUiBattleHarness methods, which add temporary step or target buttons; a
 * click moves or fires, clears those buttons and calls EndTurn, which queues the next
 * StartNextTurn on the dispatcher. Once at most one race still has live pieces, the overlay hides
 * and the outer TurnState is ended.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using EmpireOfSmoke;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Models.Awards;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models.Battle;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke
{
    /// <summary>
    /// Treats a piece as able to take battle turns only while it exists and is not dead.
    /// </summary>
    internal class GamePieceInfoProvider : ITargetInfoProvider<GamePiece>
    {
        #region ITargetInfoProvider<GamePiece> Members

        public bool IsActive(GamePiece a_target)
        {
            if (a_target == null)
                return false;

            return !a_target.IsDead;
        }

        #endregion
    }

    /// <summary>
    /// Holds one race's battle pieces and lays them out on one side of the hex grid.
    /// </summary>
    internal class BattleRace
    {
        private readonly Race                       _race;
        private readonly IEnumerable<GamePiece>     _pieces;

        public BattleRace(Race a_race, IEnumerable<GamePiece> a_pieces)
        {
            if (a_race == null)
                throw new ArgumentNullException("a_race");

            if (a_pieces == null)
                throw new ArgumentNullException("a_pieces");

            var newPieces = new List<GamePiece>();

            // Pieces are expanded into their battle pieces, so a squadron fights as its fighters.
            newPieces.AddRange(a_pieces.SelectMany(piece => piece.BattlePieces));

            _race   = a_race;
            _pieces = newPieces;
        }

        public IEnumerable<GamePiece> Pieces
        {
            // Filtered each time it is read, so pieces that die drop out without any update step.
            get { return _pieces.Where(IsAvailable); }
        }

        private bool IsAvailable(GamePiece a_gamePiece)
        {
            if (a_gamePiece.IsDead)
                return false;

            return true;
        }

        /// <summary>
        /// Puts the starbase in the middle row at column 5, or at Columns - 5 on the right, then
        /// fans fighters and then sleepers out alternately above and below the middle row, highest
        /// health first. With 10 rows and no starbase the rows run 5, 4, 6, 3, 7, 2, 8, 1, 9, 0;
        /// the next step reaches row 10, so placement restarts at row 5 one column nearer the
        /// side's edge.
        /// </summary>
        public void PlacePieces(HexGrid a_grid, GridSide a_side)
        {
            var columns = a_grid.Columns;
            var rows = a_grid.Rows;

            var starBase    = Pieces.OfType<StarBase>().FirstOrDefault();
            var sleepers    = Pieces.OfType<Sleeper>().ToArray();
            var fighters    = Pieces.OfType<Fighter>().ToArray();

            var col         = 5;

            if (a_side == GridSide.Right)
                col = columns - 5;

            int middleRow;
            var row     = middleRow = (int)Math.Floor(rows / 2.0);
            var rowAdd  = 1;
            var upwards = true;

            // Place starbase

            if (starBase != null)
            {
                var starBaseControl = new StarBaseControl(starBase);

                HexGrid.SetLocation(starBaseControl, new HexLocation(col, row));

                AddPiece(a_grid, starBaseControl);

                // After the starbase the first fighter sits one row above it, the next one below.
                row -= rowAdd++;
                upwards = false;
            }

            // Place fighters

            foreach (var fighter in fighters.OrderByDescending(i => i.Health.Value))
            {
                var control = new FighterControl(fighter);

                HexGrid.SetLocation(control, new HexLocation(col, row));

                AddPiece(a_grid, control);

                if (upwards)
                {
                    row -= rowAdd++;
                }
                else
                {
                    row += rowAdd++;
                }

                upwards = !upwards;

                // When the fan leaves the grid, the next column back toward this side's edge is
                // started from the middle, fanning out afresh.
                if (row < 0 || row >= a_grid.Rows)
                {
                    col  += a_side == GridSide.Left ? -1 : 1; 
                    row   = middleRow;
                    rowAdd  = 1;
                    upwards = true;
                }
            }

            // Place sleepers

            col     += a_side == GridSide.Left ? -1 : 1;
            // Sleepers start one column behind the fighters' last column, fanning out from the
            // middle row again.
            row     = middleRow;
            rowAdd  = 1;
            upwards = true;

            foreach (var sleeper in sleepers.OrderByDescending(i => i.Health.Value))
            {
                var control = new SleeperControl(sleeper);

                HexGrid.SetLocation(control, new HexLocation(col, row));

                AddPiece(a_grid, control);

                if (upwards)
                {
                    row -= rowAdd++;
                }
                else
                {
                    row += rowAdd++;
                }

                upwards = !upwards;

                if (row < 0 || row >= a_grid.Rows)
                {
                    col  += a_side == GridSide.Left ? -1 : 1; 
                    row   = middleRow;
                    rowAdd  = 1;
                    upwards = true;
                }
            }
        }

        /// <summary>
        /// Pieces sit at z-index 2 and ignore hit testing, so they never take mouse input
        /// themselves.
        /// </summary>
        private static void AddPiece(HexGrid a_grid, UIElement a_control)
        {
            Canvas.SetZIndex(a_control, 2);
            a_control.IsHitTestVisible = false;

            a_grid.Children.Add(a_control);
        }
    }

    public partial class BattleOverlay : UserControl, IUiBattleHarness
    {
        #region Instance methods

        /// <summary>
        /// Only the first two races returned by the location take part, the first placed on the
        /// left and the second on the right. Each piece's battle pieces are registered with the
        /// turn system here, and BattleRace expands the same pieces again for placement and
        /// liveness.
        /// </summary>
        public BattleOverlay(IGameLocation a_location, TurnState a_state)
        {
            if (a_location == null)
                throw new ArgumentNullException("a_location");

            if (a_state == null)
                throw new ArgumentNullException("a_state");

            _turnSystem = new BattleTurnSystem<GamePiece>(new GamePieceInfoProvider());
            _state      = a_state;

            InitializeComponent();

            var races = a_location.GetRaces().ToArray();

            // With no races there is nothing to fight, so the battle ends at once and no turn is
            // started.
            if (races.Length < 1)
            {
                EndBattle();
                return;
            }

            var side = GridSide.Left;

            foreach (var race in a_location.GetRaces().Take(2))
            {
                var pieces = a_location.GetPieces(race).ToArray();

                foreach (var gamePiece in pieces)
                {
                    foreach (var piece in gamePiece.BattlePieces)
                        _turnSystem.RegisterTarget(piece);
                }

                var battleRace = new BattleRace(race, pieces);

                battleRace.PlacePieces(Hex, side);

                side = GridSide.Right;
                _battleRaces.Add(battleRace);
            }

            StartNextTurn();
        }

        #endregion
        #region IUiBattleHarness

        public EmpireOfSmoke.Contracts.IBattleMap BattleMap
        {
            get { return Hex; }
        }

        public IEnumerable<GamePiece> Pieces
        {
            get { return _battleRaces.SelectMany(race => race.Pieces); }
        }

        public void MoveTo(GamePiece a_piece, HexLocation a_location)
        {
            BattleMap.SetPieceLocation(a_piece, a_location);
        }

        public void FireAt(GamePiece a_piece, GamePiece a_target)
        {
            var pieceControl  = Hex.GetPieceControl(a_piece)  as FrameworkElement;
            var targetControl = Hex.GetPieceControl(a_target) as FrameworkElement;

            // If either piece has no control on the grid, nothing is drawn and no damage is dealt.
            if (pieceControl == null || targetControl == null)
                return;

            var pieceBounds   = HexGrid.GetBounds(pieceControl);
            var targetBounds  = HexGrid.GetBounds(targetControl);

            // The fire line runs between the centres of the two pieces' bounds.
            var firePoint     = new Point((pieceBounds.Left  + pieceBounds.Right)  / 2.0, (pieceBounds.Top  + pieceBounds.Bottom)  / 2.0);
            var targetPoint   = new Point((targetBounds.Left + targetBounds.Right) / 2.0, (targetBounds.Top + targetBounds.Bottom) / 2.0);

            FireLine.Data = new LineGeometry()
            {
                StartPoint = firePoint,
                EndPoint   = targetPoint,
            };

            // Damage is the attacker's augmented firing strength, taken straight off the target's
            // health value.
            a_target.Health.Value -= a_piece.AugmentFiringStrength();

            AnimateFire();
        }

        private void AnimateFire()
        {
            FireStoryboard.Begin();
        }

        public void EndTurn()
        {
            // Queued on the dispatcher so the next turn starts after the current click or
            // selection call has returned, not nested inside it.
            Dispatcher.BeginInvoke(new Action(StartNextTurn));
        }

        /// <summary>
        /// Offers the ship each hex it can reach with its augmented speed and each enemy within its
        /// augmented firing distance; every button is a temporary grid child that ClearTemporary
        /// removes once one is clicked.
        /// </summary>
        public void SelectShipActivity(Ship a_ship)
        {
            var locations = Hex.GetStepLocations(a_ship, a_ship.AugmentSpeed());

            // Add locations for stepping action

            foreach (var stepLocation in locations)
            {
                var stepButton = new StepButton(b => OnStepButtonClicked(a_ship, stepLocation));

                HexGrid.SetLocation(stepButton, stepLocation);

                Hex.AddTemporaryChild(stepButton);
            }

            // Add targets for shooting action

            var targets = Hex.GetPiecesWithinRange(a_ship, a_ship.AugmentFiringDistance())
                             .Where(piece => piece.Race != a_ship.Race);

            foreach (var target in targets)
            {
                var targetButton = new TargetButton(b => OnTargetButtonClicked(a_ship, target));

                HexGrid.SetLocation(targetButton, Hex.GetPieceLocation(target));

                Hex.AddTemporaryChild(targetButton);
            }
        }

        /// <summary>
        /// A starbase can only fire; when no enemy is in range the turn is ended at once and no
        /// buttons are added.
        /// </summary>
        public void SelectStarBaseActivity(StarBase a_starBase)
        {
            var targets = Hex.GetPiecesWithinRange(a_starBase, a_starBase.AugmentFiringDistance())
                             .Where(piece => piece.Race != a_starBase.Race);

            // Add targets for StarBase

            if (!targets.Any())
                EndTurn();

            foreach (var target in targets)
            {
                var targetButton = new TargetButton(b => OnTargetButtonClicked(a_starBase, target));

                HexGrid.SetLocation(targetButton, Hex.GetPieceLocation(target));

                Hex.AddTemporaryChild(targetButton);
            }
        }

        #endregion
        #region Instance methods

        private void StartNextTurn()
        {
            // A race counts only while it has a live piece; one or none left means the battle is
            // over.
            var raceCount = _battleRaces.Count(i => i.Pieces.Any());

            if (raceCount <= 1)
            {
                EndBattle();
                return;
            }

            var next  = _turnSystem.GetNextTarget();

            // The piece's own race decides what it does, calling back into this harness.
            next.Race.SelectBattleActivity(next, this);
        }

        private void EndBattle()
        {
            Visibility = Visibility.Collapsed;

            // Hands control back by ending the TurnState passed to the constructor.
            _state.EndTurn();
        }

        private void OnTargetButtonClicked(GamePiece a_piece, GamePiece a_target)
        {
            FireAt(a_piece, a_target);
            Hex.ClearTemporary();

            // A one-shot timer: the next turn starts half a second after the shot, once the fire
            // storyboard has been started.
            var timer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(0.5),
            };

            timer.Tick += (sender, args) =>
            {
                timer.Stop();
                EndTurn();
            };

            timer.Start();
        }

        private void OnStepButtonClicked(GamePiece a_piece, HexLocation a_stepLocation)
        {
            MoveTo(a_piece, a_stepLocation);
            Hex.ClearTemporary();

            // Unlike firing, moving ends the turn at once without the half-second delay.
            EndTurn();
        }

        #endregion

        private readonly BattleTurnSystem<GamePiece>    _turnSystem;
        private readonly TurnState                      _state;

        /// <summary>
        /// In placement order: the left-side race first.
        /// </summary>
        private readonly List<BattleRace>               _battleRaces = new List<BattleRace>();
    }
}

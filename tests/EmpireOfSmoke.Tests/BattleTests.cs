/*
 * Tests the battle layer in layers: hex coordinate geometry, HexGrid queries over placed piece
 * controls, the round-robin BattleTurnSystem, BattleRace placement, one whole squadron battle run
 * through the game, and the AiController's battle moves recorded by a logging harness. Pieces
 * reach a grid through Place, which wraps each piece in its control, sets the attached HexGrid
 * location and adds the control to the grid's children. The grid queries then work on those
 * children. xUnit makes a new instance for each test, so every test gets its own races and 10×10
 * grid, while the system is shared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Models.Activities;
using EmpireOfSmoke.Models.Battle;
using EmpireOfSmoke.Services;
using Xunit;

namespace EmpireOfSmoke.Tests
{
    /// <summary>
    /// The hex map, battle turns, placement and the controllers' battle moves.
    /// </summary>
    public class BattleTests
    {
        /// <summary>
        /// This system is only passed to piece constructors, so one static instance serves every
        /// test.
        /// </summary>
        private static readonly PlanetSystem s_system = new PlanetSystem(new SystemMap(0), new Point());
        private readonly Race _red = new Race(new AiController(), RaceColor.Red);
        private readonly Race _green = new Race(new AiController(), RaceColor.Green);
        private readonly HexGrid _grid = new HexGrid { Columns = 10, Rows = 10 };

        /// <summary>
        /// Picks the control by piece type, and any piece that is neither a StarBase nor a Sleeper
        /// is cast to Fighter. It returns the piece itself so that calls can be nested.
        /// </summary>
        private TPiece Place<TPiece>(TPiece a_piece, HexLocation a_location) where TPiece : GamePiece
        {
            UIElement control = a_piece is StarBase ? new StarBaseControl(a_piece as StarBase)
                : a_piece is Sleeper ? (UIElement)new SleeperControl(a_piece as Sleeper)
                : new FighterControl(a_piece as Fighter);
            HexGrid.SetLocation(control, a_location);
            _grid.Children.Add(control);
            return a_piece;
        }

        /// <summary>
        /// The three numbers are X, Y and Z of a HexLocation. The two-argument tests below show
        /// that the column is 2X+Z.
        /// </summary>
        private Fighter Fighter(Race a_race, int a_x, int a_y, int a_z)
        {
            return Place(new Fighter(a_race, s_system), new HexLocation(a_x, a_y, a_z));
        }

        [Fact]
        public void HexLocation_NeighboursOfBothParitiesAreOneStepAwayAtTheirBearings_ColumnsKeepTheirParity()
        {
            // Both parities of column are checked: Z 0 and Z 1 give the same X but a half-row
            // offset.
            foreach (var location in new[] { new HexLocation(2, 2, 0), new HexLocation(2, 2, 1) })
            {
                var neighbours = new[] { location.Up, location.Down, location.UpLeft, location.DownLeft, location.UpRight, location.DownRight };
                Assert.All(neighbours, neighbour => Assert.Equal(1, location.GetDistance(neighbour)));
                // Bearings are in degrees with Y growing downwards, so Up is -90 and DownRight is
                // 30. They are rounded to 6 places before comparison.
                Assert.Equal(new[] { -90.0, 90, -150, 150, -30, 30 }, neighbours.Select(neighbour => System.Math.Round(location.GetAngle(neighbour), 6)));
                Assert.Equal(6, neighbours.Distinct().Count());
                Assert.DoesNotContain(location, neighbours);
            }
            // (0,0,0) and (2,0,0) are columns 0 and 4 of the same row, hence four steps apart.
            Assert.Equal(4, new HexLocation(0, 0, 0).GetDistance(new HexLocation(2, 0, 0)));
            // The two-argument form takes a column and splits it. Column 4 gives X 2, Z 0, and
            // column 5 gives X 2, Z 1.
            Assert.Equal(new HexLocation(2, 3, 0), new HexLocation(4, 3));
            Assert.Equal(new HexLocation(2, 3, 1), new HexLocation(5, 3));
        }

        [Fact]
        public void HexGrid_RangeAndClosest_ExcludeSelfAndDead_NearestFirst()
        {
            // Enemies are placed 1, 2 and 4 cells straight up. The killed fighter sits in column 3
            // beside the piece and must appear in neither result. Range 2 drops the far one, and
            // the closest list keeps all live pieces, ordered by distance.
            var piece = Fighter(_red, 2, 4, 0);
            var near = Fighter(_green, 2, 3, 0);
            var middle = Fighter(_green, 2, 2, 0);
            var far = Fighter(_green, 2, 0, 0);
            Fighter(_green, 1, 4, 1).Kill();

            Assert.Equal(new GamePiece[] { near, middle }, _grid.GetPiecesWithinRange(piece, 2));
            Assert.Equal(new GamePiece[] { near, middle, far }, _grid.GetClosestPieces(piece));
        }

        [Fact]
        public void HexGrid_AngleArc_CrossesTheSeam()
        {
            // Seen from column 4, the left enemy is at bearing 180, the right one at 0 and the
            // upper one at -90. An arc centred on 170 has to reach past the ±180 seam to catch the
            // left enemy.
            var piece = Fighter(_red, 2, 4, 0);
            var left = Fighter(_green, 0, 4, 0);
            var right = Fighter(_green, 4, 4, 0);
            Fighter(_green, 2, 1, 0);

            Assert.Equal(new GamePiece[] { left }, _grid.GetPiecesWithinAngle(piece, 170, 40));
            Assert.Equal(new GamePiece[] { right }, _grid.GetPiecesWithinAngle(piece, 0, 40));
        }

        [Fact]
        public void HexGrid_MeasuredWithAnOpenHeight_WantsTheScaledGridHeight()
        {
            // The width is fixed at 155 and the height is left open. The grid's wanted height is
            // asserted as 10·(10√3 + √3/2), about 181.865, to 6 decimal places.
            _grid.Measure(new Size(155, double.PositiveInfinity));
            Assert.Equal(155, _grid.DesiredSize.Width);
            Assert.Equal(10 * (10 * System.Math.Sqrt(3) + System.Math.Sqrt(3) / 2), _grid.DesiredSize.Height, 6);
        }

        [Fact]
        public void HexGrid_Steps_AreFreeCellsInReach_FarthestAndClosestPickTheEnds()
        {
            // A friendly fighter holds the Up cell, so only five of the six neighbours are steps.
            // The enemy is 4 up. With Up blocked, the best free step stays at distance 4, and the
            // worst (Down) reaches 5.
            var location = new HexLocation(2, 4, 0);
            var piece = Fighter(_red, 2, 4, 0);
            Fighter(_red, 2, 3, 0);
            var enemy = Fighter(_green, 2, 0, 0);

            var steps = _grid.GetStepLocations(piece, 1).ToArray();
            Assert.True(new HashSet<HexLocation>(new[] { location.Down, location.UpLeft, location.DownLeft, location.UpRight, location.DownRight }).SetEquals(steps));
            Assert.Equal(5, steps.Length);
            var enemyAt = _grid.GetPieceLocation(enemy);
            Assert.Equal(4, _grid.GetStepClosestTo(piece, 1, enemy).GetDistance(enemyAt));
            Assert.Equal(5, _grid.GetStepFarthestFrom(piece, 1, enemy).GetDistance(enemyAt));
            // A piece that was never placed has no location and gives null.
            Assert.Null(_grid.GetPieceLocation(new Fighter(_red, s_system)));
        }

        /// <summary>
        /// Test double for the turn system: a target is active unless its name is in Inactive, and
        /// the test edits that set between calls.
        /// </summary>
        private class Activity : ITargetInfoProvider<string>
        {
            public readonly HashSet<string> Inactive = new HashSet<string>();

            public bool IsActive(string a_target)
            {
                return !Inactive.Contains(a_target);
            }
        }

        [Fact]
        public void BattleTurnSystem_RoundRobinSkipsInactive_NoneActiveGivesNone_RemovalKeepsTheOrder()
        {
            var activity = new Activity();
            var turns = new BattleTurnSystem<string>(activity);
            foreach (var target in new[] { "a", "b", "c" })
                turns.RegisterTarget(target);

            // After registering a, b and c, the first call yields b, and the order then wraps
            // round to a.
            Assert.Equal(new[] { "b", "c", "a", "b" }, Enumerable.Range(0, 4).Select(i => turns.GetNextTarget()));
            activity.Inactive.Add("c");
            // With c inactive, it is passed over without breaking the rotation.
            Assert.Equal(new[] { "a", "b", "a" }, Enumerable.Range(0, 3).Select(i => turns.GetNextTarget()));
            activity.Inactive.UnionWith(new[] { "a", "b" });
            // When every target is inactive the system returns null rather than looping.
            Assert.Null(turns.GetNextTarget());

            activity.Inactive.Clear();
            turns.UnregisterTarget("a");
            // Unregistering a leaves b and c in their original order.
            Assert.Equal(new[] { "b", "c" }, Enumerable.Range(0, 2).Select(i => turns.GetNextTarget()));
        }

        [Fact]
        public void BattleRace_PlacesSidesApartWithNoTwoPiecesOnACell_FullColumnsFanOutAgain()
        {
            // Fifteen red pieces go on the left of a 20×11 grid and one green fighter goes on the
            // right. Row 5 is the middle of 11 rows.
            var grid = new HexGrid { Columns = 20, Rows = 11 };
            var pieces = new GamePiece[] { new StarBase(_red, s_system), new Sleeper(_red, s_system), new Sleeper(_red, s_system) }
                .Concat(Enumerable.Range(0, 12).Select(i => new Fighter(_red, s_system))).ToArray();
            var enemy = new Fighter(_green, s_system);

            new BattleRace(_red, pieces).PlacePieces(grid, GridSide.Left);
            new BattleRace(_green, new[] { enemy }).PlacePieces(grid, GridSide.Right);

            var locations = pieces.Concat(new[] { enemy }).Select(grid.GetPieceLocation).ToArray();
            Assert.DoesNotContain(null, locations);
            Assert.Equal(locations.Length, locations.Distinct().Count());
            // The star base, first in the list, takes column 5 of the middle row (X 2, Z 1).
            Assert.Equal(new HexLocation(5, 5), locations[0]);
            // 2X+Z is the column. All red pieces stay within columns 3 to 5 even though they
            // outnumber the cells of one column.
            Assert.All(locations.Take(pieces.Length), location => Assert.InRange(2 * location.X + location.Z, 3, 5));
            Assert.Equal(new HexLocation(15, 5), grid.GetPieceLocation(enemy));
        }

        [Fact]
        public void Battle_ASquadronFightsThroughItsFightersToTheEnd()
        {
            // Runs through the real game. races[0] and races[1] are two different computer owners,
            // so the squadron's members and the lone enemy fight each other in a system with no
            // owner or pieces.
            var page = Play.Start();
            var system = GameTests.Unowned;
            var races = Game.Current.SystemMap.Systems.Select(s => s.Owner).Where(r => r != null && r != Game.Current.PlayerRace).ToArray();
            var members = new[] { Game.Current.CreateFighter(races[0], system), Game.Current.CreateFighter(races[0], system) };
            var squadron = Game.Current.CreateSquadron(races[0], system, members);
            foreach (var member in members)
                member.ChangeActivity(new InSquadron(squadron));
            var enemy = Game.Current.CreateFighter(races[1], system);
            var state = new TurnState();

            Game.Current.StartBattle(system, state);
            var overlay = page.Overlays.Children.OfType<BattleOverlay>().Single();
            // The squadron is not drawn as one piece: each member gets its own control on the
            // battle hex.
            Assert.All(members, member => Assert.NotNull(overlay.Hex.GetPieceControl(member)));
            Play.Until(() => state.Ended);

            Assert.True(enemy.IsDead);
            // At least one member must have taken damage, which shows that the enemy fired back
            // before dying.
            Assert.Contains(members, member => member.Health.Value < 100);
            Play.End();
        }

        /// <summary>
        /// Records each call the AI makes in Log. MoveTo really moves the piece on the grid so the
        /// AI's next call sees the new cell, while FireAt only logs and deals no damage.
        /// </summary>
        internal class Harness : IUiBattleHarness
        {
            public readonly List<string> Log = new List<string>();
            public HexGrid Grid;

            public IBattleMap BattleMap { get { return Grid; } }
            public IEnumerable<GamePiece> Pieces { get { return null; } }
            public void MoveTo(GamePiece a_piece, HexLocation a_location) { Grid.SetPieceLocation(a_piece, a_location); Log.Add("move"); }
            public void FireAt(GamePiece a_piece, GamePiece a_target) { Log.Add("fire"); }
            public void EndTurn() { Log.Add("end"); }
            public void SelectShipActivity(Ship a_ship) { Log.Add("ship"); }
            public void SelectStarBaseActivity(StarBase a_starBase) { Log.Add("base"); }
        }

        [Fact]
        public void AiBattleMoves_SleeperFleesOnlyNear_FighterFiresInRangeElseCloses_StarBaseFiresOrWaits()
        {
            var harness = new Harness { Grid = _grid };
            var ai = new AiController();
            var sleeper = Place(new Sleeper(_red, s_system), new HexLocation(2, 4, 0));
            var enemy = Fighter(_green, 2, 0, 0);

            // The enemy 4 cells away is not near enough to scare the sleeper, so the AI only ends
            // the turn. At 2 cells the sleeper moves off to distance 3, then ends its turn.
            ai.SelectBattleActivity(sleeper, harness);
            _grid.SetPieceLocation(enemy, new HexLocation(2, 2, 0));
            ai.SelectBattleActivity(sleeper, harness);
            Assert.Equal(new[] { "end", "move", "end" }, harness.Log);
            Assert.Equal(3, _grid.GetPieceLocation(sleeper).GetDistance(_grid.GetPieceLocation(enemy)));

            harness.Log.Clear();
            var fighter = Fighter(_red, 2, 8, 0);
            // The fighter starts 6 cells from the enemy and first closes to 4. On its second call
            // it fires.
            ai.SelectBattleActivity(fighter, harness);
            Assert.Equal(4, _grid.GetPieceLocation(fighter).GetDistance(_grid.GetPieceLocation(enemy)));
            ai.SelectBattleActivity(fighter, harness);
            var starBase = Place(new StarBase(_green, s_system), new HexLocation(4, 9, 0));
            // The green star base fires at a red piece in reach. Moved to (9,9,0) with the sleeper
            // dead, it has no target and only ends its turn, giving the final "end".
            ai.SelectBattleActivity(starBase, harness);
            _grid.SetPieceLocation(starBase, new HexLocation(9, 9, 0));
            sleeper.Kill();
            ai.SelectBattleActivity(starBase, harness);
            Assert.Equal(new[] { "move", "end", "fire", "end", "fire", "end", "end" }, harness.Log);
        }
    }
}

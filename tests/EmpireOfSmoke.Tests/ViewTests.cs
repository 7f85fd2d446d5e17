/*
 * Tests of three views: the order buttons ShipOverlay offers a ship, how PlanetSystemControl hides
 * systems the player cannot see, and how WormholeControl sizes and places its line. The first two
 * run inside a live game from Play.Start and use the shared GameTests systems. The wormhole test
 * builds lone systems on an empty map.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Models.Activities;
using EmpireOfSmoke.Services;
using Xunit;

namespace EmpireOfSmoke.Tests
{
    /// <summary>
    /// The order buttons each ship is offered, fog of war on the map and wormhole lines.
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// Returns the visibility of Land, StartSquadron, JoinSquadron and WaitForMembers, in that
        /// order, for a fresh overlay.
        /// </summary>
        private static Visibility[] Orders(Ship a_ship)
        {
            var overlay = new ShipOverlay(Game.Current.SystemMap, a_ship, new TurnState());
            return new[] { overlay.Land.Visibility, overlay.StartSquadron.Visibility, overlay.JoinSquadron.Visibility, overlay.WaitForMembers.Visibility };
        }

        [Fact]
        public void ShipOverlay_OffersLandStartJoinAndWaitOnlyWhereTheyApply()
        {
            Play.Start();
            var player = Game.Current.PlayerRace;
            var home = GameTests.Home;
            var unowned = GameTests.Unowned;
            const Visibility on = Visibility.Visible, off = Visibility.Collapsed;

            // A sleeper is offered Land only on an unowned system. A fighter can start a squadron
            // at home but not on an unowned system.
            Assert.Equal(new[] { on, off, off, off }, Orders(Game.Current.CreateSleeper(player, unowned)));
            Assert.Equal(new[] { off, off, off, off }, Orders(Game.Current.CreateSleeper(player, home)));
            var fighter = Game.Current.CreateFighter(player, home);
            Assert.Equal(new[] { off, on, off, off }, Orders(fighter));
            Assert.Equal(new[] { off, off, off, off }, Orders(Game.Current.CreateFighter(player, unowned)));

            // Once one squadron exists at home, the lone fighter is offered Join instead of Start,
            // and the squadron is offered Wait.
            var squadron = Game.Current.CreateSquadron(player, home, Game.Current.CreateFighter(player, home));
            Assert.Equal(new[] { off, off, on, off }, Orders(fighter));
            Assert.Equal(new[] { off, off, off, on }, Orders(squadron));

            // Waiting asks for one member more than the squadron has, and never fewer than 3.
            new ShipOverlay(Game.Current.SystemMap, squadron, new TurnState()).WaitForMembers.RaiseClick();
            // The squadron starts with one member, so the target is max(1 + 1, 3) = 3. At two
            // members it keeps waiting, and at three it switches to StandingBy.
            squadron.AddMember(Game.Current.CreateFighter(player, home));
            squadron.Activity.Act(squadron, new TurnState());
            Assert.IsType<WaitForMembers>(squadron.Activity);
            squadron.AddMember(Game.Current.CreateFighter(player, home));
            squadron.Activity.Act(squadron, new TurnState());
            Assert.IsType<StandingBy>(squadron.Activity);

            // A second squadron at home removes Join from the fighter and Wait from the first
            // squadron.
            Game.Current.CreateSquadron(player, home, Game.Current.CreateFighter(player, home));
            Assert.Equal(new[] { off, off, off, off }, Orders(fighter));
            Assert.Equal(new[] { off, off, off, off }, Orders(squadron));

            var state = new TurnState();
            // Choosing Defend sets the activity and ends the turn through the state handed to the
            // overlay.
            new ShipOverlay(Game.Current.SystemMap, fighter, state).DefendSystem.RaiseClick();
            Assert.IsType<DefendingSystem>(fighter.Activity);
            Assert.True(state.Ended);
            Play.End();
        }

        [Fact]
        public void PlanetSystemControl_HidesWhatThePlayerCannotSee()
        {
            Play.Start();
            // A computer fighter on a hidden system checks that its occupants stay hidden. Refresh
            // applies visibility to controls created before it.
            var hidden = Game.Current.SystemMap.Systems.First(system => !Game.Current.IsPlayerVisible(system));
            var neighbour = Game.Current.SystemMap.GetConnectedSystems(GameTests.Home).First(system => system.Owner == null);
            Game.Current.CreateFighter(GameTests.Computer, hidden);
            var hiddenControl = new PlanetSystemControl(hidden);
            var neighbourControl = new PlanetSystemControl(neighbour);
            var homeControl = new PlanetSystemControl(GameTests.Home);

            Game.Current.Refresh();
            // A hidden system shows the question mark, hides occupants and draws the planet at
            // half opacity. A visible unowned neighbour shows the gray image, and the player's
            // home shows the blue one.
            Assert.Equal(Visibility.Visible, hiddenControl.Question.Visibility);
            Assert.Equal(Visibility.Collapsed, hiddenControl.Occupants.Visibility);
            Assert.Equal(0.5, hiddenControl.PlanetImage.Opacity);
            Assert.Equal(Visibility.Collapsed, neighbourControl.Question.Visibility);
            Assert.Equal(1.0, neighbourControl.PlanetImage.Opacity);
            Assert.Equal("/Images/Systems/System.Gray.png", ((BitmapImage)neighbourControl.PlanetImage.Source).UriSource.OriginalString);
            Assert.Equal("/Images/Systems/System.Blue.png", ((BitmapImage)homeControl.PlanetImage.Source).UriSource.OriginalString);
            Play.End();
        }

        /// <summary>
        /// Builds a wormhole between two points on an empty map and places its control within a 150
        /// × 100 area.
        /// </summary>
        private static WormholeControl Line(double a_x1, double a_y1, double a_x2, double a_y2)
        {
            var map = new SystemMap(0);
            var control = new WormholeControl(new Wormhole(map, new PlanetSystem(map, new Point(a_x1, a_y1)), new PlanetSystem(map, new Point(a_x2, a_y2))));
            control.Position(new Size(150, 100));
            return control;
        }

        [Fact]
        public void WormholeControl_BuffersNarrowSpansAndInsetsDiagonals()
        {
            // A straight span has zero width or height, so it is widened to 5 and the line runs
            // through the middle at 2.5.
            var vertical = Line(10, 10, 10, 50);
            Assert.Equal(new[] { 5.0, 40.0 }, new[] { vertical.Width, vertical.Height });
            Assert.Equal(new[] { 2.5, 2.5 }, new[] { vertical.Line.X1, vertical.Line.X2 });

            var horizontal = Line(10, 10, 60, 10);
            Assert.Equal(new[] { 50.0, 5.0 }, new[] { horizontal.Width, horizontal.Height });
            Assert.Equal(new[] { 2.5, 2.5 }, new[] { horizontal.Line.Y1, horizontal.Line.Y2 });

            // The 30 × 40 diagonal is 50 long and is inset by 15 from each end along direction
            // (0.6, 0.8). That gives (9, 12) and (30 − 9, 40 − 12) = (21, 28). Rounding absorbs
            // floating-point error.
            var rising = Line(10, 10, 40, 50);
            Assert.Equal(new[] { 9.0, 12.0, 21.0, 28.0 }, new[] { rising.Line.X1, rising.Line.Y1, rising.Line.X2, rising.Line.Y2 }.Select(v => System.Math.Round(v, 6)));
            var falling = Line(10, 50, 40, 10);
            Assert.Equal(new[] { 9.0, 28.0, 21.0, 12.0 }, new[] { falling.Line.X1, falling.Line.Y1, falling.Line.X2, falling.Line.Y2 }.Select(v => System.Math.Round(v, 6)));
        }
    }
}

/*
 * Plays the game end to end, one behaviour per test. Each test begins with Play.Start, acts
 * through page buttons, overlays or Game.Current, waits with Play.Until for a condition, and
 * closes with Play.End. Home, Computer and Unowned look systems up on Game.Current's map, so they
 * only work between Start and End. Scaled and Near turn a system's map position into an expected
 * on-screen centre and compare it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Models.Activities;
using EmpireOfSmoke.Models.Awards;
using EmpireOfSmoke.Services;
using Xunit;

namespace EmpireOfSmoke.Tests
{
    /// <summary>
    /// One short test of each thing the game does, played through the page as the host plays it.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Single throws unless the player owns exactly one system.
        /// </summary>
        internal static PlanetSystem Home
        {
            get { return Game.Current.SystemMap.Systems.Single(system => system.Owner == Game.Current.PlayerRace); }
        }

        /// <summary>
        /// Gives the owner of the first system owned by another race. Which computer race that is
        /// depends on the map's order.
        /// </summary>
        internal static Race Computer
        {
            get { return Game.Current.SystemMap.Systems.First(system => system.Owner != null && system.Owner != Game.Current.PlayerRace).Owner; }
        }

        /// <summary>
        /// The first system with no owner and no pieces, used as an empty place to stage battles or
        /// landings.
        /// </summary>
        internal static PlanetSystem Unowned
        {
            get { return Game.Current.SystemMap.Systems.First(system => system.Owner == null && !Game.Current.GetLocalPieces(system).Any()); }
        }

        [Fact]
        public void NewGame_BuildsMapWithThreeHomeStarBasesOnTheCanvas()
        {
            var page = Play.Start();
            var map = Game.Current.SystemMap;

            Assert.NotEmpty(map.Systems);
            Assert.NotEmpty(map.Wormholes);
            var owners = map.Systems.Where(system => system.Owner != null).ToArray();
            // Three distinct owners means the player plus two computer races.
            Assert.Equal(3, owners.Select(system => system.Owner).Distinct().Count());
            Assert.All(owners, system => Assert.Single(Game.Current.GetLocalPieces(system).OfType<StarBase>()));
            Assert.Equal(map.Systems.Count, page.MapRectangle.Children.OfType<PlanetSystemControl>().Count());
            Assert.Equal(map.Wormholes.Count, page.MapRectangle.Children.OfType<WormholeControl>().Count());
            var bonus = Home.OccupyBonus;
            // The only window expected at the start is the one named after the home system's
            // occupy bonus, or none when home has no bonus.
            Assert.Equal(bonus == null ? new object[0] : new object[] { bonus.Name }, PluginWindow.TakeOpenedWindows().Select(window => window.Title));
            Play.End();
        }

        [Fact]
        public void TurnLoop_ComputerTurnsComeBetweenByWaitAndShowProgress()
        {
            var page = Play.Start();
            // The player's first order buttons must be up before anything is clicked. While the
            // player chooses, the thinking indicator is hidden.
            Play.Until(() => Play.Button("Standby 1 turn") != null);
            Assert.Equal(Visibility.Collapsed, page.AiThinking.Visibility);

            Play.Button("Standby 1 turn").RaiseClick();
            var progressShown = false;
            Play.Until(() =>
            {
                // The indicator is polled while computer turns run. The |= keeps the flag true
                // once the indicator has been seen visible with a non-zero progress width.
                progressShown |= page.AiThinking.Visibility == Visibility.Visible && page.AiThinking.Progress.Width > 0;
                return Play.Button("Standby 1 turn") != null;
            });

            // Both computer bases took their turn, choosing a sleeper, before the player's again.
            Assert.True(progressShown);
            Assert.Equal(Visibility.Collapsed, page.AiThinking.Visibility);
            // Takes bases in every system the player does not own, including unowned ones. Exactly
            // two must be found.
            var computerBases = Game.Current.SystemMap.Systems.Where(system => system.Owner != Game.Current.PlayerRace)
                .SelectMany(system => Game.Current.GetLocalPieces(system).OfType<StarBase>()).ToArray();
            Assert.Equal(2, computerBases.Length);
            Assert.All(computerBases, starBase => Assert.IsType<BuildSleeper>(starBase.Activity));
            Play.End();
        }

        [Fact]
        public void AiStrategy_BuildsSleeperThenFighters_SleepersLandOrTravel_FightersDefendOrTravel()
        {
            Play.Start();
            var race = Computer;
            var home = Game.Current.SystemMap.Systems.Single(system => system.Owner == race);
            var starBase = Game.Current.GetLocalPieces(home).OfType<StarBase>().Single();

            // The computer base's first turn picks BuildSleeper. The second turn produces the
            // sleeper, and the third moves on to BuildShip.
            starBase.TakeTurn(new TurnState());
            Assert.IsType<BuildSleeper>(starBase.Activity);
            starBase.TakeTurn(new TurnState());
            var sleeper = Game.Current.GetRaceShips(race).OfType<Sleeper>().Single();
            starBase.TakeTurn(new TurnState());
            Assert.IsType<BuildShip>(starBase.Activity);

            sleeper.TakeTurn(new TurnState());
            // A sleeper at its already owned home sets off to travel.
            Assert.IsType<Traversal>(sleeper.Activity);

            var unowned = Unowned;
            var lander = Game.Current.CreateSleeper(race, unowned);
            // A sleeper in an unowned system lands: the system changes owner and the sleeper dies.
            lander.TakeTurn(new TurnState());
            Assert.Same(race, unowned.Owner);
            Assert.True(lander.IsDead);

            var fighter = Game.Current.CreateFighter(race, home);
            var state = new TurnState();
            // Either choice of a fighter must end the turn state.
            fighter.TakeTurn(state);
            Assert.True(fighter.Activity is DefendingSystem || fighter.Activity is Traversal);
            Assert.True(state.Ended);
            Play.End();
        }

        [Fact]
        public void StarBaseOrders_OfferThreeActivities_ABuildEndsInANewShip()
        {
            var page = Play.Start();
            Play.Until(() => Play.Button("Build a Sleeper Ship") != null);
            var overlay = page.Overlays.Children.OfType<StarBaseOverlay>().Single();
            // Exactly these three orders appear, in this order.
            Assert.Equal(new[] { "Standby 1 turn", "Build a Fighter", "Build a Sleeper Ship" }, Play.Buttons().Select(button => button.Content));

            Play.Button("Build a Sleeper Ship").RaiseClick();
            // Choosing an order hides the base overlay at once. "Defend system" then shows that
            // the new ship is asking for its orders.
            Assert.Equal(Visibility.Collapsed, overlay.Visibility);
            Play.Until(() => Play.Button("Defend system") != null);

            var sleeper = Game.Current.GetRaceShips(Game.Current.PlayerRace).OfType<Sleeper>().Single();
            Assert.Same(Home, Game.Current.GetPlanetSystemOfShip(sleeper));
            Play.End();
        }

        [Fact]
        public void ShipOrders_ATravelButtonPerConnectedSystemSendsTheShip()
        {
            var page = Play.Start();
            Play.Until(() => Play.Button("Build a Fighter") != null);
            Play.Button("Build a Fighter").RaiseClick();
            Play.Until(() => Play.Button("Defend system") != null);

            var connected = Game.Current.SystemMap.GetConnectedSystems(Home).ToArray();
            // There is one ActionButton for each system joined to home by a wormhole, besides the
            // squadron button.
            Assert.Equal(connected.Length, Play.ButtonsOf<ActionButton>().Length);
            Assert.NotNull(Play.Button("Start squadron"));
            var fighter = Game.Current.GetRaceShips(Game.Current.PlayerRace).OfType<Fighter>().Single();

            Play.ButtonsOf<ActionButton>().First().RaiseClick();
            Assert.IsType<Traversal>(fighter.Activity);
            // After a travel order, no buttons remain for this ship.
            Assert.Empty(Play.Buttons());
            Play.End();
        }

        [Fact]
        public void Travel_WaitsLengthOverSpeed_ArrivalAtAnotherRaceStartsABattle()
        {
            var page = Play.Start();
            // Picks a wormhole whose System1 is empty and unowned, puts a computer fighter there,
            // and sends the player's fighter from System2.
            var wormhole = Game.Current.SystemMap.Wormholes.First(w => w.System1.Owner == null && !w.System1.GetAllPieces().Any());
            Game.Current.CreateFighter(Computer, wormhole.System1);
            var fighter = Game.Current.CreateFighter(Game.Current.PlayerRace, wormhole.System2);

            fighter.ChangeActivity(new Traversal(wormhole, wormhole.System1));
            // The wait is length over speed rounded up. For example, length 5 at speed 2 waits 3
            // turns.
            Assert.Equal((int)Math.Ceiling(wormhole.Length / fighter.AugmentSpeed()), fighter.TurnsToWait);

            var state = new TurnState();
            // After this one turn the fighter is in System1 and a battle has opened. The battle
            // keeps the turn state open.
            fighter.TakeTurn(state);
            Assert.Single(page.Overlays.Children.OfType<BattleOverlay>());
            Assert.Same(wormhole.System1, Game.Current.GetPlanetSystemOfShip(fighter));
            Assert.False(state.Ended);
            Play.End();
        }

        [Fact]
        public void Battle_PlayerStepsAndFires_TheEndHandsTheTurnBack()
        {
            var page = Play.Start();
            var system = Unowned;
            var fighter = Game.Current.CreateFighter(Game.Current.PlayerRace, system);
            var enemy = Game.Current.CreateFighter(Computer, system);
            // 15 health is low enough that one shot brings the enemy to 0, as asserted on the
            // first fire.
            enemy.Health.Value = 15;
            var state = new TurnState();

            Game.Current.StartBattle(system, state);
            var overlay = page.Overlays.Children.OfType<BattleOverlay>().Single();
            var start = overlay.Hex.GetPieceLocation(fighter);
            var stepped = false;
            // At most 20 battle turns. Each turn waits for the battle to end or for the player's
            // buttons, then fires when a target button is offered and otherwise steps.
            for (var turn = 0; turn < 20 && !state.Ended; turn++)
            {
                Play.Until(() => state.Ended || Play.Buttons().Any());
                var targets = Play.ButtonsOf<TargetButton>();
                if (targets.Any())
                {
                    targets.Single().RaiseClick();
                    Assert.Equal(0, enemy.Health.Value);
                }
                else if (!state.Ended)
                {
                    var enemyAt = overlay.Hex.GetPieceLocation(enemy);
                    // A step button's holder carries the HexGrid location of its cell. The step
                    // nearest the enemy is clicked so that the fighter closes in.
                    Play.ButtonsOf<StepButton>()
                        .OrderBy(button => HexGrid.GetLocation(PluginWindow.HolderOf(button)).GetDistance(enemyAt))
                        .First().RaiseClick();
                    stepped = true;
                }
                // Waits for the buttons to go, so the next turn does not click stale ones.
                Play.Until(() => state.Ended || !Play.Buttons().Any());
            }

            Assert.True(stepped);
            // The fighter must have left its starting cell. The overlay is hidden once the battle
            // ends.
            Assert.NotEqual(start, overlay.Hex.GetPieceLocation(fighter));
            Assert.True(enemy.IsDead);
            Assert.True(state.Ended);
            Assert.Equal(Visibility.Collapsed, overlay.Visibility);
            Play.End();
        }

        [Fact]
        public void MapDisplay_ShowsOccupantsAndHealth_ResizeRepositions()
        {
            var page = Play.Start();
            var home = Home;
            // Finds the home control by its centre. In a 900×600 window, map point (75,50) is
            // expected at (450,300).
            var control = page.MapRectangle.Children.OfType<PlanetSystemControl>().Single(c => Near(Scaled(home.Location, 900, 600), PluginWindow.CentreOf(c)));
            var fighter = Game.Current.CreateFighter(Game.Current.PlayerRace, home);
            fighter.Health.Value = 50;

            Game.Current.Refresh();
            Assert.Equal(Visibility.Visible, control.Occupants.Visibility);
            Assert.Equal("1", control.Occupants.Text);
            // One ship shows "1" in the race colour at 0.75.
            Assert.Equal(Game.Current.PlayerRace.GetRaceColor(0.75), ((SolidColorBrush)control.Occupants.Foreground).Color);
            var health = control.LayoutRoot.Children.OfType<HealthIndiciator>().Single();
            // At half health the indicator fill must not be transparent.
            Assert.NotEqual(Colors.Transparent, ((SolidColorBrush)health.Color.Fill).Color);

            var wormhole = page.MapRectangle.Children.OfType<WormholeControl>().First();
            var width = wormhole.Width;
            PluginWindow.Size = new Size(450, 300);
            // Lets the resize take effect before positions are read.
            Play.Until(() => true);
            Assert.True(Near(Scaled(home.Location, 450, 300), PluginWindow.CentreOf(control)));
            // After halving the window, a wormhole's width is either 5 or half its old width.
            Assert.True(wormhole.Width == 5 || Math.Abs(wormhole.Width - width / 2) < 0.001);
            Play.End();
        }

        [Fact]
        public void Awards_LandingOnABonusSystemGivesItsRaceTheBonus()
        {
            var page = Play.Start();
            var system = Game.Current.SystemMap.Systems.Single(s => s.OccupyBonus is ShipSpeedBonus);
            var fighter = Game.Current.CreateFighter(Game.Current.PlayerRace, Home);
            // Any star base on the bonus system is killed so that the sleeper can land there.
            var starBase = Game.Current.GetLocalPieces(system).OfType<StarBase>().SingleOrDefault();
            if (starBase != null)
                starBase.Kill();
            var sleeper = Game.Current.CreateSleeper(Game.Current.PlayerRace, system);
            // The speed bonus raises the existing fighter's speed from 2 to 3. The window titled
            // with the bonus name is the last one opened.
            Assert.Equal(2, fighter.AugmentSpeed());

            page.SelectShipActivity(sleeper, sleeper.Activity, new TurnState());
            Play.Button("Land").RaiseClick();

            Assert.Same(Game.Current.PlayerRace, system.Owner);
            Assert.Contains(system.OccupyBonus, Game.Current.PlayerRace.Bonuses);
            Assert.Equal(3, fighter.AugmentSpeed());
            Assert.Equal(system.OccupyBonus.Name, PluginWindow.TakeOpenedWindows().Last().Title);
            Play.End();
        }

        [Fact]
        public void Squadrons_StartAndJoin_HealthIsTheMembersSum()
        {
            var page = Play.Start();
            var first = Game.Current.CreateFighter(Game.Current.PlayerRace, Home);
            var second = Game.Current.CreateFighter(Game.Current.PlayerRace, Home);

            page.SelectShipActivity(first, first.Activity, new TurnState());
            Play.Button("Start squadron").RaiseClick();
            page.SelectShipActivity(second, second.Activity, new TurnState());
            // The first fighter starts the squadron and the second joins it, both through their
            // order buttons.
            Play.Button("Join squadron").RaiseClick();

            var squadron = Game.Current.GetLocalPieces(Home).OfType<Squadron>().Single();
            Assert.Equal(new[] { first, second }, squadron.Members);
            Assert.IsType<InSquadron>(second.Activity);
            second.Health.Value -= 30;
            // The squadron's health sums its members: two 100-point maxima give 200, and 100 + 70
            // gives 170. A new Squadron over the same members also reports 170.
            Assert.Equal(200, squadron.Health.Maximum);
            Assert.Equal(170, squadron.Health.Value);
            Assert.Equal(170, new Squadron(Game.Current.PlayerRace, Home, first, second).Health.Value);
            Play.End();
        }

        [Fact]
        public void ErrorReport_AnUnhandledErrorGoesToThePage()
        {
            // The exception is thrown from the dispatcher. The error text goes to a captured
            // Console.Error, which is restored in finally even if the wait fails.
            var app = new App();
            var error = new StringWriter();
            var console = Console.Error;
            Console.SetError(error);
            try
            {
                Deployment.Current.Dispatcher.BeginInvoke(() => { throw new InvalidOperationException("Lost \"contact\""); });
                Play.Until(() => error.ToString().Length > 0);
            }
            finally
            {
                Console.SetError(console);
            }
            // The report is a JavaScript throw in which the message's double quotes have become
            // single quotes.
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application Lost 'contact'", error.ToString());
        }

        /// <summary>
        /// Map positions lie in a 150×100 space. For example, (30,20) in a 900×600 window is
        /// (180,120).
        /// </summary>
        internal static Point Scaled(Point a_location, double a_width, double a_height)
        {
            return new Point(a_width * a_location.X / 150, a_height * a_location.Y / 100);
        }

        /// <summary>
        /// Both coordinates must match within 0.001.
        /// </summary>
        internal static bool Near(Point a_expected, Point a_actual)
        {
            return Math.Abs(a_expected.X - a_actual.X) < 0.001 && Math.Abs(a_expected.Y - a_actual.Y) < 0.001;
        }
    }
}

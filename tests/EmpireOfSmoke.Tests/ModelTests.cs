/*
 * Tests of the game model: map layout and system ownership, clamped and ranged stats,
 * property-change forwarding, the name-value store, stacked bonuses, the wait-ordered turn loop,
 * and which controller calls reach the UI. The game and its turn loop are single shared instances,
 * so tests that need a live game wrap their work in Play.Start and Play.End. RunTurns instead
 * stops the loop and registers only its own targets. The home system, the computer race and a
 * battle recorder come from GameTests and BattleTests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Helpers;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Models.Activities;
using EmpireOfSmoke.Models.Awards;
using EmpireOfSmoke.Primitives;
using EmpireOfSmoke.Services;
using EmpireOfSmoke.Tools;
using Xunit;

namespace EmpireOfSmoke.Tests
{
    /// <summary>
    /// The map, stats, awards, ownership, turn order and the controllers' choices.
    /// </summary>
    public class ModelTests
    {
        #region Map

        [Fact]
        public void SystemMap_KeepsSpacing_NoWormholesCross_BonusesOnDistinctSystems()
        {
            // A map of 100 systems; the bound below works out to 125 / (10 + 1) ≈ 11.36, and every
            // pair of systems must be at least that far apart.
            var map = new SystemMap(100);
            var spacing = 125.0 / (Math.Ceiling(Math.Sqrt(100)) + 1);
            var systems = map.Systems.ToArray();
            for (var i = 0; i < systems.Length; i++)
                for (var j = i + 1; j < systems.Length; j++)
                    Assert.True(systems[i].Location.Distance(systems[j].Location) >= spacing);

            // Every pair of wormholes is checked. Cross ignores pairs that share a system, so
            // wormholes meeting at a common end pass.
            var wormholes = map.Wormholes.ToArray();
            for (var i = 0; i < wormholes.Length; i++)
                for (var j = i + 1; j < wormholes.Length; j++)
                    Assert.False(Cross(wormholes[i], wormholes[j]));

            // Every bonus from AwardService must sit on some system, and no bonus may appear
            // twice, so each one belongs to exactly one system.
            var bonuses = systems.Select(system => system.OccupyBonus).Where(bonus => bonus != null).ToArray();
            Assert.Equal(AwardService.GetBonuses().Count(), bonuses.Length);
            Assert.Equal(bonuses.Length, bonuses.Distinct().Count());

            var wormhole = wormholes.First();
            // GetConnectingWormhole is called with the ends swapped, so the lookup must not depend
            // on argument order. It returns null for a system with no direct link. First throws if
            // System1 links to every other system.
            Assert.Contains(wormhole.System2, map.GetConnectedSystems(wormhole.System1));
            Assert.Same(wormhole, map.GetConnectingWormhole(wormhole.System2, wormhole.System1));
            var unlinked = systems.First(system => system != wormhole.System1 && !map.GetConnectedSystems(wormhole.System1).Contains(system));
            Assert.Null(map.GetConnectingWormhole(wormhole.System1, unlinked));
        }

        /// <summary>
        /// Two segments that share no end cross where each one's ends lie on both sides of the
        /// other.
        /// </summary>
        private static bool Cross(Wormhole a_first, Wormhole a_second)
        {
            // A shared end means the wormholes only meet at a system, which does not count as a
            // crossing.
            var ends = new[] { a_first.Location1, a_first.Location2, a_second.Location1, a_second.Location2 };
            if (ends.Distinct().Count() < 4)
                return false;
            // This is the sign of the 2D cross product: +1 or -1 for the side of line a→b that c
            // lies on, and 0 if c is on the line. For (0,0)-(2,2) against (0,2)-(2,0), the first
            // pair of signs is +1/-1 and the second is -1/+1. Both differ, so the segments cross.
            Func<Point, Point, Point, double> side = (a, b, c) => Math.Sign((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X));
            return side(ends[0], ends[1], ends[2]) != side(ends[0], ends[1], ends[3])
                && side(ends[2], ends[3], ends[0]) != side(ends[2], ends[3], ends[1]);
        }

        [Fact]
        public void ChangeOwner_MovesTheBonusAndReplacesTheBase_TheBaseDyingFreesTheSystem()
        {
            Play.Start();
            var system = Game.Current.SystemMap.Systems.First(s => s.Owner == null && s.OccupyBonus != null);
            var race = Game.Current.PlayerRace;
            var computer = GameTests.Computer;

            // Owning the system first by the computer and then by the player shows that the bonus
            // follows the newest owner. It also shows that the older owner's star base is
            // replaced, since only one base is left.
            system.ChangeOwner(computer);
            system.ChangeOwner(race);
            Assert.Same(race, system.Owner);
            Assert.Contains(system.OccupyBonus, race.Bonuses);
            Assert.DoesNotContain(system.OccupyBonus, computer.Bonuses);
            var starBase = Game.Current.GetLocalPieces(system).OfType<StarBase>().Single();
            Assert.Same(race, starBase.Race);

            // Killing the base returns the system to no owner, takes the bonus away from the race
            // and leaves the system empty.
            starBase.Kill();
            Assert.Null(system.Owner);
            Assert.DoesNotContain(system.OccupyBonus, race.Bonuses);
            Assert.Empty(Game.Current.GetLocalPieces(system));
            Play.End();
        }

        #endregion

        #region Stats and awards

        [Fact]
        public void ReserveStat_ClampsToItsRange_HitsZeroOnceOnTheWayDown()
        {
            // Constructed with 50, the value reads 50.
            Assert.Equal(50, new ReserveStat(50).Value);
            var stat = new ReserveStat(100);
            var zeros = 0;
            stat.CurrentHitsZero += (s, e) => zeros++;

            // 150 is clamped to the maximum of 100, and -5 is clamped to 0. Setting 0 again does
            // not raise CurrentHitsZero a second time, so the count stays at 1.
            stat.Value = 150;
            Assert.Equal(100, stat.Value);
            stat.Value = -5;
            stat.Value = 0;
            Assert.Equal(0, stat.Value);
            Assert.Equal(1, zeros);
            Assert.True(stat.IsEmpty);

            stat.Value = 80;
            // Lowering the maximum below the current value pulls the value down with it, from 80
            // to 50.
            stat.Maximum = 50;
            Assert.Equal(50, stat.Value);
            stat.Value = 10;
            // The increase is a fraction of the maximum, not of the value. 10 + 0.5 × 50 = 35,
            // while 10 + 3.0 × 50 = 160 is clamped to 50.
            stat.IncreaseByPercent(3.0);
            Assert.Equal(50, stat.Value);
            stat.Value = 10;
            stat.IncreaseByPercent(0.5);
            Assert.Equal(35, stat.Value);
        }

        [Fact]
        public void RangedStat_BoundsPushEachOther_EmptyIsFixed_OperatorsFloor()
        {
            var stat = new RangedStat(5, 10);
            // Each bound drags the other along. A maximum of 3 pulls the minimum from 5 down to 3,
            // and a minimum of 8 then pushes the maximum up to 8. The shared Empty instance
            // refuses changes.
            stat.Maximum = 3;
            Assert.Equal(3, stat.Minimum);
            stat.Minimum = 8;
            Assert.Equal(8, stat.Maximum);
            Assert.Throws<InvalidOperationException>(() => RangedStat.Empty.Maximum = 1);

            // Addition is bound by bound: 1 + 3 = 4 and 2 + 4 = 6. Subtracting a larger range
            // gives the asserted 0 to 1, never negative bounds.
            var sum = new RangedStat(1, 2) + new RangedStat(3, 4);
            Assert.Equal(4, sum.Minimum);
            Assert.Equal(6, sum.Maximum);
            var difference = new RangedStat(5, 10) - new RangedStat(8, 12);
            Assert.Equal(0, difference.Minimum);
            Assert.Equal(1, difference.Maximum);
            Assert.Equal("0", RangedStat.Empty.ToString());
        }

        /// <summary>
        /// Raises PropertyChanged with a null name, the INotifyPropertyChanged signal that all
        /// properties changed. The event is invoked without a null check, so a handler must already
        /// be attached, here by PropertyNotifier.
        /// </summary>
        private class Notifying : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public void RaiseAllChanged()
            {
                PropertyChanged(this, new PropertyChangedEventArgs(null));
            }
        }

        [Fact]
        public void PropertyNotifier_HandsOnTheNewValue_IgnoresAnAllPropertiesChange()
        {
            var stat = new ReserveStat();
            var values = new List<object>();
            // The callback receives the new value, 40.
            new PropertyNotifier(stat, "Value", (target, value) => values.Add(value));
            stat.Value = 40;
            Assert.Equal(new object[] { 40 }, values);

            var notifying = new Notifying();
            new PropertyNotifier(notifying, "Value", (target, value) => values.Add(value));
            // A null-name change carries no value for "Value", so the callback is skipped and the
            // list still holds only 40.
            notifying.RaiseAllChanged();
            Assert.Single(values);
        }

        [Fact]
        public void NameValueCollection_MissingReadsNull_ContainsTellsNullFromMissing()
        {
            var values = new NameValueCollection();
            Assert.Null(values["a"]);
            // A second write to "a" replaces the first. Storing null under "b" still counts as
            // present, so Contains tells it apart from a missing key, which also reads null.
            values["a"] = 1;
            values["a"] = 2;
            values["b"] = null;
            Assert.Equal(2, values["a"]);
            Assert.True(values.Contains("b"));
            Assert.True(values.Remove("a"));
            Assert.False(values.Contains("a"));
        }

        [Fact]
        public void AwardService_BonusesCompoundAndFloor_EachKindForItsOwnPieces()
        {
            // A size-0 map and a hand-made system let pieces exist without a running game. The two
            // distance bonuses stack.
            var race = new Race(new AiController(), RaceColor.Red);
            var system = new PlanetSystem(new SystemMap(0), new Point());
            var fighter = new Fighter(race, system);
            var starBase = new StarBase(race, system);
            race.AddBonus(new ShipFiringDistanceBonus());
            race.AddBonus(new ShipFiringDistanceBonus());
            race.AddBonus(new ShipFiringStrengthBonus());
            race.AddBonus(new ShipHealthBonus());
            race.AddBonus(new StarBaseFiringStrengthBonus());

            Assert.Equal(6, fighter.AugmentFiringDistance());
            Assert.Equal(19, fighter.AugmentFiringStrength());
            // No speed bonus was added, so 2 is the fighter's unmodified speed. The star base gets
            // only the star-base strength bonus.
            Assert.Equal(2, fighter.AugmentSpeed());
            Assert.Equal(7, starBase.AugmentFiringDistance());
            Assert.Equal(19, ((GamePiece)starBase).AugmentFiringStrength());

            fighter.Health.Value = 50;
            starBase.Health.Value = 250;
            // The ship health bonus raises the fighter from 50 to 55. With no star-base health
            // bonus added, the base stays at 250.
            AwardService.AugmentHealth(fighter);
            AwardService.AugmentHealth(starBase);
            Assert.Equal(55, fighter.Health.Value);
            Assert.Equal(250, starBase.Health.Value);
        }

        #endregion

        #region Turns

        /// <summary>
        /// A scripted turn target. Each turn it logs its name, adds its fixed advance to its wait,
        /// takes DiesOnTurn as its death flag and ends the turn at once.
        /// </summary>
        private class Target : ITurnTarget
        {
            private readonly int _advance;
            private readonly List<string> _log;

            public Target(string a_name, int a_advance, List<string> a_log)
            {
                Name = a_name;
                _advance = a_advance;
                _log = a_log;
            }

            public string Name { get; private set; }
            public int TurnsToWait { get; private set; }
            public bool IsDead { get; set; }
            public bool DiesOnTurn { get; set; }

            public void TakeTurn(TurnState a_state)
            {
                _log.Add(Name);
                TurnsToWait += _advance;
                IsDead = DiesOnTurn;
                a_state.EndTurn();
            }

            public void DecrementTurnsToWait(int a_turns = 1)
            {
                TurnsToWait -= a_turns;
            }
        }

        /// <summary>
        /// Runs the turn loop over a_targets alone until a_count turns are logged.
        /// </summary>
        private static List<string> RunTurns(int a_count, List<string> a_log, params Target[] a_targets)
        {
            // Ends any running game and loop before registering targets. The loop may log more
            // turns than asked while the condition is being polled, so the result is cut to
            // a_count.
            Play.End();
            foreach (var target in a_targets)
                TurnSystem.Current.RegisterTarget(target);
            TurnSystem.Current.BeginRun();
            Play.Until(() => a_log.Count >= a_count);
            TurnSystem.Current.EndRun();
            return a_log.Take(a_count).ToList();
        }

        [Fact]
        public void TurnSystem_TakesTurnsByWait()
        {
            // Both targets start with no wait. After acting, a advances its wait by 1 and b by 3,
            // so a acts three times for each turn of b.
            var log = new List<string>();
            Assert.Equal(new[] { "a", "b", "a", "a", "a", "b" }, RunTurns(6, log, new Target("a", 1, log), new Target("b", 3, log)));
        }

        [Fact]
        public void TurnSystem_DeadTargetsLeaveTheRotation()
        {
            // b dies on its first turn and drops out, leaving only a to act.
            var log = new List<string>();
            Assert.Equal(new[] { "a", "b", "a", "a" }, RunTurns(4, log, new Target("a", 1, log), new Target("b", 1, log) { DiesOnTurn = true }));
        }

        #endregion

        #region Controllers

        /// <summary>
        /// Records which UI prompt a controller asks for, in order.
        /// </summary>
        private class UiHarness : IUiHarness
        {
            public readonly List<string> Log = new List<string>();

            public void SelectShipActivity(Ship a_ship, Activity<Ship> a_currentActivity, TurnState a_state) { Log.Add("ship"); }
            public void SelectStarBaseActivity(StarBase a_starBase, Activity<StarBase> a_currentActivity, TurnState a_state) { Log.Add("base"); }
            public void StartBattle(IGameLocation a_location, TurnState a_state) { Log.Add("battle"); }
        }

        [Fact]
        public void Controllers_ActOnlyOnIdleActivities()
        {
            Play.Start();
            var home = GameTests.Home;
            var ui = new UiHarness();
            var player = new PlayerController(ui);
            var fighter = Game.Current.CreateFighter(Game.Current.PlayerRace, home);
            var starBase = Game.Current.GetLocalPieces(home).OfType<StarBase>().Single();
            var state = new TurnState();

            // The player controller asks the UI only when given an idle activity: the new
            // fighter's current one and StarBaseWaiting. A ship defending a system or a base
            // building a ship is left alone.
            player.SelectActivity<Ship>(fighter, fighter.Activity, state);
            player.SelectActivity<Ship>(fighter, new DefendingSystem(home), state);
            player.SelectActivity(starBase, new StarBaseWaiting(), state);
            player.SelectActivity(starBase, new BuildShip(), state);
            Assert.Equal(new[] { "ship", "base" }, ui.Log);

            var battle = new BattleTests.Harness();
            // Battle choices follow the same order: the fighter asks first, then the base.
            player.SelectBattleActivity(fighter, battle);
            player.SelectBattleActivity(starBase, battle);
            Assert.Equal(new[] { "ship", "base" }, battle.Log);

            var ai = new AiController();
            // For busy activities the AI does not end the turn, and a null activity throws
            // ArgumentNullException.
            ai.SelectActivity<Ship>(fighter, new DefendingSystem(home), state);
            ai.SelectActivity(starBase, new BuildShip(), state);
            Assert.False(state.Ended);
            Assert.Throws<ArgumentNullException>(() => ai.SelectActivity<Ship>(fighter, null, state));
            Play.End();
        }

        #endregion
    }
}

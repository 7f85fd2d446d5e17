/*
 * Picks what computer-controlled pieces do, both on the star map and in battle. The two public
 * entry points pick a private handler by the actor's runtime type. Each of the six handlers ends
 * the turn (on the TurnState or the battle harness) in a finally block, so the turn ends even on
 * an early return or an exception. The handlers share Game.Random and Game.Current.SystemMap, and
 * a star base keeps a build counter in its AiState between turns.
 */
using System;
using System.Linq;
using System.Diagnostics;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models.Activities;
using EmpireOfSmoke.Annotations;
using EmpireOfSmoke.Models.Battle;
using EmpireOfSmoke.Models.Controllers;
using EmpireOfSmoke.Models.Awards;

using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models
{
    public class AiController : Controller
    {
        /// <summary>
        /// Map-turn entry point. A handler runs only when the current activity is StandingBy
        /// (sleepers, fighters) or StarBaseWaiting (star bases); any other actor or activity
        /// returns without doing anything and without calling EndTurn here.
        /// </summary>
        public override void SelectActivity<TActor>([NotNull] TActor a_actor, Activity<TActor> a_currentActivity, [NotNull] TurnState a_state)
        {
            // The current activity is checked for null as well, since every handler reads from it.
            if (a_actor == null) throw new ArgumentNullException("a_actor");
            if (a_currentActivity == null) throw new ArgumentNullException("a_currentActivity");
            if (a_state == null) throw new ArgumentNullException("a_state");

            // The type tests run in the order Sleeper, Fighter, StarBase, so an actor that matches
            // more than one of them takes the first matching branch.
            if (a_actor is Sleeper)
            {
                if (a_currentActivity is StandingBy)
                    SelectSleeperActivity(a_actor as Sleeper, a_currentActivity as StandingBy, a_state);
            }
            else if (a_actor is Fighter)
            {
                if (a_currentActivity is StandingBy)
                    SelectFighterActivity(a_actor as Ship, a_currentActivity as StandingBy, a_state);
            }
            else if (a_actor is StarBase)
            {
                if (a_currentActivity is StarBaseWaiting)
                    SelectStarBaseActivity(a_actor as StarBase, a_currentActivity as StarBaseWaiting, a_state);
            }
        }

        /// <summary>
        /// Battle-turn entry point. Unlike SelectActivity, it does not filter on the current
        /// activity. An actor of any other type gets no handler and no EndTurn call.
        /// </summary>
        public override void SelectBattleActivity<TActor>([NotNull] TActor a_actor, IUiBattleHarness a_uiHarness)
        {
            if (a_actor == null) throw new ArgumentNullException("a_actor");
            if (a_uiHarness == null) throw new ArgumentNullException("a_uiHarness");

            if (a_actor is Sleeper)
            {
                SelectSleeperBattleActivity(a_actor as Sleeper, a_uiHarness);
            }
            else if (a_actor is Fighter)
            {
                SelectFighterBattleActivity(a_actor as Fighter, a_uiHarness);
            }
            else if (a_actor is StarBase)
            {
                SelectStarBaseBattleActivity(a_actor as StarBase, a_uiHarness);
            }
        }

        /// <summary>
        /// Fighter map turn: when the random draw Next(10) is 0 the ship defends its current
        /// system; otherwise it moves to a randomly chosen connected system.
        /// </summary>
        private void SelectFighterActivity(Ship a_ship, StandingBy a_currentActivity, TurnState a_state)
        {
            try
            {
                var origin = a_currentActivity.CurrentSystem;
                // If no systems are connected, the list is empty and the indexing in the else
                // branch throws; the finally block still ends the turn.
                var systems = Game.Current.SystemMap.GetConnectedSystems(a_currentActivity.CurrentSystem).ToList();

                if (Game.Random.Next(10) == 0)
                {
                    Debug.WriteLine("AI: Ship defending.");
                    a_ship.ChangeActivity(new DefendingSystem(origin));
                }
                else
                {
                    var randomIndex = Game.Random.Next(systems.Count);
                    var destination = systems[randomIndex];
                    // The destination comes from origin's connected systems, so a connecting
                    // wormhole is expected to exist for this pair.
                    var wormhole = Game.Current.SystemMap.GetConnectingWormhole(origin, destination);
                    Debug.WriteLine("AI: Ship traversing.");
                    a_ship.ChangeActivity(new Traversal(wormhole, destination));
                }
            }
            finally
            {
                a_state.EndTurn();
            }
        }

        /// <summary>
        /// Sleeper map turn: a sleeper standing in an unowned system claims it for its race and is
        /// removed. Otherwise it moves on, choosing at random among the unowned neighbours when
        /// there are any, and among all neighbours when there are none.
        /// </summary>
        private void SelectSleeperActivity(Sleeper a_ship, StandingBy a_currentActivity, TurnState a_state)
        {
            try
            {
                var origin = a_currentActivity.CurrentSystem;
                var systems = Game.Current.SystemMap.GetConnectedSystems(a_currentActivity.CurrentSystem).ToList();

                if (origin.Owner == null)
                {
                    Debug.WriteLine("AI: Sleeper ship landed.");
                    origin.ChangeOwner(a_ship.Race);
                    // Kill comes after ChangeOwner, so the race is already recorded on the system
                    // when the ship is removed.
                    a_ship.Kill();
                }
                else
                {
                    // Where is lazy, so Any and ToList each run the filter; the list of all
                    // neighbours is replaced only when at least one unowned system exists.
                    var preferredSystem = systems.Where(system => system.Owner == null);

                    if (preferredSystem.Any())
                        systems = preferredSystem.ToList();

                    var randomIndex = Game.Random.Next(systems.Count);
                    var destination = systems[randomIndex];
                    var wormhole = Game.Current.SystemMap.GetConnectingWormhole(origin, destination);
                    Debug.WriteLine("AI: Sleeper ship traversing.");
                    a_ship.ChangeActivity(new Traversal(wormhole, destination));
                }
            }
            finally
            {
                a_state.EndTurn();
            }
        }

        /// <summary>
        /// Star base map turn: the first turn builds one sleeper, and every turn after that builds
        /// a regular ship.
        /// </summary>
        private void SelectStarBaseActivity(StarBase a_starBase, Activity<StarBase> a_currentActivity, TurnState a_state)
        {
            try
            {
                // A null entry counts as 0. Trace: the first call reads 0, builds a sleeper and
                // stores 1; later calls read 1 and take the BuildShip branch, so each base builds
                // one sleeper.
                var sleepersBuilt = (int?)a_starBase.AiState["SleepersBuilt"] ?? 0;

                if (sleepersBuilt == 0)
                {
                    Debug.WriteLine("AI: Star base building sleeper ship.");
                    a_starBase.ChangeActivity(new BuildSleeper());
                    a_starBase.AiState["SleepersBuilt"] = sleepersBuilt + 1;
                }
                else
                {
                    Debug.WriteLine("AI: Star base building ship.");
                    a_starBase.ChangeActivity(new BuildShip());
                }
            }
            finally
            {
                a_state.EndTurn();
            }
        }

        /// <summary>
        /// Sleeper battle turn: the sleeper never fires. It steps away from the nearest enemy only
        /// when that enemy is close, and otherwise passes.
        /// </summary>
        private void SelectSleeperBattleActivity(Sleeper a_sleeper, IUiBattleHarness a_uiHarness)
        {
            try
            {
                var battleMap = a_uiHarness.BattleMap;
                //Get closest enemy ship.
                var otherShips = battleMap.GetClosestPieces(a_sleeper).Where(ship => ship.Race != a_sleeper.Race);
                // The first enemy in GetClosestPieces order is the one the sleeper flees from;
                // with no enemy left, it passes.
                var closestEnemyShip = otherShips.FirstOrDefault();

                if (closestEnemyShip == null)
                    return;

                var currentLocation = battleMap.GetPieceLocation(a_sleeper);
                var enemyLocation = battleMap.GetPieceLocation(closestEnemyShip);
                var distanceToClosest = currentLocation.GetDistance(enemyLocation);

                // Flees only within three times its augmented speed. With speed 2, an enemy 6 away
                // triggers a move and one 7 away does not.
                if (distanceToClosest > AwardService.AugmentSpeed(a_sleeper)*3.0)
                    return;

                var speed = AwardService.AugmentSpeed(a_sleeper);
                var destination = battleMap.GetStepFarthestFrom(a_sleeper, speed, closestEnemyShip);

                if (destination == null)
                    return;

                a_uiHarness.MoveTo(a_sleeper, destination);
            }
            finally
            {
                a_uiHarness.EndTurn();
            }
        }

        /// <summary>
        /// Fighter battle turn: it fires at the first enemy within its augmented firing distance.
        /// If none is in range, it steps toward the first enemy in GetClosestPieces order. If no
        /// step exists, it only ends the turn.
        /// </summary>
        private void SelectFighterBattleActivity(Fighter a_fighter, IUiBattleHarness a_uiHarness)
        {
            try
            {
                var battleMap = a_uiHarness.BattleMap;

                //Get closest enemy ship.
                var enemyShipsInRange = battleMap.GetPiecesWithinRange(a_fighter, AwardService.AugmentFiringDistance(a_fighter)).Where(ship => ship.Race != a_fighter.Race);
                var closestEnemyShip = enemyShipsInRange.FirstOrDefault();

                if (closestEnemyShip != null)
                {
                    a_uiHarness.FireAt(a_fighter, closestEnemyShip);
                    return;
                }
                
                var otherShips = battleMap.GetClosestPieces(a_fighter).Where(ship => ship.Race != a_fighter.Race);
                // This can be null when no enemy remains; it is passed to GetStepClosestTo as is.
                closestEnemyShip = otherShips.FirstOrDefault();
                var speed = AwardService.AugmentSpeed(a_fighter);
                var destination = battleMap.GetStepClosestTo(a_fighter, speed, closestEnemyShip);

                if (destination != null)
                {
                    a_uiHarness.MoveTo(a_fighter, destination);
                    return;
                }
            }
            finally
            {
                a_uiHarness.EndTurn();
            }
        }

        /// <summary>
        /// Star base battle turn: a base never moves. It fires at the first enemy within its
        /// augmented firing distance, or just ends the turn.
        /// </summary>
        private void SelectStarBaseBattleActivity(StarBase a_starBase, IUiBattleHarness a_uiHarness)
        {
            try
            {
                var battleMap = a_uiHarness.BattleMap;
                var closestEnemyShip = battleMap.GetPiecesWithinRange(a_starBase, AwardService.AugmentFiringDistance(a_starBase)).Where(ship => ship.Race != a_starBase.Race).FirstOrDefault();

                if (closestEnemyShip != null)
                {
                    a_uiHarness.FireAt(a_starBase, closestEnemyShip);
                    return;
                }
            }
            finally
            {
                a_uiHarness.EndTurn();   
            }

        }
    }
}

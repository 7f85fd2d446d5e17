/*
 * Holds the one game instance that builds the map, places the races and creates every game piece.
 * StartNewGame stops the turn system, builds a new SystemMap, gives the player and two AI races
 * each a random unowned home system, then restarts the turns. Each Create method adds its piece to
 * a shared list and registers it with the turn system. The local-piece queries over that list skip
 * dead pieces, and player visibility and PlanetSystem's piece lookups build on them.
 */
using System.Collections.Generic;
using System.Linq;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models
{
   public class Game
   {
      /// <summary>
      /// One shared random source seeded from the tick count, so home-system picks vary between
      /// runs.
      /// </summary>
      public static readonly System.Random Random = new System.Random(System.Environment.TickCount);

      private readonly TurnSystem _turnSystem = TurnSystem.Current;
      private readonly List<GamePiece> _gamePieces = new List<GamePiece>();
      private IUiHarness _uiHarness;

      private static Game s_current = null;

      private Game()
      { }

      /// <summary>
      /// Created on first read and reused after that; the constructor is private, so this is the
      /// only way to get a Game.
      /// </summary>
      public static Game Current
      {
         get
         {
            if (s_current == null) s_current = new Game();
            return s_current;
         }
      }

      /// <summary>
      /// Turns are stopped before the map and races are replaced, and they resume only after all
      /// three races own a home system.
      /// </summary>
      public void StartNewGame(IUiHarness a_uiHarness)
      {
         _turnSystem.EndRun();
         _uiHarness = a_uiHarness;

         SystemMap = new SystemMap(100);
         CreatePlayerRace(a_uiHarness, RaceColor.Blue);
         CreateAiRace<AiController>(RaceColor.Red);
         CreateAiRace<AiController>(RaceColor.Green);

         _turnSystem.BeginRun();
      }

      /// <summary>
      /// The type parameter picks the controller class, which needs a parameterless constructor.
      /// The race is not stored here; it stays reachable through its planet's Owner and its
      /// StarBase.
      /// </summary>
      void CreateAiRace<TAiController>(RaceColor a_color) where TAiController : AiController, new()
      {
         var controller = new TAiController();
         var race = new Race(controller, a_color);
         // Only unowned systems are candidates, so no two races share a home. With none left,
         // Random.Next(0) returns 0 and indexing the empty array throws.
         PlanetSystem[] unclaimedPlanets = SystemMap.Systems.Where(i => i.Owner == null).ToArray();
         var planet = unclaimedPlanets[Random.Next(unclaimedPlanets.Length)];
         // ChangeOwner also creates the race's starting StarBase in that system.
         planet.ChangeOwner(race);
      }

      void CreatePlayerRace(IUiHarness a_uiHarness, RaceColor a_color)
      {
         var controller = new PlayerController(a_uiHarness);
         PlayerRace = new Race(controller, a_color);
         PlanetSystem[] unclaimedPlanets = SystemMap.Systems.Where(i => i.Owner == null).ToArray();
         var planet = unclaimedPlanets[Random.Next(unclaimedPlanets.Length)];
         planet.ChangeOwner(PlayerRace);

         // Only the player is shown the home bonus; AI races receive theirs silently through
         // ChangeOwner.
         if (planet.OccupyBonus != null)
         {
            var message = new UserMessage(planet.OccupyBonus.Name, planet.OccupyBonus.Description);
            message.Show();
         }
      }

      /// <summary>
      /// Needs StartNewGame to have run first, because that is where the UI harness is set.
      /// </summary>
      public void StartBattle(IGameLocation a_location, TurnState a_turnState)
      {
         _uiHarness.StartBattle(a_location, a_turnState);
      }

      public SystemMap SystemMap { get; private set; }

      public Race PlayerRace { get; private set; }

      /// <summary>
      /// The old base is looked up before the new one joins the list, so the lookup cannot return
      /// the new base. Killing the old base runs its OnDie, which clears the system's owner.
      /// </summary>
      public StarBase CreateStarBase(Race a_race, PlanetSystem a_planetSystem)
      {
         var starBase = new StarBase(a_race, a_planetSystem);
         _turnSystem.RegisterTarget(starBase);
         StarBase old = _gamePieces.OfType<StarBase>().FirstOrDefault(i => i.System == a_planetSystem && !i.IsDead);
         if (old != null) old.Kill();
         _gamePieces.Add(starBase);
         return starBase;
      }

      public Fighter CreateFighter(Race a_race, PlanetSystem a_initialSystem)
      {
         var fighter = new Fighter(a_race, a_initialSystem);
         _gamePieces.Add(fighter);
         _turnSystem.RegisterTarget(fighter);
         return fighter;
      }

      public Sleeper CreateSleeper(Race a_race, PlanetSystem a_initialSystem)
      {
         var sleeper = new Sleeper(a_race, a_initialSystem);
         _gamePieces.Add(sleeper);
         _turnSystem.RegisterTarget(sleeper);
         return sleeper;
      }

      /// <summary>
      /// The fighters passed in stay in the piece list and turn system as separate entries; only
      /// the squadron is added here.
      /// </summary>
      public Squadron CreateSquadron(Race a_race, PlanetSystem a_initialSystem, params Fighter[] a_fighters)
      {
         var squadron = new Squadron(a_race, a_initialSystem, a_fighters);
         _gamePieces.Add(squadron);
         _turnSystem.RegisterTarget(squadron);
         return squadron;
      }

      /// <summary>
      /// Unlike GetLocalPieces, this includes dead ships. The query runs each time the result is
      /// enumerated.
      /// </summary>
      public IEnumerable<Ship> GetRaceShips(Race a_race)
      {
         return _gamePieces.OfType<Ship>().Where(ship => ship.Race == a_race);
      }

      /// <summary>
      /// A piece is local only if it is alive and is either a StarBase of this system or a Ship
      /// whose activity keeps station here. Ships with any other activity are in no system.
      /// </summary>
      public IEnumerable<GamePiece> GetLocalPieces(PlanetSystem a_planetSystem)
      {
         System.Func<StarBase, bool> isLocalStarBase = sb =>
         {
            if (sb == null) return false;
            return sb.System == a_planetSystem;
         };
         System.Func<Ship, bool> isLocalShip = sh =>
         {
            if (sh == null) return false;
            var st = sh.Activity as Contracts.IStationKeeping;
            if (st != null && st.CurrentSystem == a_planetSystem) return true;
            return false;
         };
         return _gamePieces.Where(piece => !piece.IsDead && ((piece is StarBase && isLocalStarBase(piece as StarBase)) || piece is Ship && isLocalShip(piece as Ship)));
      }

      /// <summary>
      /// Uses the same station-keeping rule as GetLocalPieces. Returns null for a null ship or for
      /// one whose activity does not keep station.
      /// </summary>
      public PlanetSystem GetPlanetSystemOfShip(Ship a_ship)
      {
         if (a_ship == null) return null;
         if (a_ship.Activity is IStationKeeping) return (a_ship.Activity as IStationKeeping).CurrentSystem;
         return null;
      }

      /// <summary>
      /// Visible if the player owns the system, has a live piece in it, or owns a system that
      /// SystemMap lists as connected to it. For example, an enemy system next to the player's home
      /// is visible even with no player ships there.
      /// </summary>
      public bool IsPlayerVisible(PlanetSystem a_planetSystem)
      {
         if (a_planetSystem.Owner == PlayerRace) return true;
         if (GetLocalPieces(a_planetSystem).Any(i => i.Race == PlayerRace))
            return true;
         if (SystemMap.GetConnectedSystems(a_planetSystem).Any(i => i.Owner == PlayerRace))
            return true;
         return false;
      }

      public void Refresh()
      {
         SystemMap.Refresh();
      }
   }
}

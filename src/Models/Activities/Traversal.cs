/*
 * Ship activity for crossing a wormhole to a destination system. On arrival the ship stands by
 * there, and if any other race is present, a battle starts instead of the turn ending.
 */
using System.Linq;
using EmpireOfSmoke.Models.Awards;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Activities
{
    public class Traversal : Activity<Ship>
    {
        private readonly Wormhole _wormhole;
        private readonly PlanetSystem _destination;

        public Traversal(Wormhole a_wormhole, PlanetSystem a_destination)
        {
            _wormhole = a_wormhole;
            _destination = a_destination;
        }

        public override double CalculateTime(Ship a_ship)
        {
            // Travel time is wormhole length over the ship's award-adjusted speed: length 12 at
            // speed 3 takes 4.
            return _wormhole.Length / AwardService.AugmentSpeed(a_ship);
        }

        public override void Act(Ship a_ship, TurnState a_state)
        {
            if (_destination.GetRaces().Any(race => !ReferenceEquals(race, a_ship.Race)))
            {
                a_ship.ChangeActivity(new StandingBy(_destination));
                Game.Current.StartBattle(_destination, a_state);
            }
            else
            {
                a_ship.ChangeActivity(new StandingBy(_destination));
                a_state.EndTurn();
            }
        }
    }
}

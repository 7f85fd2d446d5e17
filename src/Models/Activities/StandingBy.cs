/*
 * Idle station-keeping activity in a system. Each Act asks the ship's race to pick the next
 * activity, passing in this activity and the turn state.
 */
using System;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Activities
{
    public class StandingBy : Activity<Ship>, IStationKeeping
    {
        private readonly PlanetSystem _currentSystem;

        public StandingBy(PlanetSystem a_currentSystem)
        {
            if (a_currentSystem == null)
                throw new ArgumentNullException("a_currentSystem");
            _currentSystem = a_currentSystem;
        }

        public PlanetSystem CurrentSystem
        {
            get { return _currentSystem; }
        }

        public override void Act(Ship a_ship, TurnState a_state)
        {
            // Unlike the other ship activities here, this does not call EndTurn itself.
            a_ship.Race.SelectActivity<Ship>(a_ship, this, a_state);
        }
    }
}

/*
 * Station-keeping ship activity that holds a ship in a given system. Each Act only ends the turn,
 * so the ship keeps defending until other code changes its activity.
 */
using System;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Activities
{
    public class DefendingSystem : Activity<Ship>, IStationKeeping
    {
        private readonly PlanetSystem _currentSystem;

        public DefendingSystem(PlanetSystem a_currentSystem)
        {
            // Rejects null, so CurrentSystem is never null.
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
            a_state.EndTurn();
        }
    }
}

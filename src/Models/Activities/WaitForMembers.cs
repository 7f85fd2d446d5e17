/*
 * Station-keeping activity that holds a squadron in a system until it has at least the required
 * number of members, then switches it to standing by.
 */
using System;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Activities
{
    public class WaitForMembers : Activity<Ship>, IStationKeeping
    {
        private readonly PlanetSystem _currentSystem;
        private readonly int _memberCount;

        public WaitForMembers(PlanetSystem a_currentSystem, int a_memberCount)
        {
            if (a_currentSystem == null)
                throw new ArgumentNullException("a_currentSystem");
            _currentSystem = a_currentSystem;
            _memberCount = a_memberCount;
        }

        public PlanetSystem CurrentSystem
        {
            get { return _currentSystem; }
        }

        public override void Act(Ship a_ship, TurnState a_state)
        {
            try
            {
                // Non-squadron actors do nothing, but the finally block still ends their turn.
                var squadron = a_ship as Squadron;
                if (squadron == null)
                    return;
                // Example: with a_memberCount 3, a squadron of 2 keeps waiting, and it moves to
                // StandingBy on the first Act once it has 3 members.
                if (squadron.Members.Count >= _memberCount)
                    squadron.ChangeActivity(new StandingBy(_currentSystem));
            }
            finally
            {
                a_state.EndTurn();
            }
        }
    }
}

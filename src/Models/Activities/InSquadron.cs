/*
 * Ship activity marking a ship as a member of a squadron; every Act just ends the ship's own turn.
 */
using System;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Activities
{
    public class InSquadron : Activity<Ship>
    {
        private readonly Squadron _squadron;

        public InSquadron(Squadron a_squadron)
        {
            // Rejects null, so Squadron is always set.
            if (a_squadron == null)
                throw new ArgumentNullException("a_squadron");
            _squadron = a_squadron;
        }

        public Squadron Squadron
        {
            get { return _squadron; }
        }

        public override void Act(Ship a_ship, TurnState a_state)
        {
            a_state.EndTurn();
        }
    }
}

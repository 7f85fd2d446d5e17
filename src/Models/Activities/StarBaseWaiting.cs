using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Activities
{
    /// <summary>
    /// Idle starbase state reached after each build.
    /// </summary>
    public class StarBaseWaiting : SelectableActivity<StarBase>
    {
        public override string Name
        {
            get { return "Standby 1 turn"; }
        }

        public override void Act(StarBase a_ship, TurnState a_state)
        {
            // The race picks the next activity and must end the turn.
            a_ship.Race.SelectActivity<StarBase>(a_ship, this, a_state);
        }
    }
}

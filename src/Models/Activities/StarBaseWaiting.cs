/*
 * Star base idle activity: each Act hands the choice of the next activity to the base's race,
 * along with the turn state.
 */
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Activities
{
    public class StarBaseWaiting : SelectableActivity<StarBase>
    {
        public override string Name
        {
            get { return "Standby 1 turn"; }
        }

        public override void Act(StarBase a_starBase, TurnState a_state)
        {
            a_starBase.Race.SelectActivity<StarBase>(a_starBase, this, a_state);
        }
    }
}

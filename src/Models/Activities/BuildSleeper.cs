/*
 * Star base activity that builds one sleeper ship in the base's system and then returns the base
 * to waiting.
 */
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Activities
{
    public class BuildSleeper : SelectableActivity<StarBase>
    {
        private double _buildTime = 250d;

        public override string Name
        {
            get { return "Build a Sleeper Ship"; }
        }

        public override double CalculateTime(StarBase a_starBase)
        {
            // Build time of 250 over BuildSpeed: a speed of 2.5 gives 100.
            return _buildTime / a_starBase.BuildSpeed;
        }

        public override void Act(StarBase a_starBase, TurnState a_state)
        {
            // The turn ends even if creating the ship throws.
            try
            {
                Game.Current.CreateSleeper(a_starBase.Race, a_starBase.System);
                a_starBase.ChangeActivity(new StarBaseWaiting());
            }
            finally
            {
                a_state.EndTurn();
            }
        }
    }
}

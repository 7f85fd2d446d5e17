/*
 * Star base activity that builds one fighter in the base's system and then returns the base to
 * waiting.
 */
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Activities
{
    public class BuildShip : SelectableActivity<StarBase>
    {
        private double _buildTime = 100d;

        public override string Name
        {
            get { return "Build a Fighter"; }
        }

        /// <summary>
        /// Build time of 100 shrinks with BuildSpeed: a speed of 2 gives 50.
        /// </summary>
        public override double CalculateTime(StarBase a_starBase)
        {
            return _buildTime / a_starBase.BuildSpeed;
        }

        public override void Act(StarBase a_starBase, TurnState a_state)
        {
            // The turn ends even if creating the fighter throws.
            try
            {
                Game.Current.CreateFighter(a_starBase.Race, a_starBase.System);
                a_starBase.ChangeActivity(new StarBaseWaiting());
            }
            finally
            {
                a_state.EndTurn();
            }
        }
    }
}

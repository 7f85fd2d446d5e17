/*
 * Base for a game piece's per-turn behavior: Act runs the turn, and CalculateTime gives its cost.
 */
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models
{
    public abstract class Activity<TActor> where TActor : GamePiece
    {
        public abstract void Act(TActor a_actor, TurnState a_state);

        public virtual double CalculateTime(TActor a_actor)
        {
            // Default cost of one time unit when a subclass does not override it.
            return 1d;
        }
    }
}

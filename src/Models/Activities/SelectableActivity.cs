/*
 * Activity that carries a display Name, used by the star base activities.
 */
namespace EmpireOfSmoke.Models.Activities
{
    public abstract class SelectableActivity<TActor> : Activity<TActor> where TActor : GamePiece
    {
        public abstract string Name { get; }
    }
}

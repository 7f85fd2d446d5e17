/*
 * Decides what game pieces do, choosing a piece's next activity during a turn and its activity in
 * battle through a UI harness.
 */
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models.Controllers
{
    public abstract class Controller
    {
        public abstract void SelectActivity<TActor>(TActor a_actor, Activity<TActor> a_currentActivity, TurnState a_state) where TActor : GamePiece;

        public abstract void SelectBattleActivity<TActor>(TActor a_actor, IUiBattleHarness a_uiHarness) where TActor : GamePiece;
    }
}

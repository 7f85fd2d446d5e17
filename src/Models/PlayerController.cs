/*
 * Passes the human race's decisions to the UI harness. During a turn, the harness is asked only
 * for a Ship that is standing by or a StarBase that is waiting. In battle, either kind goes to the
 * battle harness. Both methods refresh the game first so the UI shows current state.
 */
using System;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models.Activities;
using EmpireOfSmoke.Models.Controllers;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models
{
   public class PlayerController : Controller
   {
      private readonly IUiHarness _harness;

      public PlayerController(IUiHarness a_harness)
      {
         if (a_harness == null) throw new ArgumentNullException("a_harness");
         _harness = a_harness;
      }

      /// <summary>
      /// For any other current activity nothing happens and the piece keeps that activity. The
      /// player is asked again only once the piece is back to its idle activity.
      /// </summary>
      public override void SelectActivity<TActor>(TActor a_actor, Activity<TActor> a_currentActivity, TurnState a_state)
      {
         if (a_actor == null) throw new ArgumentNullException("a_actor");
         if (a_currentActivity == null) throw new ArgumentNullException("a_currentActivity");
         if (a_state == null) throw new ArgumentNullException("a_state");

         // Refreshes the map before the prompt so the UI reflects this turn.
         Game.Current.Refresh();

         if (a_actor is Ship)
         {
            if (a_currentActivity is StandingBy) _harness.SelectShipActivity(a_actor as Ship, a_currentActivity as Activity<Ship>, a_state);
         }
         else if (a_actor is StarBase)
         {
            if (a_currentActivity is StarBaseWaiting) _harness.SelectStarBaseActivity(a_actor as StarBase, a_currentActivity as Activity<StarBase>, a_state);
         }
      }

      public override void SelectBattleActivity<TActor>(TActor a_actor, IUiBattleHarness a_uiHarness)
      {
         if (a_actor == null) throw new ArgumentNullException("a_actor");
         if (a_uiHarness == null) throw new ArgumentNullException("a_uiHarness");

         Game.Current.Refresh();

         // A piece that is neither a Ship nor a StarBase gets no prompt.
         if (a_actor is Ship) a_uiHarness.SelectShipActivity(a_actor as Ship);
         else if (a_actor is StarBase) a_uiHarness.SelectStarBaseActivity(a_actor as StarBase);
      }
   }
}

/*
 * A faction identified by its color that owns a controller and a list of bonuses. Decisions for
 * its pieces go straight to that controller, such as PlayerController or an AI controller. Bonuses
 * are added and removed as systems change hands.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using EmpireOfSmoke.Models.Awards;
using EmpireOfSmoke.Models.Controllers;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models
{
   [DebuggerDisplay("{Color}")]
   public class Race
   {
      private readonly Controller _controller;
      private readonly RaceColor _color;
      /// <summary>
      /// Holds each bonus at most once, in the order added.
      /// </summary>
      private List<Bonus> _bonuses = new List<Bonus>();

      public Race(Controller a_controller, RaceColor a_color)
      {
         if (a_controller == null) throw new ArgumentNullException("a_controller");
         _controller = a_controller;
         _color = a_color;
      }

      public System.Collections.ObjectModel.ReadOnlyCollection<Bonus> Bonuses
      {
         // Callers get a read-only wrapper over the live list, so later bonus changes show through
         // it.
         get { return _bonuses.AsReadOnly(); }
      }

      public RaceColor Color { get { return _color; } }

      public void AddBonus(Bonus a_bonus)
      {
         if (a_bonus == null) return;
         // Duplicates are ignored. If two systems share one bonus object, the race holds it once,
         // and losing either system removes it.
         if (!_bonuses.Contains(a_bonus)) _bonuses.Add(a_bonus);
      }

      public void RemoveBonus(Bonus a_bonus)
      {
         if (a_bonus == null) return;
         _bonuses.Remove(a_bonus);
      }

      /// <summary>
      /// The GamePiece constraint lets one call serve both ships and star bases.
      /// </summary>
      public void SelectActivity<TActor>(TActor a_actor, Activity<TActor> a_currentActivity, TurnState a_state) where TActor : GamePiece
      {
         _controller.SelectActivity(a_actor, a_currentActivity, a_state);
      }

      public void SelectBattleActivity<TActor>(TActor a_actor, Contracts.IUiBattleHarness a_uiHarness) where TActor : GamePiece
      {
         _controller.SelectBattleActivity(a_actor, a_uiHarness);
      }

      public override string ToString()
      {
         return Color.ToString();
      }
   }
}

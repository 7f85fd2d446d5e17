/*
 * A fixed piece tied to one system, with range 7, strength 15 and 500 health, that its race uses
 * to build ships. It starts waiting, offers waiting and two build activities, and acts each turn
 * through its current activity. When it dies, the system loses its owner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using EmpireOfSmoke.Models.Activities;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models
{
   [DebuggerDisplay("StarBase: {Race}")]
   public class StarBase : GamePiece
   {
      private readonly PlanetSystem _system;
      private Activity<StarBase> _activity = new StarBaseWaiting();
      private double _buildSpeed = 1.0;

      public StarBase(Race a_race, PlanetSystem a_system): base(a_race)
      {
         if (a_race == null) throw new ArgumentNullException("a_race");
         if (a_system == null) throw new ArgumentNullException("a_system");
         FiringDistance = 7;
         FiringStrength = 15;
         // Maximum is raised before Fill, so the base starts at the full 500 and not at the
         // default 100.
         Health.Maximum = 500;
         Health.Fill();
         _system = a_system;
      }

      public Activity<StarBase> Activity
      {
         get { return _activity; }
         private set
         {
            _activity = value;
            RaiseChanged();
         }
      }

      public IEnumerable<SelectableActivity<StarBase>> AvailableActivities
      {
         get
         {
            // Each enumeration yields new activity instances.
            yield return new StarBaseWaiting();
            yield return new BuildShip();
            yield return new BuildSleeper();
         }
      }

      public PlanetSystem System { get { return _system; } }

      public double BuildSpeed
      {
         get { return _buildSpeed; }
         private set { _buildSpeed = value; }
      }

      public void ChangeActivity(Activity<StarBase> a_activity)
      {
         if (a_activity == null) throw new ArgumentNullException("a_activity");
         // Same rounding as Ship: an activity time of 1.2 gives a wait of 2 turns.
         TurnsToWait = (int)Math.Ceiling(a_activity.CalculateTime(this));
         Activity = a_activity;
      }

      protected override void OnTurn(TurnState a_state)
      {
         if (a_state == null) throw new ArgumentNullException("a_state");
         Activity.Act(this, a_state);
      }

      protected override void OnDie()
      {
         // Clears the owner, whether the base is replaced by CreateStarBase or destroyed. This
         // also takes the system's bonus from the old owner.
         _system.ChangeOwner(null);
      }
   }
}

/*
 * Abstract base for moving pieces. Each starts standing by in its initial system and acts each
 * turn through its current activity. Changing activity sets the wait count to the activity's time,
 * rounded up.
 */
using System;
using EmpireOfSmoke.Models.Activities;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models
{
   public abstract class Ship : GamePiece
   {
      private int _speed = 2;
      private Activity<Ship> _activity;

      protected Ship(Race a_race, PlanetSystem a_initialSystem) : base(a_race)
      {
         if (a_initialSystem == null) throw new ArgumentNullException("a_initialSystem");
         // OnTurn calls the activity directly, so a ship needs one from construction on.
         Activity = new StandingBy(a_initialSystem);
      }
      
      public int Speed
      {
         get { return _speed; }
         protected set
         {
            _speed = value;
            RaiseChanged();
         }
      }

      public Activity<Ship> Activity
      {
         get { return _activity; }
         protected set
         {
            _activity = value;
            RaiseChanged();
         }
      }

      public void ChangeActivity(Activity<Ship> a_activity)
      {
         if (a_activity == null) throw new ArgumentNullException("a_activity");
         // For example, an activity taking 2.5 turns gives a wait of 3.
         TurnsToWait = (int)Math.Ceiling(a_activity.CalculateTime(this));
         Activity = a_activity;
      }

      protected override void OnTurn(TurnState a_state)
      {
         Activity.Act(this, a_state);
      }
   }
}

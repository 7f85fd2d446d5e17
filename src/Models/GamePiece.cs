/*
 * Base for every unit that takes turns: it holds health, firing stats, a race and a count of turns
 * to wait. A turn applies health awards, runs the subclass hook, then adds TurnsToAdvance to the
 * wait count; DecrementTurnsToWait lowers that count from outside. When health hits zero, Died is
 * raised and then OnDie is called.
 */
using System;
using System.Collections.Generic;
using EmpireOfSmoke.Models.Awards;
using EmpireOfSmoke.Primitives;
using EmpireOfSmoke.Services;
using EmpireOfSmoke.Tools;

namespace EmpireOfSmoke.Models
{
   public class GamePiece : GameObject, Contracts.ITurnTarget
   {
      /// <summary>
      /// The wait count: TakeTurn raises it through the property, and DecrementTurnsToWait lowers
      /// it directly without raising Changed.
      /// </summary>
      private int _turnsToWait = 0;
      private int _turnsToAdvance = 1;
      private double _firingDistance = 4;
      private int _firingStrength = 15;
      private readonly Race _race;

      public GamePiece(Race a_race)
      {
         _race = a_race;
         Health = new ReserveStat(100);
         // Every health change is passed on as this piece's own Changed notification.
         Health.StatChanged += (s, e) => RaiseChanged();
         Health.CurrentHitsZero += OnHealthHitsZero;
         AiState = new NameValueCollection();
      }

      /// <summary>
      /// Died subscribers, such as a Squadron holding this fighter, run before the subclass OnDie.
      /// </summary>
      void OnHealthHitsZero(object sender, EventArgs e)
      {
         if (Died != null) Died(this, EventArgs.Empty);
         OnDie();
      }

      protected virtual void OnDie()
      { }

      public event EventHandler Died;

      public int TurnsToWait
      {
         get { return _turnsToWait; }
         protected set
         {
            _turnsToWait = value;
            RaiseChanged();
         }
      }

      public int TurnsToAdvance
      {
         get { return _turnsToAdvance; }
         protected set
         {
            _turnsToAdvance = value;
            RaiseChanged();
         }
      }

      public ReserveStat Health { get; private set; }

      public NameValueCollection AiState { get; private set; }

      public IEnumerable<GamePiece> BattlePieces { get { return GetBattlePieces(); } }

      public bool IsDead { get { return Health.IsEmpty; } }

      public Race Race { get { return _race; } }

      public double FiringDistance
      {
         get { return _firingDistance; }
         protected set
         {
            _firingDistance = value;
            RaiseChanged();
         }
      }

      public int FiringStrength
      {
         get { return _firingStrength; }
         protected set
         {
            _firingStrength = value;
            RaiseChanged();
         }
      }

      public void TakeTurn(TurnState a_state)
      {
         AwardService.AugmentHealth(this);
         OnTurn(a_state);
         // With the default advance of 1, a piece that starts its turn at wait 0 ends it at wait
         // 1.
         TurnsToWait += TurnsToAdvance;
      }

      public void Kill()
      {
         // There is no separate death flag; IsDead reads Health.IsEmpty, so zeroing health is what
         // marks the piece dead.
         Health.Value = 0;
      }

      protected virtual void OnTurn(TurnState a_state)
      {
      }

      public void DecrementTurnsToWait(int a_turns = 1)
      {
         _turnsToWait -= a_turns;
      }

      /// <summary>
      /// By default a piece fights as itself; Squadron overrides this to fight as its members.
      /// </summary>
      protected virtual IEnumerable<GamePiece> GetBattlePieces()
      {
         yield return this;
      }
   }
}

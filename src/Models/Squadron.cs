/*
 * A ship that groups fighters and fights through them: its own firing stats are zero, and battles
 * use the members as pieces. Its health is recomputed as the sum of its members' health whenever
 * one is added, changes or dies. Once no members remain, it is killed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EmpireOfSmoke.Models
{
   public class Squadron : Ship
   {
      readonly List<Fighter> _fighters = new List<Fighter>();

      public Squadron(Race a_race, PlanetSystem a_initialSystem, params Fighter[] a_fighters)
         : base(a_race, a_initialSystem)
      {
         Speed = 2;
         FiringDistance = 0;
         FiringStrength = 0;

         // With no fighters passed, UpdateHealth never runs, so the squadron keeps its default
         // health.
         foreach (var fighter in a_fighters)
            AddMember(fighter);
      }

      public System.Collections.ObjectModel.ReadOnlyCollection<Fighter> Members
      {
         get { return _fighters.AsReadOnly(); }
      }

      public void AddMember(Fighter a_fighter)
      {
         if (a_fighter == null) throw new ArgumentNullException("a_fighter");
         a_fighter.Died += OnFighterDies;
         a_fighter.Changed += OnFighterChanged;
         _fighters.Add(a_fighter);
         UpdateHealth();
      }

      public void RemoveMember(Fighter a_fighter)
      {
         if (a_fighter == null) throw new ArgumentNullException("a_fighter");
         a_fighter.Died -= OnFighterDies;
         a_fighter.Changed -= OnFighterChanged;
         // Health is not recomputed here; OnFighterDies does that after calling this.
         _fighters.Remove(a_fighter);
      }

      void OnFighterDies(object sender, EventArgs e)
      {
         RemoveMember(sender as Fighter);
         UpdateHealth();
         RaiseChanged();
      }

      void OnFighterChanged(object a_sender, EventArgs a_eventArgs)
      {
         UpdateHealth();
         RaiseChanged();
      }

      void UpdateHealth()
      {
         // An empty squadron is killed rather than left with a zero maximum.
         if (!Members.Any()) { Kill(); return; }

         // For example, members at 60 of 100 and 100 of 100 give 160 of 200. Maximum is set before
         // Value.
         Health.Maximum = Members.Sum(i => i.Health.Maximum);
         Health.Value = Members.Sum(i => i.Health.Value);
      }

      protected override IEnumerable<GamePiece> GetBattlePieces()
      {
         return Members;
      }
   }
}

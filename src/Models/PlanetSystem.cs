/*
 * A map location that can be owned by one race and can carry a bonus given to its owner. A change
 * of owner creates the new owner's StarBase here and moves the bonus from the old owner to the new
 * one. The piece queries pass through to the game's local-piece lookup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using EmpireOfSmoke.Models.Awards;

namespace EmpireOfSmoke.Models
{
   [DebuggerDisplay("PlanetSystem ( {Location} )")]
   public class PlanetSystem : GameObject, Contracts.IGameLocation
   {
      public PlanetSystem(SystemMap a_map, Point a_location)
      {
         if (a_map == null) throw new ArgumentNullException("a_map");
         Map = a_map;
         Location = a_location;
      }

      public SystemMap Map { get; private set; }

      public Point Location { get; private set; }

      private Race _owner;

      public Race Owner 
      {
         get { return _owner; }
         private set
         {
            _owner = value;
            RaiseChanged();
         } 
      }

      /// <summary>
      /// ChangeOwner moves whatever value is set here at call time, so replacing it while the
      /// system is owned leaves the earlier bonus with the owner.
      /// </summary>
      public Bonus OccupyBonus { get; set; }

      public void Refresh()
      {
         RaiseChanged();
      }

      public void ChangeOwner(Race a_race)
      {
         // Creating the base first kills any previous live base here, whose OnDie calls
         // ChangeOwner(null) and so frees the system before the new owner takes it.
         if (a_race != null) Game.Current.CreateStarBase(a_race, this);
         // By this point the StarBase step may already have set the owner to null, so this removes
         // the bonus only from an owner still in place.
         if (Owner != null) Owner.RemoveBonus(OccupyBonus);
         // A null owner means unowned. AddBonus and RemoveBonus both ignore a null bonus.
         Owner = a_race;
         if (Owner != null)
         {
            Owner.AddBonus(OccupyBonus);
         }
      }

      public IEnumerable<Race> GetRaces()
      {
         // Lists each race with a live piece here once.
         return Game.Current.GetLocalPieces(this).Select(i => i.Race).Distinct();
      }
      
      public IEnumerable<GamePiece> GetPieces(Race a_race)
      {
         return Game.Current.GetLocalPieces(this).Where(i => i.Race == a_race);
      }

      public IEnumerable<GamePiece> GetAllPieces()
      {
         return Game.Current.GetLocalPieces(this);
      }
   }
}

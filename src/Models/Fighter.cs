/*
 * A ship whose speed 2, firing distance 4 and firing strength 15 match the inherited defaults.
 */
using System.Diagnostics;

namespace EmpireOfSmoke.Models
{
   [DebuggerDisplay("Fighter: {Race}")]
   public class Fighter : Ship
   {
      public Fighter(Race a_race, PlanetSystem a_initialSystem) : base(a_race, a_initialSystem)
      {
         Speed = 2;
         FiringDistance = 4;
         FiringStrength = 15;
      }
   }
}

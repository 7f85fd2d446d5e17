/*
 * A slow, weak ship with speed 1, firing distance 2 and firing strength 5.
 */
using System.Diagnostics;

namespace EmpireOfSmoke.Models
{
   [DebuggerDisplay("Sleeper: {Race}")]
   public class Sleeper : Ship
   {
      public Sleeper(Race a_race, PlanetSystem a_initialSystem) : base(a_race, a_initialSystem)
      {
         Speed = 1;
         FiringDistance = 2;
         FiringStrength = 5;
      }
   }
}

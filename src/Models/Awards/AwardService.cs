/*
 * Applies a race's earned bonuses to the base stats of ships and star bases. Each numeric Augment
 * method starts from the piece's base value. It multiplies by (1 + bonus) once for every bonus of
 * the matching kind in the race's Bonuses (ShipBonus for ships, StarBaseBonus for star bases), so
 * several bonuses compound, and it floors the result. Health is adjusted in place through
 * IncreaseByPercent instead of being returned. GetBonuses builds the catalogue of every awardable
 * bonus on its first call and returns the same array after that.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EmpireOfSmoke.Models.Battle;

namespace EmpireOfSmoke.Models.Awards
{
    public static class AwardService
    {
        /// <summary>
        /// Null until the first GetBonuses call fills it.
        /// </summary>
        static IEnumerable<Bonus> s_bonuses = null;

        public static IEnumerable<Bonus> GetBonuses()
        {
            if (s_bonuses == null)
            {
                // Seven bonuses: four ship and three star base; no star base speed bonus exists.
                s_bonuses = new Bonus[]
                {
                    new ShipFiringDistanceBonus(),
                    new ShipFiringStrengthBonus(),
                    new ShipHealthBonus(),
                    new ShipSpeedBonus(),
                    new StarBaseFiringDistanceBonus(),
                    new StarBaseFiringStrengthBonus(),
                    new StarBaseHealthBonus(),
                };
            }

            return s_bonuses;
        }

        /// <summary>
        /// Trace: with a base distance of 10 and two 0.30 ship distance bonuses, 10 × 1.3 × 1.3 =
        /// 16.9, which floors to 16. A race with no ship bonuses keeps 10.
        /// </summary>
        public static int AugmentFiringDistance(this Ship a_ship)
        {
            var modified = a_ship.FiringDistance;

            foreach (var bonus in a_ship.Race.Bonuses.OfType<ShipBonus>())
            {
                modified *= (1.0 + bonus.FiringDistanceBonus);
            }

            return (int)Math.Floor(modified);
        }

        /// <summary>
        /// Same compounding as the ship version, but it reads only StarBaseBonus entries, so ship
        /// bonuses never change a base's range.
        /// </summary>
        public static int AugmentFiringDistance(this StarBase a_starBase)
        {
            var modified = a_starBase.FiringDistance;

            foreach (var bonus in a_starBase.Race.Bonuses.OfType<StarBaseBonus>())
            {
                modified *= (1.0 + bonus.FiringDistanceBonus);
            }

            return (int)Math.Floor(modified);
        }

        /// <summary>
        /// Picks the overload by runtime type; a piece that is neither a Ship nor a StarBase gets
        /// its unmodified FiringStrength.
        /// </summary>
        public static int AugmentFiringStrength(this GamePiece a_gamePiece)
        {
            if (a_gamePiece is Ship)
                return AugmentFiringStrength(a_gamePiece as Ship);
            else if (a_gamePiece is StarBase)
                return AugmentFiringStrength(a_gamePiece as StarBase);
            
            return a_gamePiece.FiringStrength;
        }

        public static int AugmentFiringStrength(Ship a_ship)
        {
            // The value is widened to double so each 30% step keeps its fraction until the final
            // floor; a strength of 7 with one bonus gives 9.1, which floors to 9.
            var modified = (double)a_ship.FiringStrength;

            foreach (var bonus in a_ship.Race.Bonuses.OfType<ShipBonus>())
            {
                modified *= (1.0 + bonus.FiringStrengthBonus);
            }

            return (int)Math.Floor(modified);
        }

        public static int AugmentFiringStrength(StarBase a_starBase)
        {
            var modified = (double)a_starBase.FiringStrength;

            foreach (var bonus in a_starBase.Race.Bonuses.OfType<StarBaseBonus>())
            {
                modified *= (1.0 + bonus.FiringStrengthBonus);
            }

            return (int)Math.Floor(modified);
        }

        /// <summary>
        /// Dispatches like AugmentFiringStrength; any other piece type is left untouched.
        /// </summary>
        public static void AugmentHealth(GamePiece a_gamePiece)
        {
            if (a_gamePiece is Ship)
                AugmentHealth(a_gamePiece as Ship);
            else if (a_gamePiece is StarBase)
                AugmentHealth(a_gamePiece as StarBase);
        }

        public static void AugmentHealth(Ship a_ship)
        {
            var health = a_ship.Health;

            foreach (var bonus in a_ship.Race.Bonuses.OfType<ShipBonus>())
            {
                // Called once per matching bonus, so two health bonuses make two separate
                // increases.
                health.IncreaseByPercent(bonus.HealthBonus);
            }
        }

        public static void AugmentHealth(StarBase a_starBase)
        {
            var health = a_starBase.Health;

            foreach (var bonus in a_starBase.Race.Bonuses.OfType<StarBaseBonus>())
            {
                health.IncreaseByPercent(bonus.HealthBonus);
            }
        }

        /// <summary>
        /// Ships only. Trace: speed 3 with one 0.70 bonus gives 5.1, which floors to 5; the AI
        /// reads this value for its movement and fleeing range.
        /// </summary>
        public static int AugmentSpeed(this Ship a_ship)
        {
            var modified = (double)a_ship.Speed;

            foreach (var bonus in a_ship.Race.Bonuses.OfType<ShipBonus>())
            {
                modified *= (1.0 + bonus.SpeedBonus);
            }

            return (int)Math.Floor(modified);
        }
    }
}

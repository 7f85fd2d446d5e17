/*
 * Holds a bonus's name, text and fractional stat boosts, which AwardService applies as multipliers
 * of (1 + value); any boost left at 0 leaves that stat unchanged.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public abstract class Bonus
    {
        public double FiringStrengthBonus { get; protected set; }
        public double FiringDistanceBonus { get; protected set; }
        public double HealthBonus { get; protected set; }
        public string Name { get; protected set; }
        public string Description { get; protected set; }
    }
}

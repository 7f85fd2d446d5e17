/*
 * A ship bonus that multiplies firing strength by 1.30, compounding per copy held; the distance,
 * health and speed boosts stay at 0.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public class ShipFiringStrengthBonus : ShipBonus
    {
        public ShipFiringStrengthBonus()
        {
            Name = "Ancient Technology Found";
            Description = "You found an ancient technology abandoned on a planet in this system that your engineers believe will strengthen your ships' weapons. All ships will have a higher firing strength.";
            FiringStrengthBonus = 0.30;
        }
    }
}

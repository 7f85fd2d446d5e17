/*
 * A star base bonus that multiplies the base's firing strength by 1.30, compounding per copy; ship
 * firing strength is unaffected.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public class StarBaseFiringStrengthBonus : StarBaseBonus
    {
        public StarBaseFiringStrengthBonus()
        {
            Name = "Ancient Technology Found";
            Description = "You found an ancient technology abandoned on a planet in this system that your engineers believe will strengthen your starbases' weapons. All starbases will have a higher firing strength.";
            FiringStrengthBonus = 0.30;
        }
    }
}

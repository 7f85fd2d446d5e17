/*
 * A star base bonus that multiplies the base's firing distance by 1.30, compounding per copy; ship
 * firing distance is unaffected.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public class StarBaseFiringDistanceBonus : StarBaseBonus
    {
        public StarBaseFiringDistanceBonus()
        {
            Name = "Ancient Technology Found";
            Description = "You found an ancient technology abandoned on a planet in this sysetm that your engineers believe will extend your starbases' firing range. All starbases will have a higher firing distance.";
            FiringDistanceBonus = 0.30;
        }
    }
}

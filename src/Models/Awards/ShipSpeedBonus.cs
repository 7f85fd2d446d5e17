/*
 * A ship bonus that multiplies speed by 1.70; a base speed of 3 becomes 5 after AwardService
 * floors it.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public class ShipSpeedBonus : ShipBonus
    {
        public ShipSpeedBonus()
        {
            Name = "Ancient Technology Found";
            Description = "You found an ancient technology abandoned on a planet in this sysetm that your engineers believe will make your ships faster. All ships will have a larger moving range.";
            SpeedBonus = 0.70;
        }
    }
}

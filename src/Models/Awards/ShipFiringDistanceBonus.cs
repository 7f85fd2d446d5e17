/*
 * A ship bonus that multiplies firing distance by 1.30; AwardService compounds each copy a race
 * holds, and the other boosts stay at 0.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public class ShipFiringDistanceBonus : ShipBonus
    {
        public ShipFiringDistanceBonus()
        {
            Name = "Ancient Technology Found";
            Description = "You found an ancient technology abandoned on a planet in this sysetm that your engineers believe will extend your ships' firing range. All ships will have a higher firing distance.";
            FiringDistanceBonus = 0.30;
        }
    }
}

/*
 * A ship bonus that sets only HealthBonus, to 0.05, which AwardService passes to the ship health's
 * IncreaseByPercent once per copy.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public class ShipHealthBonus : ShipBonus
    {
        public ShipHealthBonus()
        {
            Name = "Ancient Technology Found";
            Description = "You found an ancient technology abandoned on a planet in this styem that your engineers believe will increase automate the repair of your ships. All ships will recover HP each turn.";
            HealthBonus = 0.05;
        }
    }
}

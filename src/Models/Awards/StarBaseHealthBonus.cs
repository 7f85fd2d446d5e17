/*
 * A star base bonus that sets only HealthBonus, to 0.05, which AwardService hands to the base
 * health's IncreaseByPercent once per copy.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public class StarBaseHealthBonus : StarBaseBonus
    {
        public StarBaseHealthBonus()
        {
            Name = "Ancient Technology Found";
            Description = "You found an ancient technology abandoned on a planet in this styem that your engineers believe will increase automate the repair of your starbases. All starbases will recover HP each turn.";
            HealthBonus = 0.05;
        }
    }
}

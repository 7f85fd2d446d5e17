/*
 * Marks bonuses that AwardService applies to star bases only; it adds no members.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public abstract class StarBaseBonus : Bonus
    {
        
    }
}

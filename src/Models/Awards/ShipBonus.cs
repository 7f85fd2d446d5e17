/*
 * Marks bonuses that apply to ships and adds a speed boost, which only ship bonuses carry.
 */
namespace EmpireOfSmoke.Models.Awards
{
    public class ShipBonus : Bonus
    {
        public double SpeedBonus { get; set; }
    }
}

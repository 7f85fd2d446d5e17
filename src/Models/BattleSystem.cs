/*
 * An empty class with a parameterless constructor; it holds no state or behaviour.
 */
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Models
{
    public class BattleSystem
    {
        public BattleSystem()
        {}
    }
}

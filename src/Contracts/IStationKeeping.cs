/*
 * Contract for anything that reports the planet system it is currently in.
 */
using EmpireOfSmoke.Models;

namespace EmpireOfSmoke.Contracts {
	public interface IStationKeeping {
		PlanetSystem CurrentSystem { get; }
	}
}

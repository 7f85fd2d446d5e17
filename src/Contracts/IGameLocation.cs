/*
 * Contract for a place that exposes its races, each race's pieces and all of its pieces.
 */
using System.Collections.Generic;
using EmpireOfSmoke.Models;

namespace EmpireOfSmoke.Contracts {
	public interface IGameLocation {
		IEnumerable<Race> GetRaces();
		IEnumerable<GamePiece> GetPieces(Race a_race);

		IEnumerable<GamePiece> GetAllPieces();
	}
}

/*
 * Contract through which a battle UI reads the map and the pieces, orders moves and fire, ends the
 * turn, and picks ship or star-base activities.
 */
using System.Collections.Generic;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Models.Battle;

namespace EmpireOfSmoke.Contracts {
	public interface IUiBattleHarness {
		IBattleMap BattleMap { get; }
		IEnumerable<GamePiece> Pieces { get; }

		void MoveTo(GamePiece a_piece, HexLocation a_location);
		void FireAt(GamePiece a_piece, GamePiece a_target);

		void EndTurn();

		void SelectShipActivity(Ship a_ship);
		void SelectStarBaseActivity(StarBase a_starBase);
	}
}

/*
 * A game control that can be positioned and is bound to one game piece.
 */
using EmpireOfSmoke.Models;

namespace EmpireOfSmoke.Contracts {
	public interface IGamePieceControl : IGameControl {
		GamePiece Piece { get; }
	}
}

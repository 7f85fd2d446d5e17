/*
 * Contract for a hex battle grid with column and row counts. It gets and sets each game piece's
 * location and answers queries relative to a piece: pieces within a distance, the closest pieces,
 * pieces within an angle and range, and step destinations, including the step nearest to or
 * farthest from another piece.
 */
using System.Collections.Generic;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Models.Battle;

namespace EmpireOfSmoke.Contracts {
	public interface IBattleMap {
		int Columns { get; set; }
		int Rows { get; set; }

		HexLocation GetPieceLocation(GamePiece a_piece);
		void SetPieceLocation(GamePiece a_piece, HexLocation a_location);

		IEnumerable<GamePiece> GetPiecesWithinRange(GamePiece a_piece, double a_distance);
		IEnumerable<GamePiece> GetClosestPieces(GamePiece a_piece);

		IEnumerable<GamePiece> GetPiecesWithinAngle(GamePiece a_piece, double a_angle, double a_range);

		IEnumerable<HexLocation> GetStepLocations(GamePiece a_piece, double a_steps);
		HexLocation GetStepFarthestFrom(GamePiece a_piece, double a_steps, GamePiece a_other);
		HexLocation GetStepClosestTo(GamePiece a_piece, double a_steps, GamePiece a_other);
	}
}

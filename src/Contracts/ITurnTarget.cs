/*
 * A turn participant with a wait counter, a turn action and a flag for whether it is dead.
 */
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Contracts {
	public interface ITurnTarget {
		int TurnsToWait { get; }

		void TakeTurn(TurnState a_state);
		void DecrementTurnsToWait(int a_turns = 1);

		bool IsDead { get; }
	}
}

/*
 * Contract for asking the UI to choose a ship or star-base activity from the current one and the
 * turn state, or to start a battle at a location.
 */
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke.Contracts {
	public interface IUiHarness {
		void SelectShipActivity(Ship a_ship, Activity<Ship> a_currentActivity, TurnState a_state);
		void SelectStarBaseActivity(StarBase a_starBase, Activity<StarBase> a_currentActivity, TurnState a_state);

		void StartBattle(IGameLocation a_location, TurnState a_state);
	}
}

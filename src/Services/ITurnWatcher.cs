/*
 * Contract for watching a turn, given the current target and the other targets.
 */
using EmpireOfSmoke.Contracts;

namespace EmpireOfSmoke.Services {
	public interface ITurnWatcher {
		void Watch(ITurnTarget a_current, ITurnTarget[] a_others);
	}
}

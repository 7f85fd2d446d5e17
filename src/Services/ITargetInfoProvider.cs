/*
 * Answers whether a target is active; it is contravariant in the target type.
 */
namespace EmpireOfSmoke.Services {
	public interface ITargetInfoProvider<in TTarget> {
		bool IsActive(TTarget a_target);
	}
}

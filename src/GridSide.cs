/*
 * Names one of two sides of a grid, left or right.
 */
namespace EmpireOfSmoke {
	enum GridSide {
		Left,
		Right
	}
}

/*
 * Fixed set of three race colors: red, green and blue.
 */
namespace EmpireOfSmoke.Models {
	public enum RaceColor {
		Red,
		Green,
		Blue
	}
}

/*
 * Extension methods that turn a race's colour into a colour or a solid brush, with adjustable
 * lightness and saturation.
 */
using System.Windows.Media;
using EmpireOfSmoke.Helpers;
using EmpireOfSmoke.Models;

namespace EmpireOfSmoke
{
    public static class RaceColors
    {
        #region Public Methods

        public static Color GetRaceColor(this Race a_race, double a_lightness = 1, double a_saturation = 1)
        {
            // Red, green and blue map to hues 0, 120 and 240 at full alpha. Any other value gets
            // hue 0 with saturation forced to 0, ignoring the saturation argument.
            switch (a_race.Color)
            {
                case RaceColor.Red:
                    return ColorHelpers.FromAhls(1, 0.0d, a_saturation, a_lightness);

                case RaceColor.Green:
                    return ColorHelpers.FromAhls(1, 120.0d, a_saturation, a_lightness);

                case RaceColor.Blue:
                    return ColorHelpers.FromAhls(1, 240.0d, a_saturation, a_lightness);

                default:
                    return ColorHelpers.FromAhls(1, 0.0d, 0, a_lightness);
            }
        }

        public static Brush GetRaceBrush(this Race a_race, double a_lightness = 1, double a_saturation = 1)
        {
            // Each call creates a new brush.
            return new SolidColorBrush(GetRaceColor(a_race, a_lightness, a_saturation));
        }

        #endregion
    }
}

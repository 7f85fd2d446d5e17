/*
 * Converts hue, saturation and lightness into a WPF colour by the usual HSL-to-RGB method.
 * Parameters arrive in the order alpha, hue, saturation, lightness. FromAhls derives the upper and
 * lower channel bounds and offsets the hue by a third of a turn for each channel. Norm wraps that
 * offset back into range, GetComponent maps it onto the bounds, and PctToByte scales and rounds
 * each fraction to a byte.
 */
using System.Windows.Media;

namespace EmpireOfSmoke.Helpers
{
    public static class ColorHelpers
    {
        public static Color FromAhls ( double a_alpha, double a_hue, double a_saturation, double a_lightness )
        {
            double upper = 0;
            if ( a_lightness < 0.5 )
            {
                upper = a_lightness * ( 1 + a_saturation );
            }
            else
            {
                upper = a_lightness + a_saturation - a_lightness * a_saturation;
            }

            // With lightness 0.5 and saturation 1 the upper and lower channel bounds are 1 and 0.
            double lower = 2.0 * a_lightness - upper;

            // Hue is given in degrees and turned into a fraction of a turn, so 120 becomes 1/3.
            double hue = a_hue / 360.0;

            double componentR = GetComponent ( Norm ( hue + 1.0 / 3.0 ), lower, upper );
            double componentG = GetComponent ( Norm ( hue ), lower, upper );
            double componentB = GetComponent ( Norm ( hue - 1.0 / 3.0 ), lower, upper );

            return Color.FromArgb ( PctToByte ( a_alpha ), PctToByte ( componentR ), PctToByte ( componentG ),
                PctToByte ( componentB ) );
        }

        static double GetComponent ( double tc, double p, double q )
        {
            // This is a trapezoid over the hue circle: a ramp up from p to q below 1/6, q until
            // 1/2, a ramp down until 2/3, then p.
            if ( tc < 1.0 / 6.0 )
            {
                return p + ( ( q - p ) * 6 * tc );
            }
            else if ( tc < 0.5 )
            {
                return q;
            }
            else if ( tc < 2.0 / 3.0 )
            {
                return p + ( ( q - p ) * 6 * ( 2.0 / 3.0 - tc ) );
            }
            else
            {
                return p;
            }
        }

        static double Norm ( double d )
        {
            // Only one whole turn is added or removed, so only inputs between -1 and 2 end up in
            // range.
            if ( d < 0 ) d++;
            if ( d > 1 ) d--;
            return d;
        }

        static byte PctToByte ( double pct )
        {
            // Adding 0.5 makes the truncating cast round to the nearest value, so 0.5 gives 128.
            // The clamps stop the cast from wrapping out-of-range values.
            pct *= 255;
            pct += 0.5;
            if ( pct > 255 ) pct = 255;
            if ( pct < 0 ) pct = 0;
            return (byte)pct;
        }

    }

}

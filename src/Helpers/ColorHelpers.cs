using System.Windows.Media;

namespace EmpireOfSmoke.Helpers
{
    public static class ColorHelpers
    {
        /// <summary>
        /// Converts HSL to a colour; hue is in degrees, the other three in the 0 to 1 range. For
        /// example hue 120, saturation 1, lightness 0.5 gives pure green (0, 255, 0).
        /// </summary>
        public static Color FromAhls ( double a_alpha, double a_hue, double a_saturation, double a_lightness )
        {
            double temp_b = 0;
            if ( a_lightness < 0.5 )
            {
                temp_b = a_lightness * ( 1 + a_saturation );
            }
            else
            {
                temp_b = a_lightness + a_saturation - a_lightness * a_saturation;
            }

            // temp_b is the upper and temp_a the lower channel bound; with lightness 0.5 and
            // saturation 1 they are 1 and 0.
            double temp_a = 2.0 * a_lightness - temp_b;

            double hue = a_hue / 360.0;

            double componentR = GetComponent ( Norm ( hue + 0.3333333333333333 ), temp_a, temp_b );
            double componentG = GetComponent ( Norm ( hue ), temp_a, temp_b );
            double componentB = GetComponent ( Norm ( hue - 0.3333333333333333 ), temp_a, temp_b );

            return Color.FromArgb ( PctToByte ( a_alpha ), PctToByte ( componentR ), PctToByte ( componentG ),
                PctToByte ( componentB ) );
        }

        /// <summary>
        /// Piecewise ramp over one hue cycle: rising, flat at q, falling, then flat at p.
        /// </summary>
        static double GetComponent ( double tc, double p, double q )
        {
            if ( tc < 0.16666666666666666 )
            {
                return p + ( ( q - p ) * 6 * tc );
            }
            else if ( tc < 0.5 )
            {
                return q;
            }
            else if ( tc < 0.6666666666666666 )
            {
                return p + ( ( q - p ) * 6 * ( 0.6666666666666666 - tc ) );
            }
            else
            {
                return p;
            }
        }

        /// <summary>
        /// Wraps by one step only, so inputs must lie within -1 to 2.
        /// </summary>
        static double Norm ( double d )
        {
            if ( d < 0 ) d++;
            if ( d > 1 ) d--;
            return d;
        }

        /// <summary>
        /// Rounds to nearest and clamps, so 1.0 gives 255 and values beyond 0 to 1 saturate.
        /// </summary>
        static byte PctToByte ( double pct )
        {
            pct *= 255;
            pct += 0.5;
            if ( pct > 255 ) pct = 255;
            if ( pct < 0 ) pct = 0;
            return (byte)pct;
        }

    }

}

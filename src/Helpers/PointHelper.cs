using System;
using System.Windows;
namespace EmpireOfSmoke.Helpers
{
    /// <summary>
    /// Extension methods on screen points.
    /// </summary>
    public static class PointHelper
    {
        /// <summary>
        /// Plain Euclidean distance; for example (0,0) to (3,4) is 5.
        /// </summary>
        public static double Distance ( this Point a_first, Point a_second )
        {
            double xDelta = a_second.X - a_first.X;
            double yDelta = a_second.Y - a_first.Y;
            return Math.Sqrt ( xDelta * xDelta + yDelta * yDelta );
        }

        /// <summary>
        /// Given two points on a plane and a coordinate system, returns the angle between the line between the points and the X axis
        /// </summary>
        public static double Angle ( this Point a_first, Point a_second )
        {
            double xDelta = a_second.X - a_first.X;
            double yDelta = a_second.Y - a_first.Y;
            // Result is in degrees from -180 to 180; on screen Y grows downward, so positive
            // angles turn clockwise.
            return Math.Atan2 ( yDelta, xDelta ) / Math.PI * 180;
        }
    }
}

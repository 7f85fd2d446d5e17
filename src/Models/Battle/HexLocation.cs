/*
 * Immutable cell address on a hex grid, where X counts column pairs and Z is the column parity, so
 * column = 2X + Z. Z = 0 columns sit half a row lower. The six neighbour properties rely on that
 * offset: they flip Z and adjust X or Y. GetDistance converts cells to skewed coordinates to count
 * hex steps, and GetAngle converts them to plane points. Equality and hashing use all three
 * fields, so equal cells match as dictionary keys.
 */
using System;
using System.Diagnostics;
using System.Windows;
using EmpireOfSmoke.Annotations;
using EmpireOfSmoke.Helpers;

namespace EmpireOfSmoke.Models.Battle
{
    [DebuggerDisplay("({X}, {Y}, {Z})")]
    public class HexLocation
    {
        readonly int _x;
        readonly int _y;
        readonly int _z;
        
        public HexLocation(int a_x, int a_y, int a_z)
        {
            _x = a_x;
            _y = a_y;
            // Only the parity of z is kept: 3 becomes 1 and 2 becomes 0. C# remainder keeps the
            // sign, so -1 stays -1.
            _z = a_z%2;
        }

        public HexLocation(int a_column, int a_row)
        {
            // Column 4 gives X = 2 and Z = 0, column 5 gives X = 2 and Z = 1, so column = 2X + Z.
            _x = (int)Math.Floor(a_column/2.0);
            _y = a_row;
            _z = ((_x*2) == a_column) ? 0 : 1;
        }

        /// <summary>
        /// Up and Down keep the column and change only the row.
        /// </summary>
        public HexLocation Up
        {
            get { return new HexLocation(X, Y - 1, Z); }
        }

        public HexLocation Down
        {
            get { return new HexLocation(X, Y + 1, Z); }
        }

        /// <summary>
        /// Trace: column 4 row 3 (X 2, Z 0) goes to column 3 row 3; column 5 row 3 (X 2, Z 1) goes
        /// to column 4 row 2, because Z = 0 columns sit half a row lower.
        /// </summary>
        public HexLocation UpLeft
        {
            get
            {
                if (Z == 0) 
                    return new HexLocation(X - 1, Y, 1 - Z);
                else
                    return new HexLocation(X, Y - 1, 1 - Z);
            }
        }

        public HexLocation DownLeft
        {
            get
            {
                if (Z == 0)
                    return new HexLocation(X - 1, Y + 1, 1 - Z);
                else
                    return new HexLocation(X, Y, 1 - Z);
            }
        }

        /// <summary>
        /// Mirror of UpLeft: Z = 1 moves to the next pair and up a row, and Z = 0 stays in the pair
        /// at the same row.
        /// </summary>
        public HexLocation UpRight
        {
            get
            {
                if (Z == 1) 
                    return new HexLocation(X + 1, Y - 1, 1 - Z);
                else
                    return new HexLocation(X, Y, 1 - Z);
            }
        }

        public HexLocation DownRight
        {
            get 
            {
                if (Z == 1)
                    return new HexLocation(X + 1, Y, 1 - Z);
                else
                    return new HexLocation(X, Y + 1, 1 - Z);
            }
        }

        public int X
        {
            get { return _x; }
        }

        public int Y
        {
            get { return _y; }
        }

        public int Z
        {
            get { return _z;}
        }

        /// <summary>
        /// Converts both cells to (column, row + floor(column / 2)). When the two differences share
        /// a sign, the step count is the larger one; otherwise it is their sum. Trace: column 4 row
        /// 3 to column 6 row 5 gives (4,5) and (6,8), so the difference is (2,3) and the distance
        /// is 3.
        /// </summary>
        public double GetDistance([NotNull] HexLocation a_other)
        {
            var start = new Point((X*2) + Z, Y);
            var end = new Point((a_other.X*2) + a_other.Z, a_other.Y);
            Func<Point, Point> fix = p => new Point(p.X, p.Y + Math.Floor(p.X/2.0));
            start = fix(start);
            end = fix(end);
            var delta = new Point(end.X - start.X, end.Y - start.Y);

            // A zero difference falls in the "both ≤ 0" case when paired with a non-positive one,
            // but a positive-X difference with a zero Y goes to the sum; both give the same
            // result.
            if ((delta.X > 0 && delta.Y > 0) || (delta.X <= 0 && delta.Y <= 0))
                return Math.Max(Math.Abs(delta.X), Math.Abs(delta.Y));
            else
                return Math.Abs(delta.X) + Math.Abs(delta.Y);
        }

        public double GetAngle([NotNull] HexLocation a_other)
        {
            // Horizontal spacing per column (2X + Z) relative to a row height of 1. Z = 0 cells
            // shift down half a row, as the grid lays them out.
            var smallRadius = 1.5/Math.Sqrt(3);
            // Because the 2.0 literal forces floating-point division, radius/2.0 is 0.5; integer
            // division radius/2 would give 0 and drop the half-row offset.
            const int radius = 1;

            var point = new Point(smallRadius* (X*2 + Z), radius*Y);

            if (Z == 0)
                point.Y += (radius/2.0);

            var otherPoint = new Point(smallRadius* (a_other.X*2 + a_other.Z), radius * a_other.Y);
            
            if (a_other.Z == 0)
                otherPoint.Y += (radius/2.0);

            // Both centres follow the same scale and offset rules, so only their relative position
            // reaches Angle.
            return point.Angle(otherPoint);
        }

        public override bool Equals(Object obj)
        {
            // A non-HexLocation argument becomes null through the as cast, so it compares unequal.
            return Equals(obj as HexLocation);
        }

        public bool Equals(HexLocation a_other)
        {
            if (a_other == null)
                return false;

            if (a_other.X == X && a_other.Y == Y && a_other.Z == Z)
                return true;
            return false;
        }

        /// <summary>
        /// Hashes the same three fields that Equals compares. Unchecked lets the 397
        /// multiplications wrap on overflow instead of throwing in a checked build.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            { 
                int result = _x;
                result = (result * 397) ^ _y;
                result = (result * 397) ^ _z;
                return result; 
            }
        }
    }
}

/*
 * Lays out a hexagonal battle board as a WPF panel and answers map queries about the game pieces
 * placed on it. Board cells and piece controls are both panel children, each tagged with an
 * attached Location. Queries scan the children, match pieces by reference and skip dead ones.
 * CreateCells rebuilds the cells whenever Columns or Rows changes. The measure and arrange passes
 * scale the whole board by one factor to fit the space, center it, and store each child's
 * rectangle in the attached Bounds property. Temporary children are tracked separately so they can
 * be removed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Models.Battle;

namespace EmpireOfSmoke
{
    public class HexGrid : Panel, IBattleMap
    {
        /// <summary>
        /// Elements added through AddTemporaryChild; ClearTemporary removes exactly these from
        /// Children.
        /// </summary>
        private readonly List<UIElement> _temporaryChildren = new List<UIElement>();

        public HexGrid()
        {
            // Runs before any property is set, so the first cells use the default 5 by 5 size;
            // setting Columns or Rows later rebuilds them.
            CreateCells();
        }

        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        /// <summary>
        /// Returns null when no child control holds the piece, or when that control has no
        /// Location.
        /// </summary>
        public HexLocation GetPieceLocation(GamePiece a_piece)
        {
            var element = GetPieceControl(a_piece) as UIElement;
            if (element == null)
                return null;
            return GetLocation(element);
        }

        public void SetPieceLocation(GamePiece a_piece, HexLocation a_location)
        {
            var element = GetPieceControl(a_piece) as UIElement;
            if (element == null)
                return;
            SetLocation(element, a_location);
        }

        public GamePiece GetPieceAt(HexLocation a_location)
        {
            if (a_location == null)
                throw new ArgumentNullException("a_location");

            // Returns the first living piece, in child order, whose control's Location equals the
            // given one, so a dead piece leaves its cell free.
            return Children.OfType<IGamePieceControl>()
                .Where(control => !control.Piece.IsDead && a_location.Equals(GetLocation(control as DependencyObject)))
                .Select(control => control.Piece)
                .FirstOrDefault();
        }

        /// <summary>
        /// Matches by reference, so controls of dead pieces are found too; returns null if no
        /// control holds the piece.
        /// </summary>
        public IGamePieceControl GetPieceControl(GamePiece a_piece)
        {
            return Children.OfType<IGamePieceControl>()
                .Where(control => ReferenceEquals(a_piece, control.Piece))
                .FirstOrDefault();
        }

        /// <summary>
        /// The query is deferred: children are scanned only when the result is enumerated. Results
        /// are ordered nearest first and exclude the piece itself and dead pieces.
        /// </summary>
        public IEnumerable<GamePiece> GetPiecesWithinRange(GamePiece a_piece, double a_distance)
        {
            var location = GetPieceLocation(a_piece);
            return Children.OfType<IGamePieceControl>()
                .Where(control => !control.Piece.IsDead
                                  && !ReferenceEquals(a_piece, control.Piece)
                                  && location.GetDistance(GetLocation(control as UIElement)) <= a_distance)
                .OrderBy(control => location.GetDistance(GetLocation(control as UIElement)))
                .Select(control => control.Piece);
        }

        /// <summary>
        /// Same as GetPiecesWithinRange without a distance limit, so this returns every other
        /// living piece, nearest first.
        /// </summary>
        public IEnumerable<GamePiece> GetClosestPieces(GamePiece a_piece)
        {
            var location = GetPieceLocation(a_piece);
            return Children.OfType<IGamePieceControl>()
                .Where(control => !control.Piece.IsDead && !ReferenceEquals(a_piece, control.Piece))
                .OrderBy(control => location.GetDistance(GetLocation(control as UIElement)))
                .Select(control => control.Piece);
        }

        /// <summary>
        /// Filters by direction only, through WithinAngleRange, then sorts by distance.
        /// </summary>
        public IEnumerable<GamePiece> GetPiecesWithinAngle(GamePiece a_piece, double a_angle, double a_range)
        {
            var location = GetPieceLocation(a_piece);
            return Children.OfType<IGamePieceControl>()
                .Where(control => !control.Piece.IsDead
                                  && !ReferenceEquals(a_piece, control.Piece)
                                  && WithinAngleRange(a_piece, control.Piece, a_angle, a_range))
                .OrderBy(control => location.GetDistance(GetLocation(control as UIElement)))
                .Select(control => control.Piece);
        }

        /// <summary>
        /// Returns the free cells within a_steps of the piece. The piece's own cell is at distance
        /// 0, but it is dropped while the piece is alive, because GetPieceAt finds the piece there.
        /// </summary>
        public IEnumerable<HexLocation> GetStepLocations(GamePiece a_piece, double a_steps)
        {
            var location = GetPieceLocation(a_piece);
            // The 0.0001 slack keeps cells whose floating-point distance lands a hair above a
            // whole step count.
            IEnumerable<HexLocation> locations = Children.OfType<HexCell>()
                .Select(cell => GetLocation(cell))
                .Where(loc => loc.GetDistance(location) <= a_steps + 0.0001);
            locations = locations.Where(neighbor => GetPieceAt(neighbor) == null);
            // ToArray runs the filters now, against the current children, instead of each time the
            // result is enumerated.
            return locations.ToArray();
        }

        /// <summary>
        /// Orders reachable cells by ascending distance to a_other and takes the last. Equally far
        /// cells resolve to the later one in child order, and the result is null when no cell is
        /// free.
        /// </summary>
        public HexLocation GetStepFarthestFrom(GamePiece a_piece, double a_steps, GamePiece a_other)
        {
            var location = GetPieceLocation(a_other);
            var ordered = GetStepLocations(a_piece, a_steps).OrderBy(loc => loc.GetDistance(location));
            return ordered.LastOrDefault();
        }

        /// <summary>
        /// Mirror of GetStepFarthestFrom, taking the first of the same ordering.
        /// </summary>
        public HexLocation GetStepClosestTo(GamePiece a_piece, double a_steps, GamePiece a_other)
        {
            var location = GetPieceLocation(a_other);
            var ordered = GetStepLocations(a_piece, a_steps).OrderBy(loc => loc.GetDistance(location));
            return ordered.FirstOrDefault();
        }

        /// <summary>
        /// Tests whether the bearing from a_first to a_second lies inside a sector a_range wide,
        /// centered on a_angle. Bounds that pass ±180 are wrapped, which can leave min above max;
        /// the sector then straddles ±180 and is matched in two parts. Example: a_angle 170 with
        /// a_range 40 gives min 150 and max 190, wrapped to -170, so 175 and -175 match but 0 does
        /// not.
        /// </summary>
        private bool WithinAngleRange(GamePiece a_first, GamePiece a_second, double a_angle, double a_range)
        {
            var first = GetPieceLocation(a_first);
            var second = GetPieceLocation(a_second);
            double angle = first.GetAngle(second);
            double min = a_angle - Math.Abs(a_range / 2d);
            double max = a_angle + Math.Abs(a_range / 2d);
            if (max > 180d)
                max -= 360d;
            if (min < -180d)
                min += 360d;
            if (min <= max)
                return min <= angle && angle <= max;
            return angle >= min || angle <= max;
        }

        /// <summary>
        /// Rebuilds the board from scratch: Children.Clear removes every child, including piece
        /// controls and temporary elements, not only cells. Columns alternate parity, and each pair
        /// of adjacent columns shares an X, so columns 0, 1, 2, 3 get (X,Z) of (0,0), (0,1), (1,0),
        /// (1,1).
        /// </summary>
        private void CreateCells()
        {
            int parity = 0;
            Children.Clear();
            for (int column = 0; column < Columns; column++)
            {
                for (int row = 0; row < Rows; row++)
                {
                    int x = (int)Math.Floor(column / 2d);
                    var cell = new HexCell();
                    SetLocation(cell, new HexLocation(x, row, parity));
                    Children.Add(cell);
                }
                parity = 1 - parity;
            }
        }

        /// <summary>
        /// Returns null for a null object, or for one whose Location is unset or not a HexLocation;
        /// layout and queries use this to tell board children from other elements.
        /// </summary>
        public static HexLocation GetLocation(DependencyObject ob)
        {
            if (ob == null)
                return null;
            object value = ob.GetValue(LocationProperty);
            if (!(value is HexLocation))
                return null;
            return (HexLocation)ob.GetValue(LocationProperty);
        }

        public static void SetLocation(DependencyObject ob, HexLocation value)
        {
            if (ob == null)
                return;
            ob.SetValue(LocationProperty, value);
        }

        /// <summary>
        /// Reads the rectangle ArrangeOverride last gave the element; it is an empty default Rect
        /// before the first arrange or for a null object.
        /// </summary>
        public static Rect GetBounds(DependencyObject ob)
        {
            if (ob == null)
                return default(Rect);
            object value = ob.GetValue(BoundsProperty);
            if (!(value is Rect))
                return default(Rect);
            return (Rect)ob.GetValue(BoundsProperty);
        }

        public static void SetBounds(DependencyObject ob, Rect value)
        {
            if (ob == null)
                return;
            ob.SetValue(BoundsProperty, value);
        }

        /// <summary>
        /// Both size properties rebuild the whole board on change.
        /// </summary>
        private static void OnColumnsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is HexGrid)
                (obj as HexGrid).CreateCells();
        }

        private static void OnRowsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is HexGrid)
                (obj as HexGrid).CreateCells();
        }

        /// <summary>
        /// In board units, hexes are 2 wide and √3 tall and columns step 1.5, so the board spans
        /// Columns*1.5+0.5 by Rows*√3+√3/2. One scale factor keeps the hexes regular: width decides
        /// when the board is relatively wider than the space, height otherwise. Example: a 5 by 5
        /// board is 8 by about 9.53; in 800 by 400 space the ratios are about 0.84 and 2, so the
        /// scale is 400/9.53, about 42.
        /// </summary>
        protected override Size MeasureOverride(Size a_availableSize)
        {
            double sqrt3 = Math.Sqrt(3d);
            var gridSize = new Size(Columns * 1.5 + 0.5, Rows * sqrt3 + sqrt3 / 2d);
            double availableRatio = a_availableSize.Width / a_availableSize.Height;
            double gridRatio = gridSize.Width / gridSize.Height;
            double scale = 0d;
            if (gridRatio >= availableRatio)
                scale = a_availableSize.Width / gridSize.Width;
            else
                scale = a_availableSize.Height / gridSize.Height;

            var cellSize = new Size(2d * scale, sqrt3 * scale);
            // Only located children are measured, each at the size of one hex.
            foreach (UIElement child in Children)
            {
                var location = GetLocation(child);
                if (location == null)
                    continue;
                child.Measure(cellSize);
            }
            // Claims all available space; along an infinite side it claims the scaled grid's extent.
            return new Size(double.IsInfinity(a_availableSize.Width) ? gridSize.Width * scale : a_availableSize.Width,
                            double.IsInfinity(a_availableSize.Height) ? gridSize.Height * scale : a_availableSize.Height);
        }

        /// <summary>
        /// Recomputes the same scale as MeasureOverride from the final size, then centers the
        /// scaled board with equal margins on the axis that has room to spare.
        /// </summary>
        protected override Size ArrangeOverride(Size a_finalSize)
        {
            double sqrt3 = Math.Sqrt(3d);
            var gridSize = new Size(Columns * 1.5 + 0.5, Rows * sqrt3 + sqrt3 / 2d);
            double finalRatio = a_finalSize.Width / a_finalSize.Height;
            double gridRatio = gridSize.Width / gridSize.Height;
            double scale = 0d;
            if (gridRatio >= finalRatio)
                scale = a_finalSize.Width / gridSize.Width;
            else
                scale = a_finalSize.Height / gridSize.Height;

            gridSize = new Size(gridSize.Width * scale, gridSize.Height * scale);
            var offset = new Point((a_finalSize.Width - gridSize.Width) / 2d, (a_finalSize.Height - gridSize.Height) / 2d);
            var cellSize = new Size(2d * scale, sqrt3 * scale);

            foreach (UIElement child in Children)
            {
                var location = GetLocation(child);
                if (location == null)
                {
                    // Children without a Location are pinned to the top-left corner at their
                    // desired size.
                    child.Arrange(new Rect(new Point(0d, 0d), child.DesiredSize));
                }
                else
                {
                    // Each X covers two columns 3 units apart; Z=0 columns drop half a hex height,
                    // and Z=1 columns shift 1.5 right. Example: (1,2,1) gives left 4.5 and top 2√3
                    // before scaling.
                    double left = location.X * 3d;
                    double top = location.Y * sqrt3;
                    if (location.Z == 0)
                        top += sqrt3 / 2d;
                    else
                        left += 1.5;
                    left = left * scale + offset.X;
                    top = top * scale + offset.Y;
                    var bounds = new Rect(left, top, cellSize.Width, cellSize.Height);
                    // Stored so other code can read, through GetBounds, where the child was
                    // placed.
                    SetBounds(child, bounds);
                    child.Arrange(bounds);
                }
            }
            return a_finalSize;
        }

        /// <summary>
        /// Adds the element to the panel and records it for ClearTemporary.
        /// </summary>
        public void AddTemporaryChild(UIElement a_element)
        {
            Children.Add(a_element);
            _temporaryChildren.Add(a_element);
        }

        public void ClearTemporary()
        {
            foreach (var element in _temporaryChildren)
                Children.Remove(element);
            _temporaryChildren.Clear();
        }

        /// <summary>
        /// Attached to cells and piece controls; null means the child is not on the board.
        /// </summary>
        public static readonly DependencyProperty LocationProperty =
            DependencyProperty.RegisterAttached("Location", typeof(HexLocation), typeof(HexGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty BoundsProperty =
            DependencyProperty.RegisterAttached("Bounds", typeof(Rect), typeof(HexGrid), new PropertyMetadata(default(Rect)));

        /// <summary>
        /// Defaults to 5; any change calls CreateCells.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(int), typeof(HexGrid), new PropertyMetadata(5, OnColumnsPropertyChanged));

        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(int), typeof(HexGrid), new PropertyMetadata(5, OnRowsPropertyChanged));
    }
}

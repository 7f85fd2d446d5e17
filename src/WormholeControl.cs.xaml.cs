/*
 * Draws a wormhole as a line between its two planet systems. Position scales the systems'
 * coordinates from a 150-by-100 space to the target size, fits the control to the bounding box of
 * the two points, enforces a minimum of 5 on each side, and then draws the line. A later size
 * change draws the line again.
 */
namespace EmpireOfSmoke {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Windows.Resources;
    using EmpireOfSmoke.Contracts;
    using EmpireOfSmoke.Models;
    
    
    public class WormholeControl : UserControl, IGameControl {
        
        private readonly EmpireOfSmoke.Models.Wormhole _wormhole;
        /// <summary>
        /// These flags are set by Position when the width or height was padded up to 5.
        /// PositionLine then centers the line across that dimension.
        /// </summary>
        private bool _horizontallyBuffered = false;
        private bool _verticalBuffered = false;
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Shapes.Line Line;
        private bool _contentLoaded;
        
        public WormholeControl(EmpireOfSmoke.Models.Wormhole a_wormhole) {
            if ((a_wormhole == null)) {
                throw new System.ArgumentNullException("a_wormhole");
            }
            this.SizeChanged += OnSizeChanged;
            this.InitializeComponent();
            _wormhole = a_wormhole;
        }
        
        private void OnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e) {
            PositionLine();
        }

        private void PositionLine() {
            var startPosition = _wormhole.System1.Location;
            var endPosition = _wormhole.System2.Location;

            // This is the angle of the box's diagonal. For example, with Width 40 and Height 30
            // the cosine is 0.8 and the sine is 0.6, so the ends are inset 15 along the diagonal,
            // at (12, 9) and (28, 21).
            var angle = Math.Atan2(Height, Width);
            var incline = (endPosition.Y - startPosition.Y) / (endPosition.X - startPosition.X);
            // The sign of the slope chooses the diagonal. A non-negative slope runs from top-left
            // to bottom-right; otherwise the line runs from bottom-left to top-right.
            if (incline >= 0) {
                Line.X1 = Math.Cos(angle) * 15;
                Line.Y1 = Math.Sin(angle) * 15;
                Line.X2 = Width - Line.X1;
                Line.Y2 = Height - Line.Y1;
            }
            else {
                Line.X1 = Math.Cos(angle) * 15;
                Line.Y2 = Math.Sin(angle) * 15;
                Line.X2 = Width - Line.X1;
                Line.Y1 = Height - Line.Y2;
            }

            // A padded width means both points are almost at the same X, so the line is drawn
            // vertically through the center.
            if (_horizontallyBuffered) {
                Line.X1 = Width / 2;
                Line.X2 = Width / 2;
            }
            
            if (_verticalBuffered) {
                Line.Y1 = Height / 2;
                Line.Y2 = Height / 2;
            }
        }

        public void Position(System.Windows.Size a_targetSize) {
            // Locations are scaled by the target size over this logical extent. For example, X 75
            // on an 800-wide target maps to 400.
            var systemWidth = 150d;
            var systemHeight = 100d;

            var startPosition = _wormhole.System1.Location;
            var endPosition = _wormhole.System2.Location;

            startPosition.X = a_targetSize.Width * (startPosition.X / systemWidth);
            startPosition.Y = a_targetSize.Height * (startPosition.Y / systemHeight);

            endPosition.X = a_targetSize.Width * (endPosition.X / systemWidth);
            endPosition.Y = a_targetSize.Height * (endPosition.Y / systemHeight);

            var top = Math.Min(startPosition.Y, endPosition.Y);
            var left = Math.Min(startPosition.X, endPosition.X);

            var width = Math.Max(startPosition.X, endPosition.X) - left;
            var height = Math.Max(startPosition.Y, endPosition.Y) - top;

            var horizontalBuffer = 0d;
            var verticalBuffer = 0d;

            _horizontallyBuffered = false;
            _verticalBuffered = false;
            
            // Thin boxes are padded to 5. For example, a width of 2 gets a buffer of 3, and the
            // left edge moves by 1.5.
            if (width < 5) {
                horizontalBuffer = 5 - width;
                width = 5;
                _horizontallyBuffered = true;
            }
            
            if (height < 5) {
                verticalBuffer = 5 - height;
                height = 5;
                _verticalBuffered = true;
            }
            
            Width = width;
            Height = height;

            Canvas.SetTop(this, top - verticalBuffer / 2);
            Canvas.SetLeft(this, left - horizontalBuffer / 2);
                        
            // This call comes last because PositionLine reads the Width, Height and flags set
            // above.
            PositionLine();
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/EmpireOfSmoke;component/WormholeControl.cs.xaml", System.UriKind.Relative));
            LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            Line = ((System.Windows.Shapes.Line)(this.FindName("Line")));
        }
    }
}

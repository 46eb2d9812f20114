/*
 * Draws a straight horizontal or vertical line through the middle of the control, with optional
 * arrow or dimension marks at each end. Only the pen is cached. Color and width changes rebuild
 * it, while angle and end changes just invalidate, because OnPaint reads them directly. The size
 * of the end marks comes from the control's thickness across the line: Height for a horizontal
 * line and Width for a vertical one. A thicker control therefore gives larger marks.
 */
namespace Miretra.WinForms.Graphics {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.ComponentModel;

    public class Line : TransparentControl {
        private System.Drawing.Color foregroundColor = System.Drawing.Color.Black;

        private System.Drawing.Pen foregroundPen;

        private int foregroundPenWidth = 2;
        /// <summary>
        /// Chooses both the line direction and which control dimension sizes the end marks.
        /// </summary>
        private LineAngles lineAngle = LineAngles.Horizontal;
        private LineEnds lineEnd = LineEnds.None;
        /// <summary>
        /// Start is the left end of a horizontal line or the top end of a vertical one. LineEnd is
        /// the opposite end.
        /// </summary>
        private LineEnds lineStart = LineEnds.None;
        private System.ComponentModel.IContainer components = null;

        public enum LineAngles {
            Horizontal,
            Vertical
        }

        public enum LineEnds {
            None,
            Arrow,
            Dimension
        }

        [Category("Appearance")]
        public LineAngles LineAngle {
            get {
                return lineAngle;
            }
            set {
                lineAngle = value;
                // No pen rebuild is needed, because the end marks are recomputed from the control
                // size on every paint.
                Invalidate();
            }
        }

        [Category("Appearance")]
        public LineEnds LineStart {
            get {
                return lineStart;
            }
            set {
                lineStart = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        public LineEnds LineEnd {
            get {
                return lineEnd;
            }
            set {
                lineEnd = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        public int ForegroundPenWidth {
            get {
                return foregroundPenWidth;
            }
            set {
                foregroundPenWidth = value;
                SetupForeground();
            }
        }


        [Category("Appearance")]
        public override Color ForeColor {
            get {
                return foregroundColor;
            }
            set {
                foregroundColor = value;
                SetupForeground();
            }
        }

        #region - Setups -

        private void SetupForeground() {
            if (foregroundPen != null) foregroundPen.Dispose();
            foregroundPen = new Pen(foregroundColor, foregroundPenWidth);
            Invalidate();
        }
        #endregion


        #region - Constructor and Destructor -

        public Line() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The line and its end marks follow the size, so a resize repaints the whole control.
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Builds the pen before any paint, because OnPaint and the mark helpers use it
            // unchecked.
            SetupForeground();
        }

        #endregion

        #region - Events -

        protected override void OnPaint(PaintEventArgs pe) {
            switch (lineAngle) {
                case LineAngles.Horizontal:
                    // Runs along the vertical middle. For a 100x20 control it goes from (0,10) to
                    // (100,10).
                    pe.Graphics.DrawLine(foregroundPen, 0, this.Height / 2, this.Width, this.Height / 2);
                    // The size point gives the along-line reach in X and the half spread in Y. For
                    // a height of 20, the tip (0,10) gets arms to (20,20) and (20,0), so the arrow
                    // spans the full height.
                    if (lineStart == LineEnds.Arrow) DrawArrow(pe.Graphics, new Point(0, this.Height / 2), new Point(this.Height, this.Height / 2));
                    // The negative X turns the arms back into the control. On a 100x20 control the
                    // tip (100,10) gets arms to (80,20) and (80,0).
                    if (lineEnd == LineEnds.Arrow) DrawArrow(pe.Graphics, new Point(this.Width, this.Height / 2), new Point(-this.Height, this.Height / 2));
                    // The tip is inset by half the pen width so the crossbar stroke is not clipped
                    // at the left edge. With width 2 it sits at x=1.
                    if (lineStart == LineEnds.Dimension) DrawDimensionArrow(pe.Graphics, new Point(foregroundPenWidth / 2, this.Height / 2), new Point(this.Height, this.Height / 2));
                    // Adding 1 before halving rounds the inset up. Width 3 gives 2, so the
                    // crossbar is drawn at Width-2.
                    if (lineEnd == LineEnds.Dimension) DrawDimensionArrow(pe.Graphics, new Point(this.Width - (foregroundPenWidth + 1) / 2, this.Height / 2), new Point(-this.Height, this.Height / 2));
                    break;
                case LineAngles.Vertical:
                    pe.Graphics.DrawLine(foregroundPen, this.Width / 2, 0, this.Width / 2, this.Height);
                    // For vertical lines the roles swap: X is the half spread and Y is the reach.
                    // With a width of 20, the tip (10,0) gets arms to (20,20) and (0,20).
                    if (lineStart == LineEnds.Arrow) DrawArrow(pe.Graphics, new Point(this.Width / 2, 0), new Point(this.Width / 2, this.Width));
                    if (lineEnd == LineEnds.Arrow) DrawArrow(pe.Graphics, new Point(this.Width / 2, this.Height), new Point(this.Width / 2, -this.Width));
                    if (lineStart == LineEnds.Dimension) DrawDimensionArrow(pe.Graphics, new Point(this.Width / 2, foregroundPenWidth / 2), new Point(this.Width / 2, this.Width));
                    if (lineEnd == LineEnds.Dimension) DrawDimensionArrow(pe.Graphics, new Point(this.Width / 2, this.Height - (foregroundPenWidth + 1) / 2), new Point(this.Width / 2, -this.Width));
                    break;
            }
        }

        /// <summary>
        /// Draws two arms from the tip. For horizontal lines they go to tip+size.X with the spread
        /// ±size.Y. For vertical lines they go to tip+size.Y with the spread ±size.X. A negative
        /// reach points the arms the other way.
        /// </summary>
        protected void DrawArrow(Graphics graphics, Point tip, Point size) {
            if (lineAngle == LineAngles.Horizontal) {
                graphics.DrawLine(foregroundPen, tip, new Point(tip.X + size.X, tip.Y + size.Y));
                graphics.DrawLine(foregroundPen, tip, new Point(tip.X + size.X, tip.Y - size.Y));
            }
            else {
                graphics.DrawLine(foregroundPen, tip, new Point(tip.X + size.X, tip.Y + size.Y));
                graphics.DrawLine(foregroundPen, tip, new Point(tip.X - size.X, tip.Y + size.Y));
            }
        }

        protected void DrawDimensionArrow(Graphics graphics, Point tip, Point size) {
            if (lineAngle == LineAngles.Horizontal) {
                graphics.DrawLine(foregroundPen, tip, new Point(tip.X + size.X, tip.Y + size.Y));
                graphics.DrawLine(foregroundPen, tip, new Point(tip.X + size.X, tip.Y - size.Y));
                // Adds a crossbar through the tip, across the line and as long as the arm spread.
                // For a height of 20 and the tip at y=10, it runs from y=0 to y=20.
                graphics.DrawLine(foregroundPen, tip.X, tip.Y - size.Y, tip.X, tip.Y + size.Y);
            }
            else {
                graphics.DrawLine(foregroundPen, tip, new Point(tip.X + size.X, tip.Y + size.Y));
                graphics.DrawLine(foregroundPen, tip, new Point(tip.X - size.X, tip.Y + size.Y));
                // The vertical counterpart: a horizontal bar through the tip spanning ±size.X.
                graphics.DrawLine(foregroundPen, tip.X - size.X, tip.Y, tip.X + size.X, tip.Y);
            }
        }

        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
                // The pen is owned by this control, so it is released here along with the
                // container.
                foregroundPen.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        

        #region Windows.Forms Designer generated code
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}

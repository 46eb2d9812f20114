/*
 * Draws a rectangle filled with a solid color or a linear gradient and outlined with a pen,
 * caching both drawing objects in fields. Each appearance setter stores its value and rebuilds the
 * matching brush or pen, disposing the old one, then invalidates. A client size change rebuilds
 * the gradient brush to match the new bounds. The constructor creates both objects before any
 * paint, because OnPaint uses them without checks.
 */
namespace Miretra.WinForms.Graphics {
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// Derives directly from Control, so the standard background painting runs before OnPaint. The
    /// fill then covers the whole client area.
    /// </summary>
    public class Rectangle : System.Windows.Forms.Control {
        #region - Variables -

        private System.Drawing.Color fillColor = System.Drawing.Color.Red;
        private System.Drawing.Color gradientColor = System.Drawing.Color.WhiteSmoke;
        private System.Drawing.Color foregroundColor = System.Drawing.Color.Black;

        /// <summary>
        /// Owned by this control: SetupFill replaces it, and Dispose releases it.
        /// </summary>
        private System.Drawing.Brush fillBrush;
        private System.Drawing.Pen foregroundPen;

        private int foregroundPenWidth = 2;
        /// <summary>
        /// Angle in degrees for the LinearGradientBrush; it is only used by the Gradient style.
        /// </summary>
        private float fillAngle;
        private FillStyles fillStyle = FillStyles.Gradient;
        private System.ComponentModel.IContainer components = null;

        #endregion

        public enum FillStyles {
            Solid,
            Gradient
        }

        [Category("Appearance")]
        public float FillAngle {
            get {
                return fillAngle;
            }
            set {
                fillAngle = value;
                SetupFill();
            }
        }

        [Category("Appearance")]
        public FillStyles FillStyle {
            get {
                return fillStyle;
            }
            set {
                fillStyle = value;
                SetupFill();
            }
        }

        [Category("Appearance")]
        public Color GradientColor {
            get {
                return gradientColor;
            }
            set {
                gradientColor = value;
                SetupFill();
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
        public Color FillColor {
            get {
                return fillColor;
            }
            set {
                fillColor = value;
                SetupFill();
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

        private void SetupFill() {
            // The previous brush is disposed before replacement, so property changes do not pile
            // up GDI objects.
            if (fillBrush != null) fillBrush.Dispose();
            switch (fillStyle) {
                case FillStyles.Gradient:
                    // A LinearGradientBrush cannot be built from an empty rectangle. At zero width
                    // or height the gradient style uses a solid brush in the fill color instead.
                    if (Width>0 && Height>0) {
                        fillBrush = new LinearGradientBrush(new System.Drawing.Rectangle(0, 0, Width, Height), fillColor, gradientColor, fillAngle);
                    }
                    else {
                        fillBrush = new SolidBrush(fillColor);
                    }
                    break;
                case FillStyles.Solid:
                    fillBrush = new SolidBrush(fillColor);
                    break;
            }
            Invalidate();
        }

        #endregion


        #region - Constructor and Destructor -

        public Rectangle() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The gradient is tied to the current bounds, so every resize must rebuild it through
            // SetupFill.
            this.ClientSizeChanged +=new EventHandler(Shape_ClientSizeChanged);

            // Both objects must exist before the first paint, which uses them directly.
            SetupFill();
            SetupForeground();
        }

        #endregion

        #region - Events -

        private void Shape_ClientSizeChanged(object sender, System.EventArgs e) {
            SetupFill();
        }

        protected override void OnPaint(PaintEventArgs pe) {
            pe.Graphics.FillRectangle(fillBrush, 0, 0, Width, Height);
            // The pen is centered on the path, so the border is inset by half its width to stay
            // inside the control. With width 2 on a 100x50 control, the outline is drawn at (1,1)
            // with size 98x48.
            pe.Graphics.DrawRectangle(foregroundPen, foregroundPenWidth / 2, foregroundPenWidth / 2, Width - foregroundPenWidth, Height - foregroundPenWidth);
        }

        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
                fillBrush.Dispose();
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

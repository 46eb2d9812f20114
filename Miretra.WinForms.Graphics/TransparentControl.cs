/*
 * Base class for the shape controls that want what lies behind them to show through. It adds the
 * WS_EX_TRANSPARENT extended window style when the window is created and skips background
 * painting, so only what a subclass draws in OnPaint appears.
 */
namespace Miretra.WinForms.Graphics {
    using System.Windows.Forms;
    using System.ComponentModel;
    
    /// <summary>
    /// Provides a user control which is transparent
    /// </summary>
    public class TransparentControl : System.Windows.Forms.Control {
        private const int WS_EX_TRANSPARENT = 0x00000020;

        protected override CreateParams CreateParams {
            get {
                CreateParams cp = base.CreateParams;
                // The flag is added to the base style bits. CreateParams is read when the window
                // handle is created, so the style applies from then on.
                cp.ExStyle |= WS_EX_TRANSPARENT;
                return cp;
            }
        }

        private System.ComponentModel.IContainer components = null;

        public TransparentControl() {
            // Work around for the transparency issue
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.UpdateStyles();
        }

        protected override void OnPaint(PaintEventArgs pe) {
            base.OnPaint(pe);
        }

        /// <summary>
        /// Left empty so no background fill erases what lies beneath the control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent) {
            
        }

        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows.Forms Designer generated code
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}

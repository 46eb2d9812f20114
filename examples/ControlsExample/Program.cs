/*
 * Builds one demo window: shapes from Miretra.WinForms.Graphics fill the top strip and a
 * CommunicationTraceViewer sits below. The viewer is started and fed a few sample trace entries
 * before Application.Run shows the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Miretra.Tools.CommunicationTraceViewer;
using Miretra.WinForms.Graphics;

namespace ControlsExample
{
    /// <summary>
    /// One window with the shapes of Miretra.WinForms.Graphics and a communication trace fed with
    /// local, remote and information runs.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Form form = new Form { Text = "Controls example", ClientSize = new Size(800, 560) };

            form.Controls.Add(new Ellipse { Location = new Point(20, 20), Size = new Size(160, 100), FillColor = Color.Gold, ForeColor = Color.DarkRed, ForegroundPenWidth = 3 });
            form.Controls.Add(new Miretra.WinForms.Graphics.Rectangle { Location = new Point(200, 20), Size = new Size(160, 100), FillStyle = Miretra.WinForms.Graphics.Rectangle.FillStyles.Solid, FillColor = Color.SteelBlue, ForeColor = Color.Navy });
            // The gradient fill uses FillColor, GradientColor and FillAngle together, while the
            // solid rectangle beside it needs only FillColor.
            form.Controls.Add(new Miretra.WinForms.Graphics.Rectangle
            {
                Location = new Point(380, 20), Size = new Size(160, 100), FillStyle = Miretra.WinForms.Graphics.Rectangle.FillStyles.Gradient,
                FillColor = Color.SteelBlue, GradientColor = Color.WhiteSmoke, FillAngle = 45, ForeColor = Color.Black
            });
            form.Controls.Add(new Line { Location = new Point(20, 140), Size = new Size(520, 24), LineStart = Line.LineEnds.Arrow, LineEnd = Line.LineEnds.Dimension, ForeColor = Color.Orange });
            // LineAngle Vertical goes with a tall, narrow 24 by 150 box, while the line above
            // keeps its default angle in a wide 520 by 24 box.
            form.Controls.Add(new Line { Location = new Point(580, 20), Size = new Size(24, 150), LineAngle = Line.LineAngles.Vertical, LineStart = Line.LineEnds.Dimension, LineEnd = Line.LineEnds.Arrow, ForeColor = Color.DarkGreen });

            CommunicationTraceViewer viewer = new CommunicationTraceViewer { Location = new Point(0, 190), Size = new Size(800, 370) };
            form.Controls.Add(viewer);
            // Started before the first entry is written, as the testers also start their viewers
            // before tracing.
            viewer.Start();

            CommunicationTrace.Information("Controls example started");
            // FromLocal takes raw bytes as well as text.
            CommunicationTrace.FromLocal(new byte[] { 0x05, 0x32 });
            // Control, Message and Error give strings that are joined with +, so one entry can mix
            // parts.
            CommunicationTrace.FromLocal(CommunicationTraceViewer.Control("[STX]") + CommunicationTraceViewer.Message("alarm room 12"));
            CommunicationTrace.FromRemote(CommunicationTraceViewer.Control("[ACK]") + CommunicationTraceViewer.Message("accepted"));
            CommunicationTrace.FromRemote(CommunicationTraceViewer.Error("[checksum error]"));
            CommunicationTrace.Information(CommunicationTraceViewer.Message("two runs, one per side"));

            // Unlike the testers, no Environment.Exit follows, since this program starts no serial
            // reader thread.
            Application.Run(form);
        }
    }
}

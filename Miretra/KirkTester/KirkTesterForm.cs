using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using Miretra.Protocol.Sio;
using Miretra.Protocol.Sio.MsfEvents;
using Miretra.Tools.CommunicationTraceViewer;

namespace Miretra.KirkTester
{
	/// <summary>
	/// Plays the KIRK end of the SIO serial link on an open port; the whole window is the
	/// communication trace, where each decoded message is written as information.
	/// </summary>
	class KirkTesterForm : Form
	{
		private SerialPort port;
		private Queue<SioNdu> queue = new Queue<SioNdu>();
		private SimpleKirkReceiver receiver;
		private Tools.CommunicationTraceViewer.CommunicationTraceViewer viewer = new Tools.CommunicationTraceViewer.CommunicationTraceViewer();
		private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

		public KirkTesterForm(SerialPort port)
		{
			this.port = port;
			Text = "KIRK Tester - " + port.PortName;
			ClientSize = new Size(800, 500);
			viewer.Dock = DockStyle.Fill;
			Controls.Add(viewer);
			viewer.Start();

			receiver = new SimpleKirkReceiver(port.BaseStream, queue);
			timer.Interval = 200;
			timer.Tick += timer_Tick;
			timer.Start();
			FormClosing += KirkTesterForm_FormClosing;
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			while (true)
			{
				SioNdu ndu;
				// SimpleKirkReceiver enqueues under the queue's lock, so it is taken here too.
				lock (queue)
				{
					if (queue.Count == 0)
						return;
					ndu = queue.Dequeue();
				}
				CommunicationTrace.Information(Describe(ndu));
			}
		}

		private static string Describe(SioNdu ndu)
		{
			string name = ndu.GetType().Name;
			if (ndu is MsfSetupReqFormatII)
				return name + " LocalNo=" + ((MsfSetupReqFormatII) ndu).LocalNo + " DisplayText=" + ((MsfSetupReqFormatII) ndu).DisplayText;
			if (ndu is MsfRelInd)
				return name + " LocalNo=" + ((MsfRelInd) ndu).LocalNo;
			if (ndu is MsfOutgMessageInd)
				return name + " LocalNo=" + ((MsfOutgMessageInd) ndu).LocalNo;
			if (ndu is MsfPpStatusInd)
				return name + " LocalNo=" + ((MsfPpStatusInd) ndu).LocalNo;
			return name;
		}

		private void KirkTesterForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			timer.Stop();
			viewer.Stop();
			// Under Mono, Kill waits until the pending read sees one more byte, so it runs off
			// the window's thread.
			new Thread(() => { receiver.Kill(); port.Close(); }) { IsBackground = true }.Start();
		}
	}
}

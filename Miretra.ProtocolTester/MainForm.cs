/*
 * WinForms tester that plays room units against a serial link. Start opens the typed or chosen
 * port with the chosen protocol's line settings, and each room unit's buttons send an alarm or
 * RESET through that protocol. Stop or closing the window shuts the protocol down off the window's
 * thread. The protocol field doubles as the started flag, so Send refuses everything while it is
 * null.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using Miretra.Tools.CommunicationTraceViewer;

namespace Miretra.ProtocolTester
{
	/// <summary>
	/// Room units send alarms and resets through the protocol chosen, over the serial port typed
	/// or chosen; the traffic shows in the trace below.
	/// </summary>
	public partial class MainForm : Form
	{
		private IProtocol protocol;
		private SerialPort port;
		private int nextUnitId = 1;

		public MainForm()
		{
			InitializeComponent();
			comboBoxProtocol.Items.AddRange(ProtocolFactory.GetProtocols().ToArray());
			comboBoxProtocol.SelectedIndex = 0;
			comboBoxPort.Items.AddRange(SerialPort.GetPortNames());
			// A machine may have no serial ports, but the port box is not a drop-down list, so a
			// name can still be typed; its Text is what Start uses.
			if (comboBoxPort.Items.Count > 0)
				comboBoxPort.SelectedIndex = 0;
			comboBoxAlarmType.SelectedIndex = 0;
			communicationTraceViewer1.Start();
		}

		private void buttonStart_Click(object sender, EventArgs e)
		{
			string name = (string)comboBoxProtocol.SelectedItem;
			IProtocol newProtocol = ProtocolFactory.CreateProtocol(name);
			// Baud rate, parity, data bits and stop bits come from the protocol; only the port
			// name comes from the box.
			SerialPort newPort = new SerialPort(comboBoxPort.Text, newProtocol.BaudRate, newProtocol.Parity, newProtocol.DataBits, newProtocol.StopBits);
			try
			{
				newPort.Open();
			}
			catch (Exception ex)
			{
				CommunicationTrace.Information(CommunicationTraceViewer.Error(comboBoxPort.Text + ": " + ex.Message));
				// Nothing is stored when opening fails, so the form stays in its stopped state.
				return;
			}
			// The protocol gets its output stream before Start is called.
			newProtocol.OutputStream = newPort.BaseStream;
			newProtocol.Start();
			protocol = newProtocol;
			port = newPort;
			CommunicationTrace.Information(name + " started on " + port.PortName);
			SetStarted(true);
		}

		private void buttonStop_Click(object sender, EventArgs e)
		{
			StopProtocol();
		}

		private void StopProtocol()
		{
			if (protocol == null)
				return;
			IProtocol stoppedProtocol = protocol;
			SerialPort stoppedPort = port;
			// Cleared at once so Send refuses new alarms while the background thread is still
			// stopping the old protocol.
			protocol = null;
			// Under Mono, closing the port does not wake a read that is waiting for the next
			// byte, so Stop is left to wait for it off the window's thread.
			new Thread(() => { stoppedProtocol.Stop(); stoppedPort.Close(); }) { IsBackground = true }.Start();
			CommunicationTrace.Information("Stopped");
			SetStarted(false);
		}

		private void SetStarted(bool started)
		{
			buttonStart.Enabled = !started;
			buttonStop.Enabled = started;
			comboBoxProtocol.Enabled = !started;
			comboBoxPort.Enabled = !started;
		}

		private void buttonAddRoomUnit_Click(object sender, EventArgs e)
		{
			RoomUnitControl unit = new RoomUnitControl();
			// Ids count 1, 2, 3 and so on, and are never reused after a unit is deleted.
			unit.Id = (nextUnitId++).ToString();
			unit.AlarmClicked += RoomUnit_AlarmClicked;
			unit.ResetClicked += RoomUnit_ResetClicked;
			unit.DeleteClicked += RoomUnit_DeleteClicked;
			flowLayoutPanelRoomUnits.Controls.Add(unit);
		}

		/// <summary>
		/// Sends nothing before Start; an alarm the protocol refuses is shown in the trace.
		/// </summary>
		private bool Send(string id, string type)
		{
			if (protocol == null)
			{
				CommunicationTrace.Information(CommunicationTraceViewer.Error("Not started"));
				return false;
			}
			try
			{
				// Resets go through SendAlarm too, with RESET as the type.
				protocol.SendAlarm(id, type);
				return true;
			}
			catch (Exception ex)
			{
				CommunicationTrace.Information(CommunicationTraceViewer.Error(ex.Message));
				return false;
			}
		}

		private void RoomUnit_AlarmClicked(object sender, EventArgs e)
		{
			RoomUnitControl unit = (RoomUnitControl)sender;
			string type = (string)comboBoxAlarmType.SelectedItem;
			if (Send(unit.Id, type))
			{
				// The unit's display changes only when Send returned true.
				unit.DisplayText = type;
				unit.DisplayColor = Color.Red;
			}
		}

		private void RoomUnit_ResetClicked(object sender, EventArgs e)
		{
			RoomUnitControl unit = (RoomUnitControl)sender;
			if (Send(unit.Id, "RESET"))
			{
				unit.DisplayText = "";
				unit.DisplayColor = Color.DarkGray;
			}
		}

		private void RoomUnit_DeleteClicked(object sender, EventArgs e)
		{
			flowLayoutPanelRoomUnits.Controls.Remove((Control)sender);
			((Control)sender).Dispose();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			StopProtocol();
			communicationTraceViewer1.Stop();
		}
	}
}

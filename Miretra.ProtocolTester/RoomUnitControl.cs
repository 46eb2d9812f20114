/*
 * User control whose display label and ID text box are exposed as properties, and whose alarm,
 * reset and delete clicks and ID edits are raised again as events with the control as sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Miretra.ProtocolTester
{
	public partial class RoomUnitControl : UserControl
	{
		public event EventHandler<EventArgs> AlarmClicked;

		public event EventHandler<EventArgs> ResetClicked;

		public event EventHandler<EventArgs> DeleteClicked;

		public event EventHandler<EventArgs> IdChanged;

		public string DisplayText
		{
			get { return labelLCD.Text; }
			set { labelLCD.Text = value; }
		}

		public Color DisplayColor
		{
			get { return labelLCD.BackColor; }
			set { labelLCD.BackColor = value; }
		}

		/// <summary>
		/// Setting Id to a different text also raises IdChanged through the text box's TextChanged
		/// handler.
		/// </summary>
		public string Id
		{
			get { return textBoxId.Text; }
			set { textBoxId.Text = value; }
		}

		public RoomUnitControl()
		{
			InitializeComponent();
		}

		private void buttonAlarm_Click(object sender, EventArgs e)
		{
			// Each handler checks for subscribers first, because invoking an event with none
			// attached would throw a NullReferenceException.
			if (AlarmClicked != null)
				AlarmClicked(this, new EventArgs());
		}

		private void buttonReset_Click(object sender, EventArgs e)
		{
			if (ResetClicked != null)
				ResetClicked(this, new EventArgs());
		}

		private void textBoxId_TextChanged(object sender, EventArgs e)
		{
			if (IdChanged != null)
				IdChanged(this, new EventArgs());
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			if (DeleteClicked != null)
				DeleteClicked(this, new EventArgs());
		}
	}
}

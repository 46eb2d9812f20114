namespace Miretra.ProtocolTester
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.labelProtocol = new System.Windows.Forms.Label();
			this.comboBoxProtocol = new System.Windows.Forms.ComboBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.comboBoxPort = new System.Windows.Forms.ComboBox();
			this.buttonStart = new System.Windows.Forms.Button();
			this.buttonStop = new System.Windows.Forms.Button();
			this.labelAlarmType = new System.Windows.Forms.Label();
			this.comboBoxAlarmType = new System.Windows.Forms.ComboBox();
			this.buttonAddRoomUnit = new System.Windows.Forms.Button();
			this.panelTop = new System.Windows.Forms.Panel();
			this.flowLayoutPanelRoomUnits = new System.Windows.Forms.FlowLayoutPanel();
			this.communicationTraceViewer1 = new Miretra.Tools.CommunicationTraceViewer.CommunicationTraceViewer();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.labelProtocol);
			this.panelTop.Controls.Add(this.comboBoxProtocol);
			this.panelTop.Controls.Add(this.labelPort);
			this.panelTop.Controls.Add(this.comboBoxPort);
			this.panelTop.Controls.Add(this.buttonStart);
			this.panelTop.Controls.Add(this.buttonStop);
			this.panelTop.Controls.Add(this.labelAlarmType);
			this.panelTop.Controls.Add(this.comboBoxAlarmType);
			this.panelTop.Controls.Add(this.buttonAddRoomUnit);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(844, 38);
			this.panelTop.TabIndex = 0;
			// 
			// labelProtocol
			// 
			this.labelProtocol.AutoSize = true;
			this.labelProtocol.Location = new System.Drawing.Point(6, 11);
			this.labelProtocol.Name = "labelProtocol";
			this.labelProtocol.TabIndex = 0;
			this.labelProtocol.Text = "Protocol";
			// 
			// comboBoxProtocol
			// 
			this.comboBoxProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxProtocol.Location = new System.Drawing.Point(58, 8);
			this.comboBoxProtocol.Name = "comboBoxProtocol";
			this.comboBoxProtocol.Size = new System.Drawing.Size(170, 21);
			this.comboBoxProtocol.TabIndex = 1;
			// 
			// labelPort
			// 
			this.labelPort.AutoSize = true;
			this.labelPort.Location = new System.Drawing.Point(236, 11);
			this.labelPort.Name = "labelPort";
			this.labelPort.TabIndex = 2;
			this.labelPort.Text = "Port";
			// 
			// comboBoxPort
			// 
			this.comboBoxPort.Location = new System.Drawing.Point(268, 8);
			this.comboBoxPort.Name = "comboBoxPort";
			this.comboBoxPort.Size = new System.Drawing.Size(120, 21);
			this.comboBoxPort.TabIndex = 3;
			// 
			// buttonStart
			// 
			this.buttonStart.Location = new System.Drawing.Point(396, 7);
			this.buttonStart.Name = "buttonStart";
			this.buttonStart.Size = new System.Drawing.Size(60, 23);
			this.buttonStart.TabIndex = 4;
			this.buttonStart.Text = "Start";
			this.buttonStart.UseVisualStyleBackColor = true;
			this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
			// 
			// buttonStop
			// 
			this.buttonStop.Enabled = false;
			this.buttonStop.Location = new System.Drawing.Point(460, 7);
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.Size = new System.Drawing.Size(60, 23);
			this.buttonStop.TabIndex = 5;
			this.buttonStop.Text = "Stop";
			this.buttonStop.UseVisualStyleBackColor = true;
			this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
			// 
			// labelAlarmType
			// 
			this.labelAlarmType.AutoSize = true;
			this.labelAlarmType.Location = new System.Drawing.Point(532, 11);
			this.labelAlarmType.Name = "labelAlarmType";
			this.labelAlarmType.TabIndex = 6;
			this.labelAlarmType.Text = "Alarm type";
			// 
			// comboBoxAlarmType
			// 
			this.comboBoxAlarmType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAlarmType.Location = new System.Drawing.Point(596, 8);
			this.comboBoxAlarmType.Name = "comboBoxAlarmType";
			this.comboBoxAlarmType.Size = new System.Drawing.Size(130, 21);
			this.comboBoxAlarmType.TabIndex = 7;
			// 
			// buttonAddRoomUnit
			// 
			this.buttonAddRoomUnit.Location = new System.Drawing.Point(734, 7);
			this.buttonAddRoomUnit.Name = "buttonAddRoomUnit";
			this.buttonAddRoomUnit.Size = new System.Drawing.Size(100, 23);
			this.buttonAddRoomUnit.TabIndex = 8;
			this.buttonAddRoomUnit.Text = "Add room unit";
			this.buttonAddRoomUnit.UseVisualStyleBackColor = true;
			this.buttonAddRoomUnit.Click += new System.EventHandler(this.buttonAddRoomUnit_Click);
			this.comboBoxAlarmType.Items.AddRange(new object[] {
			"EMERGENCY",
			"PANIC",
			"PRESENCE",
			"PLANNED_PRESENCE"});
			// 
			// flowLayoutPanelRoomUnits
			// 
			this.flowLayoutPanelRoomUnits.AutoScroll = true;
			this.flowLayoutPanelRoomUnits.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanelRoomUnits.Location = new System.Drawing.Point(0, 38);
			this.flowLayoutPanelRoomUnits.Name = "flowLayoutPanelRoomUnits";
			this.flowLayoutPanelRoomUnits.Size = new System.Drawing.Size(844, 330);
			this.flowLayoutPanelRoomUnits.TabIndex = 1;
			// 
			// communicationTraceViewer1
			// 
			this.communicationTraceViewer1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.communicationTraceViewer1.Location = new System.Drawing.Point(0, 368);
			this.communicationTraceViewer1.Name = "communicationTraceViewer1";
			this.communicationTraceViewer1.Size = new System.Drawing.Size(844, 300);
			this.communicationTraceViewer1.TabIndex = 2;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(844, 668);
			this.Controls.Add(this.flowLayoutPanelRoomUnits);
			this.Controls.Add(this.communicationTraceViewer1);
			this.Controls.Add(this.panelTop);
			this.Name = "MainForm";
			this.Text = "Protocol Tester";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label labelProtocol;
		private System.Windows.Forms.ComboBox comboBoxProtocol;
		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.ComboBox comboBoxPort;
		private System.Windows.Forms.Button buttonStart;
		private System.Windows.Forms.Button buttonStop;
		private System.Windows.Forms.Label labelAlarmType;
		private System.Windows.Forms.ComboBox comboBoxAlarmType;
		private System.Windows.Forms.Button buttonAddRoomUnit;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelRoomUnits;
		private Miretra.Tools.CommunicationTraceViewer.CommunicationTraceViewer communicationTraceViewer1;
	}
}

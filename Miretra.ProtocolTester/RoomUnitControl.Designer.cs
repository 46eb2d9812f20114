namespace Miretra.ProtocolTester
{
	partial class RoomUnitControl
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoomUnitControl));
			this.labelLCD = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxId = new System.Windows.Forms.TextBox();
			this.buttonAlarm = new System.Windows.Forms.Button();
			this.buttonReset = new System.Windows.Forms.Button();
			this.rectangle1 = new Miretra.WinForms.Graphics.Rectangle();
			this.button1 = new System.Windows.Forms.Button();
			this.rectangle2 = new Miretra.WinForms.Graphics.Rectangle();
			this.SuspendLayout();
			// 
			// labelLCD
			// 
			this.labelLCD.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelLCD.BackColor = System.Drawing.Color.DarkGray;
			this.labelLCD.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelLCD.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelLCD.Location = new System.Drawing.Point(21, 73);
			this.labelLCD.Name = "labelLCD";
			this.labelLCD.Size = new System.Drawing.Size(122, 38);
			this.labelLCD.TabIndex = 10;
			this.labelLCD.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(18, 13);
			this.label1.TabIndex = 9;
			this.label1.Text = "ID";
			// 
			// textBoxId
			// 
			this.textBoxId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxId.Location = new System.Drawing.Point(27, 29);
			this.textBoxId.Name = "textBoxId";
			this.textBoxId.Size = new System.Drawing.Size(133, 20);
			this.textBoxId.TabIndex = 8;
			this.textBoxId.TextChanged += new System.EventHandler(this.textBoxId_TextChanged);
			// 
			// buttonAlarm
			// 
			this.buttonAlarm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAlarm.BackColor = System.Drawing.Color.Red;
			this.buttonAlarm.Location = new System.Drawing.Point(91, 133);
			this.buttonAlarm.Name = "buttonAlarm";
			this.buttonAlarm.Size = new System.Drawing.Size(52, 28);
			this.buttonAlarm.TabIndex = 7;
			this.buttonAlarm.UseVisualStyleBackColor = false;
			this.buttonAlarm.Click += new System.EventHandler(this.buttonAlarm_Click);
			// 
			// buttonReset
			// 
			this.buttonReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonReset.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.buttonReset.Location = new System.Drawing.Point(21, 133);
			this.buttonReset.Name = "buttonReset";
			this.buttonReset.Size = new System.Drawing.Size(52, 28);
			this.buttonReset.TabIndex = 6;
			this.buttonReset.UseVisualStyleBackColor = false;
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// rectangle1
			// 
			this.rectangle1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rectangle1.FillAngle = 45F;
			this.rectangle1.FillColor = System.Drawing.Color.White;
			this.rectangle1.FillStyle = Miretra.WinForms.Graphics.Rectangle.FillStyles.Gradient;
			this.rectangle1.ForegroundPenWidth = 1;
			this.rectangle1.GradientColor = System.Drawing.Color.Gainsboro;
			this.rectangle1.Location = new System.Drawing.Point(2, 55);
			this.rectangle1.Name = "rectangle1";
			this.rectangle1.Size = new System.Drawing.Size(157, 121);
			this.rectangle1.TabIndex = 11;
			this.rectangle1.Text = "rectangle1";
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.BackColor = System.Drawing.Color.Transparent;
			this.button1.FlatAppearance.BorderSize = 0;
			this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.button1.Location = new System.Drawing.Point(139, 1);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(21, 21);
			this.button1.TabIndex = 12;
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// rectangle2
			// 
			this.rectangle2.Dock = System.Windows.Forms.DockStyle.Top;
			this.rectangle2.FillAngle = 0F;
			this.rectangle2.FillColor = System.Drawing.Color.SteelBlue;
			this.rectangle2.FillStyle = Miretra.WinForms.Graphics.Rectangle.FillStyles.Gradient;
			this.rectangle2.ForegroundPenWidth = 1;
			this.rectangle2.GradientColor = System.Drawing.Color.WhiteSmoke;
			this.rectangle2.Location = new System.Drawing.Point(0, 0);
			this.rectangle2.Name = "rectangle2";
			this.rectangle2.Size = new System.Drawing.Size(163, 23);
			this.rectangle2.TabIndex = 13;
			this.rectangle2.Text = "rectangle2";
			// 
			// RoomUnitControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.button1);
			this.Controls.Add(this.labelLCD);
			this.Controls.Add(this.buttonAlarm);
			this.Controls.Add(this.buttonReset);
			this.Controls.Add(this.rectangle1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxId);
			this.Controls.Add(this.rectangle2);
			this.Name = "RoomUnitControl";
			this.Size = new System.Drawing.Size(163, 179);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label labelLCD;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxId;
		private System.Windows.Forms.Button buttonAlarm;
		private System.Windows.Forms.Button buttonReset;
		private Miretra.WinForms.Graphics.Rectangle rectangle1;
		private System.Windows.Forms.Button button1;
		private Miretra.WinForms.Graphics.Rectangle rectangle2;
	}
}

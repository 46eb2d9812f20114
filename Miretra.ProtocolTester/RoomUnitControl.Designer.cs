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
			this.labelId = new System.Windows.Forms.Label();
			this.textBoxId = new System.Windows.Forms.TextBox();
			this.buttonAlarm = new System.Windows.Forms.Button();
			this.buttonReset = new System.Windows.Forms.Button();
			this.rectangleBackground = new Miretra.WinForms.Graphics.Rectangle();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.rectangleTitleBar = new Miretra.WinForms.Graphics.Rectangle();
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
			// labelId
			// 
			this.labelId.AutoSize = true;
			this.labelId.Location = new System.Drawing.Point(3, 32);
			this.labelId.Name = "labelId";
			this.labelId.Size = new System.Drawing.Size(18, 13);
			this.labelId.TabIndex = 9;
			this.labelId.Text = "ID";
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
			// rectangleBackground
			// 
			this.rectangleBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rectangleBackground.FillAngle = 45F;
			this.rectangleBackground.FillColor = System.Drawing.Color.White;
			this.rectangleBackground.FillStyle = Miretra.WinForms.Graphics.Rectangle.FillStyles.Gradient;
			this.rectangleBackground.ForegroundPenWidth = 1;
			this.rectangleBackground.GradientColor = System.Drawing.Color.Gainsboro;
			this.rectangleBackground.Location = new System.Drawing.Point(2, 55);
			this.rectangleBackground.Name = "rectangleBackground";
			this.rectangleBackground.Size = new System.Drawing.Size(157, 121);
			this.rectangleBackground.TabIndex = 11;
			this.rectangleBackground.Text = "rectangleBackground";
			// 
			// buttonDelete
			// 
			this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonDelete.BackColor = System.Drawing.Color.Transparent;
			this.buttonDelete.FlatAppearance.BorderSize = 0;
			this.buttonDelete.Image = ((System.Drawing.Image)(resources.GetObject("buttonDelete.Image")));
			this.buttonDelete.Location = new System.Drawing.Point(139, 1);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(21, 21);
			this.buttonDelete.TabIndex = 12;
			this.buttonDelete.UseVisualStyleBackColor = false;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// rectangleTitleBar
			// 
			this.rectangleTitleBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.rectangleTitleBar.FillAngle = 0F;
			this.rectangleTitleBar.FillColor = System.Drawing.Color.SteelBlue;
			this.rectangleTitleBar.FillStyle = Miretra.WinForms.Graphics.Rectangle.FillStyles.Gradient;
			this.rectangleTitleBar.ForegroundPenWidth = 1;
			this.rectangleTitleBar.GradientColor = System.Drawing.Color.WhiteSmoke;
			this.rectangleTitleBar.Location = new System.Drawing.Point(0, 0);
			this.rectangleTitleBar.Name = "rectangleTitleBar";
			this.rectangleTitleBar.Size = new System.Drawing.Size(163, 23);
			this.rectangleTitleBar.TabIndex = 13;
			this.rectangleTitleBar.Text = "rectangleTitleBar";
			// 
			// RoomUnitControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.labelLCD);
			this.Controls.Add(this.buttonAlarm);
			this.Controls.Add(this.buttonReset);
			this.Controls.Add(this.rectangleBackground);
			this.Controls.Add(this.labelId);
			this.Controls.Add(this.textBoxId);
			this.Controls.Add(this.rectangleTitleBar);
			this.Name = "RoomUnitControl";
			this.Size = new System.Drawing.Size(163, 179);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label labelLCD;
		private System.Windows.Forms.Label labelId;
		private System.Windows.Forms.TextBox textBoxId;
		private System.Windows.Forms.Button buttonAlarm;
		private System.Windows.Forms.Button buttonReset;
		private Miretra.WinForms.Graphics.Rectangle rectangleBackground;
		private System.Windows.Forms.Button buttonDelete;
		private Miretra.WinForms.Graphics.Rectangle rectangleTitleBar;
	}
}

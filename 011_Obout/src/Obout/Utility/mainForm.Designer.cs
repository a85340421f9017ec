namespace Obout.Utility
{
	partial class mainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(mainForm));
            this.btnVSInstall = new System.Windows.Forms.Button();
            this.btnDemoSamples = new System.Windows.Forms.Button();
            this.tipDemo = new System.Windows.Forms.ToolTip(this.components);
            this.tipVS = new System.Windows.Forms.ToolTip(this.components);
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnVSInstall
            // 
            this.btnVSInstall.BackgroundImage = global::Obout.Utility.Properties.Resources.bg_button_green;
            this.btnVSInstall.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnVSInstall.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnVSInstall.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(128)))), ((int)(((byte)(1)))));
            this.btnVSInstall.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(128)))), ((int)(((byte)(1)))));
            this.btnVSInstall.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(128)))), ((int)(((byte)(1)))));
            this.btnVSInstall.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnVSInstall.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnVSInstall.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(252)))), ((int)(((byte)(226)))));
            this.btnVSInstall.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnVSInstall.Location = new System.Drawing.Point(176, 85);
            this.btnVSInstall.Name = "btnVSInstall";
            this.btnVSInstall.Size = new System.Drawing.Size(151, 60);
            this.btnVSInstall.TabIndex = 1;
            this.btnVSInstall.Text = "Install controls into Visual Studio toolbox";
            this.btnVSInstall.UseVisualStyleBackColor = false;
            this.btnVSInstall.Click += new System.EventHandler(this.btnVSInstall_Click);
            // 
            // btnDemoSamples
            // 
            this.btnDemoSamples.BackgroundImage = global::Obout.Utility.Properties.Resources.bg_button_green;
            this.btnDemoSamples.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnDemoSamples.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDemoSamples.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(128)))), ((int)(((byte)(1)))));
            this.btnDemoSamples.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(128)))), ((int)(((byte)(1)))));
            this.btnDemoSamples.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(128)))), ((int)(((byte)(1)))));
            this.btnDemoSamples.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDemoSamples.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnDemoSamples.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(252)))), ((int)(((byte)(226)))));
            this.btnDemoSamples.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnDemoSamples.Location = new System.Drawing.Point(12, 85);
            this.btnDemoSamples.Name = "btnDemoSamples";
            this.btnDemoSamples.Size = new System.Drawing.Size(151, 60);
            this.btnDemoSamples.TabIndex = 0;
            this.btnDemoSamples.Text = "Run examples \r\nin browser";
            this.btnDemoSamples.UseVisualStyleBackColor = false;
            this.btnDemoSamples.Click += new System.EventHandler(this.btnDemoSamples_Click);
            // 
            // tipDemo
            // 
            this.tipDemo.ShowAlways = true;
            this.tipDemo.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.tipDemo.ToolTipTitle = "Run Samples";
            // 
            // tipVS
            // 
            this.tipVS.ShowAlways = true;
            this.tipVS.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.tipVS.ToolTipTitle = "Install Visual Studio Toolbox";
            // 
            // linkLabel1
            // 
            this.linkLabel1.ActiveLinkColor = System.Drawing.Color.Black;
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(112)))), ((int)(((byte)(165)))));
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(112)))), ((int)(((byte)(165)))));
            this.linkLabel1.Location = new System.Drawing.Point(9, 167);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(57, 13);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "obout.example";
            this.linkLabel1.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(112)))), ((int)(((byte)(165)))));
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // linkLabel2
            // 
            this.linkLabel2.ActiveLinkColor = System.Drawing.Color.Black;
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(112)))), ((int)(((byte)(165)))));
            this.linkLabel2.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(112)))), ((int)(((byte)(165)))));
            this.linkLabel2.Location = new System.Drawing.Point(81, 167);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(82, 13);
            this.linkLabel2.TabIndex = 3;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "Contact support";
            this.linkLabel2.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(112)))), ((int)(((byte)(165)))));
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(65)))), ((int)(((byte)(123)))));
            this.label1.Location = new System.Drawing.Point(9, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(186, 18);
            this.label1.TabIndex = 4;
            this.label1.Text = "What would you like to do?";
            // 
            // mainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::Obout.Utility.Properties.Resources.home;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(338, 202);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.linkLabel2);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.btnVSInstall);
            this.Controls.Add(this.btnDemoSamples);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "mainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.mainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion



        private System.Windows.Forms.Button btnDemoSamples;
        private System.Windows.Forms.Button btnVSInstall;
        private System.Windows.Forms.ToolTip tipDemo;
        private System.Windows.Forms.ToolTip tipVS;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private System.Windows.Forms.Label label1;
	}


}

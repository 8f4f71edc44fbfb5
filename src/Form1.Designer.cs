namespace ルービックキューブ
{
    partial class Form1
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PictureBox displayPic;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ComboBox cubeSizeText;
        private System.Windows.Forms.TrackBar lightingBar;
        private System.Windows.Forms.Button breakBut;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.displayPic = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.cubeSizeText = new System.Windows.Forms.ComboBox();
            this.lightingBar = new System.Windows.Forms.TrackBar();
            this.breakBut = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.displayPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lightingBar)).BeginInit();
            this.SuspendLayout();
            // 
            // displayPic
            // 
            this.displayPic.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.displayPic.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.displayPic.Location = new System.Drawing.Point(36, 45);
            this.displayPic.Name = "displayPic";
            this.displayPic.Size = new System.Drawing.Size(510, 510);
            this.displayPic.TabIndex = 0;
            this.displayPic.TabStop = false;
            this.displayPic.SizeChanged += new System.EventHandler(this.displayPic_SizeChanged);
            this.displayPic.MouseDown += new System.Windows.Forms.MouseEventHandler(this.displayPic_MouseDown);
            this.displayPic.MouseUp += new System.Windows.Forms.MouseEventHandler(this.displayPic_MouseUp);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // cubeSizeText
            // 
            this.cubeSizeText.FormattingEnabled = true;
            this.cubeSizeText.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12"});
            this.cubeSizeText.Location = new System.Drawing.Point(12, 4);
            this.cubeSizeText.Name = "cubeSizeText";
            this.cubeSizeText.Size = new System.Drawing.Size(49, 20);
            this.cubeSizeText.TabIndex = 4;
            this.cubeSizeText.Text = "3";
            this.cubeSizeText.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // lightingBar
            // 
            this.lightingBar.LargeChange = 1;
            this.lightingBar.Location = new System.Drawing.Point(148, 4);
            this.lightingBar.Maximum = 6;
            this.lightingBar.Name = "lightingBar";
            this.lightingBar.Size = new System.Drawing.Size(104, 45);
            this.lightingBar.TabIndex = 5;
            this.lightingBar.Scroll += new System.EventHandler(this.lightingBar_Scroll);
            // 
            // breakBut
            // 
            this.breakBut.Location = new System.Drawing.Point(67, 4);
            this.breakBut.Name = "breakBut";
            this.breakBut.Size = new System.Drawing.Size(75, 23);
            this.breakBut.TabIndex = 6;
            this.breakBut.Text = "崩す";
            this.breakBut.UseVisualStyleBackColor = true;
            this.breakBut.Click += new System.EventHandler(this.breakBut_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 586);
            this.Controls.Add(this.breakBut);
            this.Controls.Add(this.cubeSizeText);
            this.Controls.Add(this.displayPic);
            this.Controls.Add(this.lightingBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(780, 780);
            this.MinimumSize = new System.Drawing.Size(300, 325);
            this.Name = "Form1";
            this.Text = "立方体パズル";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.displayPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lightingBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

namespace SDVXChartManager
{
    partial class AddSongDialog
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
            this.coverBox = new System.Windows.Forms.PictureBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxMusicID = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboDiff = new System.Windows.Forms.ComboBox();
            this.buttonAutoID = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelStatus = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.progressTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.coverBox)).BeginInit();
            this.SuspendLayout();
            // 
            // coverBox
            // 
            this.coverBox.Location = new System.Drawing.Point(12, 12);
            this.coverBox.Name = "coverBox";
            this.coverBox.Size = new System.Drawing.Size(250, 250);
            this.coverBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.coverBox.TabIndex = 0;
            this.coverBox.TabStop = false;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(452, 223);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(93, 41);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "Add";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // textBoxMusicID
            // 
            this.textBoxMusicID.Location = new System.Drawing.Point(403, 57);
            this.textBoxMusicID.Name = "textBoxMusicID";
            this.textBoxMusicID.Size = new System.Drawing.Size(143, 29);
            this.textBoxMusicID.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(303, 57);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 25);
            this.label1.TabIndex = 9;
            this.label1.Text = "Music ID:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(275, 103);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 25);
            this.label2.TabIndex = 10;
            this.label2.Text = "4th Difficulty:";
            // 
            // comboDiff
            // 
            this.comboDiff.FormattingEnabled = true;
            this.comboDiff.Items.AddRange(new object[] {
            "Infinite",
            "Gravity",
            "Heavenly",
            "Maximum"});
            this.comboDiff.Location = new System.Drawing.Point(403, 100);
            this.comboDiff.Name = "comboDiff";
            this.comboDiff.Size = new System.Drawing.Size(143, 32);
            this.comboDiff.TabIndex = 11;
            // 
            // buttonAutoID
            // 
            this.buttonAutoID.Location = new System.Drawing.Point(280, 223);
            this.buttonAutoID.Name = "buttonAutoID";
            this.buttonAutoID.Size = new System.Drawing.Size(117, 41);
            this.buttonAutoID.TabIndex = 12;
            this.buttonAutoID.Text = "Auto ID";
            this.buttonAutoID.UseVisualStyleBackColor = true;
            this.buttonAutoID.Click += new System.EventHandler(this.ButtonAutoID_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(280, 194);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(266, 23);
            this.progressBar.TabIndex = 13;
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(280, 166);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(266, 23);
            this.labelStatus.TabIndex = 14;
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Location = new System.Drawing.Point(275, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(106, 25);
            this.labelTitle.TabIndex = 16;
            this.labelTitle.Text = "Music Title";
            // 
            // AddSongDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(568, 276);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonAutoID);
            this.Controls.Add(this.comboDiff);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxMusicID);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.coverBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddSongDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import Music";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddSongDialog_FormClosing);
            this.Load += new System.EventHandler(this.AddSongDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.coverBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox coverBox;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.TextBox textBoxMusicID;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboDiff;
        private System.Windows.Forms.Button buttonAutoID;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Timer progressTimer;
    }
}

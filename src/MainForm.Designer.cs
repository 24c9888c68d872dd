namespace SDVXChartManager
{
    partial class MainForm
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
            this.labelGameFolder = new System.Windows.Forms.Label();
            this.textBoxGameFolder = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.listBoxMusic = new System.Windows.Forms.ListBox();
            this.buttonImport = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // labelGameFolder
            // 
            this.labelGameFolder.AutoSize = true;
            this.labelGameFolder.Location = new System.Drawing.Point(12, 15);
            this.labelGameFolder.Name = "labelGameFolder";
            this.labelGameFolder.Size = new System.Drawing.Size(68, 13);
            this.labelGameFolder.TabIndex = 0;
            this.labelGameFolder.Text = "Game folder:";
            // 
            // textBoxGameFolder
            // 
            this.textBoxGameFolder.Location = new System.Drawing.Point(90, 12);
            this.textBoxGameFolder.Name = "textBoxGameFolder";
            this.textBoxGameFolder.Size = new System.Drawing.Size(380, 20);
            this.textBoxGameFolder.TabIndex = 1;
            this.textBoxGameFolder.Validated += new System.EventHandler(this.TextBoxGameFolder_Validated);
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(476, 10);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(96, 23);
            this.buttonBrowse.TabIndex = 2;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.ButtonBrowse_Click);
            // 
            // listBoxMusic
            // 
            this.listBoxMusic.FormattingEnabled = true;
            this.listBoxMusic.Location = new System.Drawing.Point(12, 42);
            this.listBoxMusic.Name = "listBoxMusic";
            this.listBoxMusic.Size = new System.Drawing.Size(560, 303);
            this.listBoxMusic.TabIndex = 3;
            // 
            // buttonImport
            // 
            this.buttonImport.Enabled = false;
            this.buttonImport.Location = new System.Drawing.Point(476, 354);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(96, 27);
            this.buttonImport.TabIndex = 4;
            this.buttonImport.Text = "Import...";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.ButtonImport_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "KSH chart (*.ksh)|*.ksh";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 393);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.listBoxMusic);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textBoxGameFolder);
            this.Controls.Add(this.labelGameFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SDVX Chart Manager";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelGameFolder;
        private System.Windows.Forms.TextBox textBoxGameFolder;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.ListBox listBoxMusic;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
    }
}

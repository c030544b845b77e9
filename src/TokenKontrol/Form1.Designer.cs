namespace TokenKontrol
{
    partial class Form1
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
            this.labelUser = new System.Windows.Forms.Label();
            this.comboBoxUsers = new System.Windows.Forms.ComboBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelToken = new System.Windows.Forms.Label();
            this.textBoxToken = new System.Windows.Forms.TextBox();
            this.buttonCheckToken = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.memoEditLog = new DevExpress.XtraEditors.MemoEdit();
            this.SuspendLayout();
            // 
            // labelUser
            // 
            this.labelUser.Location = new System.Drawing.Point(12, 15);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new System.Drawing.Size(80, 20);
            this.labelUser.TabIndex = 0;
            this.labelUser.Text = "Kullanıcı:";
            // 
            // comboBoxUsers
            // 
            this.comboBoxUsers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUsers.Location = new System.Drawing.Point(98, 12);
            this.comboBoxUsers.Name = "comboBoxUsers";
            this.comboBoxUsers.Size = new System.Drawing.Size(250, 21);
            this.comboBoxUsers.TabIndex = 1;
            // 
            // labelPassword
            // 
            this.labelPassword.Location = new System.Drawing.Point(12, 45);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(80, 20);
            this.labelPassword.TabIndex = 2;
            this.labelPassword.Text = "Şifre:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(98, 42);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(250, 20);
            this.textBoxPassword.TabIndex = 3;
            // 
            // labelToken
            // 
            this.labelToken.Location = new System.Drawing.Point(12, 75);
            this.labelToken.Name = "labelToken";
            this.labelToken.Size = new System.Drawing.Size(80, 20);
            this.labelToken.TabIndex = 4;
            this.labelToken.Text = "Token:";
            // 
            // textBoxToken
            // 
            this.textBoxToken.Location = new System.Drawing.Point(98, 72);
            this.textBoxToken.Name = "textBoxToken";
            this.textBoxToken.Size = new System.Drawing.Size(250, 20);
            this.textBoxToken.TabIndex = 5;
            // 
            // buttonCheckToken
            // 
            this.buttonCheckToken.Location = new System.Drawing.Point(360, 70);
            this.buttonCheckToken.Name = "buttonCheckToken";
            this.buttonCheckToken.Size = new System.Drawing.Size(120, 24);
            this.buttonCheckToken.TabIndex = 6;
            this.buttonCheckToken.Text = "Token Kontrol Et";
            this.buttonCheckToken.Click += new System.EventHandler(this.buttonCheckToken_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(360, 40);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(120, 24);
            this.buttonSave.TabIndex = 7;
            this.buttonSave.Text = "Kaydet";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(486, 40);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(120, 24);
            this.buttonDelete.TabIndex = 8;
            this.buttonDelete.Text = "Ayarları Sil";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonDownload
            // 
            this.buttonDownload.Location = new System.Drawing.Point(486, 70);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(120, 24);
            this.buttonDownload.TabIndex = 9;
            this.buttonDownload.Text = "Menüyü İndir";
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // memoEditLog
            // 
            this.memoEditLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.memoEditLog.Location = new System.Drawing.Point(12, 105);
            this.memoEditLog.Name = "memoEditLog";
            this.memoEditLog.Size = new System.Drawing.Size(594, 300);
            this.memoEditLog.TabIndex = 10;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 417);
            this.Controls.Add(this.memoEditLog);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonCheckToken);
            this.Controls.Add(this.textBoxToken);
            this.Controls.Add(this.labelToken);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.comboBoxUsers);
            this.Controls.Add(this.labelUser);
            this.Name = "Form1";
            this.Text = "Token Kontrol";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelUser;
        private System.Windows.Forms.ComboBox comboBoxUsers;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelToken;
        private System.Windows.Forms.TextBox textBoxToken;
        private System.Windows.Forms.Button buttonCheckToken;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonDownload;
        private DevExpress.XtraEditors.MemoEdit memoEditLog;
    }
}

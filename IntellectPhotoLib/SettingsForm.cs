/*
 * Edits the server address and camera number: the constructor copies the given IntellectSettings
 * into the controls, and Settings builds a new IntellectSettings from the controls each time it is
 * read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IntellectPhotoLib
{
    /// <summary>
    /// Dialog for the server address and the camera number; Settings gives what was entered.
    /// </summary>
    public class SettingsForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelUrl;
        private System.Windows.Forms.TextBox textBoxUrl;
        private System.Windows.Forms.Label labelCamera;
        private System.Windows.Forms.NumericUpDown numericUpDownCamera;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        public SettingsForm(IntellectSettings Settings)
        {
            InitializeComponent();
            this.textBoxUrl.Text = Settings.Url;
            // The NumericUpDown allows 0 to Int32.MaxValue, so a negative Address makes this
            // assignment throw ArgumentOutOfRangeException.
            this.numericUpDownCamera.Value = Settings.Address;
        }

        public IntellectSettings Settings
        {
            // The decimal fits back into Int32 because the control's Maximum is Int32.MaxValue.
            get { return new IntellectSettings(this.textBoxUrl.Text, (Int32)this.numericUpDownCamera.Value); }
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.labelUrl = new System.Windows.Forms.Label();
            this.textBoxUrl = new System.Windows.Forms.TextBox();
            this.labelCamera = new System.Windows.Forms.Label();
            this.numericUpDownCamera = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCamera)).BeginInit();
            this.SuspendLayout();
            // 
            // labelUrl
            // 
            this.labelUrl.Location = new System.Drawing.Point(12, 15);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(110, 16);
            this.labelUrl.TabIndex = 0;
            this.labelUrl.Text = "Адрес сервера";
            // 
            // textBoxUrl
            // 
            this.textBoxUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxUrl.Location = new System.Drawing.Point(128, 12);
            this.textBoxUrl.Name = "textBoxUrl";
            this.textBoxUrl.Size = new System.Drawing.Size(144, 20);
            this.textBoxUrl.TabIndex = 1;
            // 
            // labelCamera
            // 
            this.labelCamera.Location = new System.Drawing.Point(12, 41);
            this.labelCamera.Name = "labelCamera";
            this.labelCamera.Size = new System.Drawing.Size(110, 16);
            this.labelCamera.TabIndex = 2;
            this.labelCamera.Text = "Номер камеры";
            // 
            // numericUpDownCamera
            // 
            this.numericUpDownCamera.Location = new System.Drawing.Point(128, 38);
            this.numericUpDownCamera.Maximum = new decimal(Int32.MaxValue);
            this.numericUpDownCamera.Name = "numericUpDownCamera";
            this.numericUpDownCamera.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownCamera.TabIndex = 3;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(116, 72);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "ОК";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(197, 72);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Отмена";
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(284, 107);
            this.Controls.Add(this.labelUrl);
            this.Controls.Add(this.textBoxUrl);
            this.Controls.Add(this.labelCamera);
            this.Controls.Add(this.numericUpDownCamera);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Настройка";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCamera)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}

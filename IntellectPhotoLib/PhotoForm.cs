/*
 * Shows the live frame of one camera from a video server and lets the user keep it. Load connects
 * to the server at _settings.Url, shows a frame at once and starts a 500 ms timer. Each tick
 * fetches the current JPEG for camera _settings.Address into _frame and shows it. OK copies _frame
 * into Photo, and closing the form stops the timer and disconnects. A failed connection ends the
 * dialog as cancelled.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IIDK_COMLib;

namespace IntellectPhotoLib
{
    /// <summary>
    /// Shows the chosen camera's frame from the server, refreshed while the dialog is open; OK puts
    /// the frame shown in Photo.
    /// </summary>
    public class PhotoForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Timer timerFrame;
        private System.ComponentModel.IContainer components;
        private readonly IntellectSettings _settings;
        private IIDKClass _server;
        /// <summary>
        /// Bytes of the last frame fetched, kept so that OK returns exactly the image on screen
        /// instead of fetching a new one.
        /// </summary>
        private Byte[] _frame;
        /// <summary>
        /// Stays null unless OK is clicked.
        /// </summary>
        public Byte[] Photo;

        public PhotoForm(IntellectSettings Settings)
        {
            InitializeComponent();
            _settings = Settings;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.timerFrame = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(432, 12);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "ОК";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(432, 327);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Отмена";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(410, 338);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // timerFrame
            // 
            this.timerFrame.Interval = 500;
            this.timerFrame.Tick += new System.EventHandler(this.timerFrame_Tick);
            // 
            // PhotoForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(519, 362);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Name = "PhotoForm";
            this.ShowInTaskbar = false;
            this.Text = "Фотографирование";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PhotoForm_FormClosed);
            this.Load += new System.EventHandler(this.PhotoForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private void PhotoForm_Load(object sender, EventArgs e)
        {
            try
            {
                _server = new IIDKClass();
                _server.Connect(_settings.Url);
                // The first frame is fetched before the timer starts, so an image appears without
                // a 500 ms wait; because it is inside the try, a COMException from this first
                // fetch also cancels the dialog.
                ShowFrame();
                timerFrame.Start();
            }
            catch (COMException)
            {
                // Without a connection there is no photo: the dialog closes as cancelled.
                _server = null;
                MessageBox.Show(this, "Невозможно подключиться к серверу " + _settings.Url, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Setting DialogResult on a modal form closes it, which then raises FormClosed.
                DialogResult = DialogResult.Cancel;
            }
        }

        private void timerFrame_Tick(object sender, EventArgs e)
        {
            ShowFrame();
        }

        private void ShowFrame()
        {
            _frame = _server.GetFrame(_settings.Address);
            pictureBox1.Image = Image.FromStream(new MemoryStream(_frame));
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The frame on screen is the photo.
            Photo = _frame;
        }

        private void PhotoForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            timerFrame.Stop();
            // _server is null after a failed connection, so Disconnect runs only on a connection
            // made in Load.
            if (_server != null)
                _server.Disconnect();
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}

/*
 * Camera dialog that, on load, takes the first camera from a new PrSdk, starts it and streams
 * viewfinder frames into the picture box. OK stores the bytes returned by Release in Picture and
 * then closes the form through its DialogResult. Cancel closes the form and leaves Picture null.
 * Destroying the handle stops the camera, and Dispose releases the SDK last.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace CanonPRLib
{
	public class PhotoForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
        /// <summary>
        /// Stays null unless OK was clicked, and then holds the bytes that Release returned.
        /// </summary>
        public byte[] Picture;
 		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private PictureBox pictureBox1;
        readonly private PrSdk _sdk;

        private Camera _camera;

        public PhotoForm()
        {
            InitializeComponent();
            _sdk = new PrSdk();
        }

		private void InitializeComponent()
		{
            buttonOK = new Button();
            buttonCancel = new Button();
            pictureBox1 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            SuspendLayout();
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(312, 12);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 23);
            buttonOK.TabIndex = 0;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(312, 312);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "Отмена";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // pictureBox1
            // 
            pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pictureBox1.Location = new Point(12, 12);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(294, 323);
            pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox1.TabIndex = 2;
            pictureBox1.TabStop = false;
            // 
            // PhotoForm
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(399, 347);
            Controls.Add(pictureBox1);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOK);
            Name = "PhotoForm";
            Text = "Фотографирование";
            Load += new EventHandler(PhotoForm_Load);
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ResumeLayout(false);
		}

        /// <summary>
        /// Shutdown runs in the reverse order of start-up in PhotoForm_Load: viewfinder, release
        /// control, then connection; there is none when Load failed before it took the camera.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (_camera != null)
            {
                _camera.StopViewfinder();
                _camera.StopReleaseControl();
                _camera.Disconnect();
            }
            base.OnHandleDestroyed(e);
        }

        void PhotoForm_Load(object sender, EventArgs e)
        {
            // Assigned before start-up, so OnHandleDestroyed can tell whether Load reached the
            // camera.
            _camera = _sdk.Cameras[0];
            PhotoClass.StartCamera(_camera, this);
            _camera.StartViewfinder(PictureFunction);
        }

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
            Picture = _camera.Release();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
            Close();
		}

        private void PictureFunction(byte[] picture)
        {
            // Null frames are skipped, and the last frame stays on screen.
            if (picture == null)
            {
                return;
            }
            else
            {
                // The frame it replaces is no longer shown, so it is disposed.
                Image previous = pictureBox1.Image;
                // The MemoryStream stays open because Image.FromStream needs its stream for the
                // whole lifetime of the image.
                pictureBox1.Image = Image.FromStream(new MemoryStream(picture));
                if (previous != null)
                    previous.Dispose();
            }
        }

        private void UpdateImageFunction()
        {
            pictureBox1.Invalidate();
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    try
                    {
                        // base.Dispose destroys the handle, so the camera shuts down in
                        // OnHandleDestroyed while the SDK still exists; the finally disposes the
                        // SDK even if that call throws.
                        base.Dispose(true);
                    }
                    finally
                    {
                        _sdk.Dispose();
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
	}
}

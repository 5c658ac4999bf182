/*
 * Runs a camera settings dialog with a live preview. Load takes the first camera from a PrSdk the
 * form owns, starts it through PhotoClass.StartCamera, binds each combo box to one of the camera's
 * value lists, selects the current values and fits the zoom bar to the zoom list, and only then
 * attaches the combo handlers and starts the viewfinder. Each handler writes a changed selection
 * to the camera. Apply and OK copy the camera's current values into PhotoClass.Settings and save
 * them. The test button shows one released shot until a timer restarts the preview, and closing
 * stops and disconnects the camera before Dispose releases the SDK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

namespace CanonPRLib
{
	public class SettingsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox comboBoxTvValue;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxShootingMode;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox comboBoxAvValue;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboBoxISO;
		private System.Windows.Forms.GroupBox groupBoxISO;
		private System.Windows.Forms.Button buttonTest;
		private System.Windows.Forms.GroupBox groupBoxZoom;
		private System.Windows.Forms.TrackBar trackBarZoom;
		private System.Windows.Forms.GroupBox groupBoxWhite;
		private System.Windows.Forms.ComboBox comboBoxWhite;
		private System.Windows.Forms.ComboBox comboBoxFlash;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonAccept;
		private Bitmap bitmap;
		/// <summary>
		/// Created in the constructor and disposed in Dispose, after the base form has been
		/// disposed.
		/// </summary>
		PrSdk _sdk;
		/// <summary>
		/// Set in Load from the first camera of _sdk; every handler and the close logic work on
		/// this one camera.
		/// </summary>
		private Camera _camera;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Restarts the preview after a test shot; Tick stops it, so it fires once per start.
		/// </summary>
		private System.Windows.Forms.Timer timerAcureImageDelay;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public SettingsForm()
		{
			InitializeComponent();
			_sdk = new PrSdk();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.comboBoxTvValue = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxShootingMode = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.comboBoxAvValue = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBoxISO = new System.Windows.Forms.ComboBox();
			this.groupBoxISO = new System.Windows.Forms.GroupBox();
			this.buttonTest = new System.Windows.Forms.Button();
			this.groupBoxZoom = new System.Windows.Forms.GroupBox();
			this.trackBarZoom = new System.Windows.Forms.TrackBar();
			this.groupBoxWhite = new System.Windows.Forms.GroupBox();
			this.comboBoxWhite = new System.Windows.Forms.ComboBox();
			this.comboBoxFlash = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonAccept = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.timerAcureImageDelay = new System.Windows.Forms.Timer(this.components);
			this.groupBox2.SuspendLayout();
			this.groupBoxISO.SuspendLayout();
			this.groupBoxZoom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarZoom)).BeginInit();
			this.groupBoxWhite.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// comboBoxTvValue
			// 
			this.comboBoxTvValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxTvValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTvValue.Location = new System.Drawing.Point(120, 44);
			this.comboBoxTvValue.Name = "comboBoxTvValue";
			this.comboBoxTvValue.Size = new System.Drawing.Size(133, 21);
			this.comboBoxTvValue.TabIndex = 5;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Выдержка";
			// 
			// comboBoxShootingMode
			// 
			this.comboBoxShootingMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxShootingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxShootingMode.Location = new System.Drawing.Point(8, 16);
			this.comboBoxShootingMode.Name = "comboBoxShootingMode";
			this.comboBoxShootingMode.Size = new System.Drawing.Size(245, 21);
			this.comboBoxShootingMode.TabIndex = 2;
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.comboBoxAvValue);
			this.groupBox2.Controls.Add(this.comboBoxTvValue);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.comboBoxShootingMode);
			this.groupBox2.Location = new System.Drawing.Point(172, 315);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(261, 104);
			this.groupBox2.TabIndex = 17;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Режим";
			// 
			// comboBoxAvValue
			// 
			this.comboBoxAvValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxAvValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAvValue.Location = new System.Drawing.Point(120, 68);
			this.comboBoxAvValue.Name = "comboBoxAvValue";
			this.comboBoxAvValue.Size = new System.Drawing.Size(133, 21);
			this.comboBoxAvValue.TabIndex = 6;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Диафрагма";
			// 
			// comboBoxISO
			// 
			this.comboBoxISO.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxISO.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxISO.Location = new System.Drawing.Point(8, 14);
			this.comboBoxISO.Name = "comboBoxISO";
			this.comboBoxISO.Size = new System.Drawing.Size(136, 21);
			this.comboBoxISO.TabIndex = 1;
			// 
			// groupBoxISO
			// 
			this.groupBoxISO.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBoxISO.Controls.Add(this.comboBoxISO);
			this.groupBoxISO.Location = new System.Drawing.Point(12, 371);
			this.groupBoxISO.Name = "groupBoxISO";
			this.groupBoxISO.Size = new System.Drawing.Size(152, 48);
			this.groupBoxISO.TabIndex = 15;
			this.groupBoxISO.TabStop = false;
			this.groupBoxISO.Text = "Светочувствительность";
			// 
			// buttonTest
			// 
			this.buttonTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonTest.Location = new System.Drawing.Point(345, 13);
			this.buttonTest.Name = "buttonTest";
			this.buttonTest.Size = new System.Drawing.Size(88, 23);
			this.buttonTest.TabIndex = 16;
			this.buttonTest.Text = "Счолк";
			this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
			// 
			// groupBoxZoom
			// 
			this.groupBoxZoom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxZoom.Controls.Add(this.trackBarZoom);
			this.groupBoxZoom.Location = new System.Drawing.Point(345, 45);
			this.groupBoxZoom.Name = "groupBoxZoom";
			this.groupBoxZoom.Size = new System.Drawing.Size(88, 207);
			this.groupBoxZoom.TabIndex = 12;
			this.groupBoxZoom.TabStop = false;
			this.groupBoxZoom.Text = "Увеличение";
			// 
			// trackBarZoom
			// 
			this.trackBarZoom.Location = new System.Drawing.Point(24, 16);
			this.trackBarZoom.Name = "trackBarZoom";
			this.trackBarZoom.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.trackBarZoom.Size = new System.Drawing.Size(45, 184);
			this.trackBarZoom.TabIndex = 1;
			this.trackBarZoom.ValueChanged += new System.EventHandler(this.trackBarZoom_ValueChanged);
			// 
			// groupBoxWhite
			// 
			this.groupBoxWhite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBoxWhite.Controls.Add(this.comboBoxWhite);
			this.groupBoxWhite.Location = new System.Drawing.Point(12, 315);
			this.groupBoxWhite.Name = "groupBoxWhite";
			this.groupBoxWhite.Size = new System.Drawing.Size(152, 48);
			this.groupBoxWhite.TabIndex = 14;
			this.groupBoxWhite.TabStop = false;
			this.groupBoxWhite.Text = "Баланс белого";
			// 
			// comboBoxWhite
			// 
			this.comboBoxWhite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxWhite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxWhite.Location = new System.Drawing.Point(8, 16);
			this.comboBoxWhite.Name = "comboBoxWhite";
			this.comboBoxWhite.Size = new System.Drawing.Size(136, 21);
			this.comboBoxWhite.TabIndex = 1;
			// 
			// comboBoxFlash
			// 
			this.comboBoxFlash.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxFlash.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFlash.Location = new System.Drawing.Point(8, 16);
			this.comboBoxFlash.Name = "comboBoxFlash";
			this.comboBoxFlash.Size = new System.Drawing.Size(405, 21);
			this.comboBoxFlash.TabIndex = 0;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.comboBoxFlash);
			this.groupBox1.Location = new System.Drawing.Point(12, 259);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(421, 48);
			this.groupBox1.TabIndex = 13;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Вспышка";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(198, 425);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 20;
			this.buttonOK.Text = "ОК";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(358, 425);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 19;
			this.buttonCancel.Text = "Отмена";
			// 
			// buttonAccept
			// 
			this.buttonAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAccept.Location = new System.Drawing.Point(278, 425);
			this.buttonAccept.Name = "buttonAccept";
			this.buttonAccept.Size = new System.Drawing.Size(75, 23);
			this.buttonAccept.TabIndex = 18;
			this.buttonAccept.Text = "Применить";
			this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Location = new System.Drawing.Point(12, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(320, 240);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 21;
			this.pictureBox1.TabStop = false;
			// 
			// timerAcureImageDelay
			// 
			this.timerAcureImageDelay.Interval = 5000;
			this.timerAcureImageDelay.Tick += new System.EventHandler(this.timerAcureImageDelay_Tick);
			// 
			// SettingsForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(445, 452);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonAccept);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBoxISO);
			this.Controls.Add(this.buttonTest);
			this.Controls.Add(this.groupBoxZoom);
			this.Controls.Add(this.groupBoxWhite);
			this.Controls.Add(this.groupBox1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Настройка";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SettingsForm_FormClosed);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
			this.Load += new System.EventHandler(this.SettingsForm_Load);
			this.groupBox2.ResumeLayout(false);
			this.groupBoxISO.ResumeLayout(false);
			this.groupBoxZoom.ResumeLayout(false);
			this.groupBoxZoom.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarZoom)).EndInit();
			this.groupBoxWhite.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The null check covers rebinding, when the box has no selection. The comparison skips the
		/// write when the value was set from code to what the camera already holds.
		/// </summary>
		private void comboBoxFlash_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if( comboBoxFlash.SelectedValue != null
				&& _camera.StrobeSettings != (StrobeSettingsEnum)comboBoxFlash.SelectedValue )
			{
				_camera.StrobeSettings = (StrobeSettingsEnum)comboBoxFlash.SelectedValue;
			}
		}

		private void comboBoxWhite_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if( comboBoxWhite.SelectedValue != null
                && _camera.WBSettings != ( WBSettingsEnum)comboBoxWhite.SelectedValue)
            {
				_camera.WBSettings = ( WBSettingsEnum)comboBoxWhite.SelectedValue;
			}
		}

		/// <summary>
		/// Setting SelectedValue in finally can raise this handler again, but the nested call finds
		/// the box equal to the camera, writes nothing, and reassigns the same values, so the
		/// recursion stops after one level.
		/// </summary>
		private void comboBoxTvValue_SelectedValueChanged(object sender, System.EventArgs e)
		{
			try
			{
				if( comboBoxTvValue.SelectedValue != null
                    && _camera.TVSettings != (TvSettingsEnum)comboBoxTvValue.SelectedValue )
				{
					_camera.TVSettings = (TvSettingsEnum)comboBoxTvValue.SelectedValue;
				}
			}
			catch(InvalidOperationException)
			{
				// The camera refused the value; finally shows the one it holds.
			}
			finally
			{
				// Writing the camera's values back in finally keeps both boxes matching what the
				// camera actually holds, even when the set threw or the camera adjusted the paired
				// value; a selection the camera rejected is reverted.
				comboBoxTvValue.SelectedValue = _camera.TVSettings;
				comboBoxAvValue.SelectedValue = _camera.AVSettings;
			}
		}

		private void comboBoxAvValue_SelectedValueChanged(object sender, System.EventArgs e)
		{
			try
			{
				if( comboBoxAvValue.SelectedValue != null
                    && _camera.AVSettings != (AvSettingsEnum)comboBoxAvValue.SelectedValue)
				{
					_camera.AVSettings = (AvSettingsEnum)comboBoxAvValue.SelectedValue;
				}
			}
			catch(InvalidOperationException)
			{
				// The camera refused the value; finally shows the one it holds.
			}
			finally
			{
				// Reverts to the camera's real values in both boxes, since changing the aperture
				// may move the shutter value and a failed set must not leave a stale selection.
				comboBoxAvValue.SelectedValue = _camera.AVSettings;
				comboBoxTvValue.SelectedValue = _camera.TVSettings;
			}
		}
		private void comboBoxShootingMode_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if( comboBoxShootingMode.SelectedValue != null
                && _camera.ExposureModeSettings != (ExposureModeEnum)comboBoxShootingMode.SelectedValue)
			{
				// Mode is set first because the lists of allowed aperture and shutter values below
				// are read from the camera after the change.
				_camera.ExposureModeSettings = (ExposureModeEnum)comboBoxShootingMode.SelectedValue;

				SetTvAvValues();
			}
		}

		/// <summary>
		/// Every value is read back from the camera rather than from the boxes, so only what the
		/// camera accepted is saved. For example, shutter 1/60 is stored as code 104. Zoom is kept
		/// as the camera's ushort.
		/// </summary>
		private void buttonAccept_Click(object sender, System.EventArgs e)
		{
			PhotoClass.Settings.WhiteBalance = (short)_camera.WBSettings;
			PhotoClass.Settings.ShootingMode = (short)_camera.ExposureModeSettings;
			PhotoClass.Settings.AvValue = (short)_camera.AVSettings;
			PhotoClass.Settings.TvValue = (short)_camera.TVSettings;
			PhotoClass.Settings.ZoomPos = _camera.ZoomSettings;
			PhotoClass.Settings.ISO = (short)_camera.ISOSettings;
			PhotoClass.Settings.FlashMode = (short)_camera.StrobeSettings;
			PhotoClass.SaveSettings();
		}

		private void buttonTest_Click(object sender, System.EventArgs e)
		{
			// The test shot is taken before the viewfinder is stopped; the returned bytes must
			// hold an image format that Image.FromStream can read.
			byte[] mem = _camera.Release();
			_camera.StopViewfinder();
			PictureFunction(mem);

			// The still stays on screen until the timer restarts the live preview, 5000 ms later.
			timerAcureImageDelay.Start();
		}

		private void trackBarZoom_ValueChanged(object sender, System.EventArgs e)
		{
			// The track bar value is passed to the camera as an unsigned 16-bit zoom position, so
			// it must stay non-negative.
			_camera.ZoomSettings = (ushort)trackBarZoom.Value;
		}

		private void SettingsForm_Load(object sender, System.EventArgs e)
		{
			// Uses the first camera in the list; Load assumes at least one is present.
			_camera = _sdk.Cameras[0];
			PhotoClass.StartCamera(_camera, this);

			// The boxes are filled before their handlers are attached, so that opening the dialog
			// changes nothing on the camera.
			foreach (ComboBox comboBox in new ComboBox[] { comboBoxFlash, comboBoxWhite, comboBoxISO, comboBoxShootingMode })
			{
				comboBox.ValueMember = "Key";
				comboBox.DisplayMember = "Value";
			}
			// Each SelectedValue is set after its DataSource, because binding a list selects its
			// first item and would hide the camera's current value.
			comboBoxFlash.DataSource = _camera.StrobeSettingValues;
			comboBoxFlash.SelectedValue = _camera.StrobeSettings;
			comboBoxWhite.DataSource = _camera.WBValues;
			comboBoxWhite.SelectedValue = _camera.WBSettings;
			comboBoxISO.DataSource = _camera.ISOValues;
			comboBoxISO.SelectedValue = _camera.ISOSettings;
			comboBoxShootingMode.DataSource = _camera.ExposureModeValues;
			comboBoxShootingMode.SelectedValue = _camera.ExposureModeSettings;
			SetTvAvValues();

			// The zoom position is read before the range is set, because changing Maximum or
			// Minimum can move the bar's Value. trackBarZoom's handler is attached in
			// InitializeComponent, so such a move reaches the camera. For example, a bar at 0
			// whose Minimum becomes 5 jumps to 5; the next lines then return the bar to the saved
			// position.
			ushort zoom = _camera.ZoomSettings;
			ICollection<KeyValuePair<ushort, string>> zoomValues = _camera.ZoomSettingValues;
			trackBarZoom.Maximum = zoomValues.Max(value => value.Key);
			trackBarZoom.Minimum = zoomValues.Min(value => value.Key);
			trackBarZoom.Value = zoom;

			comboBoxFlash.SelectedValueChanged += new System.EventHandler(this.comboBoxFlash_SelectedValueChanged);
			comboBoxWhite.SelectedValueChanged += new System.EventHandler(this.comboBoxWhite_SelectedValueChanged);
			comboBoxTvValue.SelectedValueChanged += new System.EventHandler(this.comboBoxTvValue_SelectedValueChanged);
			comboBoxAvValue.SelectedValueChanged += new System.EventHandler(this.comboBoxAvValue_SelectedValueChanged);
			comboBoxShootingMode.SelectedValueChanged += new System.EventHandler(this.comboBoxShootingMode_SelectedValueChanged);
			// The preview starts last, once every box is bound and every handler is attached.
			_camera.StartViewfinder(new ViewfinderHandler(PictureFunction));
		}

		private void SettingsForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
		}

		private void SettingsForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
            // On OK the settings are copied and saved as Apply does; on Cancel the camera may keep
            // the changes, but only those saved by Apply are persisted.
            if( DialogResult == DialogResult.OK )
            {
                buttonAccept_Click(sender, e);
            }
			// The camera is released on every close, after the settings have been read from it.
			_camera.StopViewfinder();
			// Release control is stopped after the viewfinder and before the disconnect, the
			// reverse of start-up.
			_camera.StopReleaseControl();
			_camera.Disconnect();
        }
		/// <summary>
		/// Fills the aperture and shutter boxes with the values the camera allows in its mode,
		/// selecting the current ones; a box whose values the mode lacks is disabled.
		/// </summary>
		private void SetTvAvValues()
		{
			comboBoxAvValue.ValueMember = "Key";
			comboBoxAvValue.DisplayMember = "Value";
			// Clearing the data source drops the old list before the new one for this mode is
			// bound; Key/Value name the members of each list item.
			comboBoxAvValue.DataSource = null;
			comboBoxTvValue.ValueMember = "Key";
			comboBoxTvValue.DisplayMember = "Value";
			comboBoxTvValue.DataSource = null;

			try
			{
				// Reading the list is the step that throws when the mode offers no aperture
				// choice. The catch then clears and disables only this box, and the shutter box
				// below is tried on its own.
				comboBoxAvValue.DataSource = _camera.AVValues;
				comboBoxAvValue.Enabled = true;

				// Selected after binding, so the box shows the camera's value and not the list's
				// first entry.
				comboBoxAvValue.SelectedValue = _camera.AVSettings;
			}
			catch(Exception)
			{
				comboBoxAvValue.DataSource = null;
				comboBoxAvValue.Enabled = false;
			}

			try
			{
				// Same pattern as the aperture box; a mode without shutter values leaves this box
				// disabled and empty.
				comboBoxTvValue.DataSource = _camera.TVValues;
				comboBoxTvValue.Enabled = true;

				comboBoxTvValue.SelectedValue = _camera.TVSettings;
			}
			catch(Exception)
			{
				comboBoxTvValue.DataSource = null;
				comboBoxTvValue.Enabled = false;
			}
		}

		/// <summary>
		/// Called for each preview frame; each frame replaces the shown image, which is disposed.
		/// </summary>
		public void PictureFunction(byte[] picture)
		{
			// Image.FromStream needs its stream for the life of the image, so the MemoryStream is
			// left with the image and not disposed here.
			Image previous = pictureBox1.Image;
			pictureBox1.Image = Image.FromStream(new System.IO.MemoryStream(picture));
			if (previous != null)
				previous.Dispose();
		}
		public void GetDataFunction()
		{
		}

		private void timerAcureImageDelay_Tick(object sender, System.EventArgs e)
		{
			// Stopped first so the preview is started only once per test shot.
			timerAcureImageDelay.Stop();
			// A new ViewfinderHandler for PictureFunction, as in Load; frames keep arriving until
			// the next test shot or the close.
			_camera.StartViewfinder(new ViewfinderHandler(PictureFunction));
		}
        

        #region Disposable
        // Required code for the disposable pattern.
        protected override void Dispose(bool disposing)
        {
          if (disposing)
          {
            // Nested finally blocks make sure the SDK object is disposed even if disposing the
            // components or the base form throws.
            try
            {
              /* Required for managed objects. */
              if ( components != null )
              {
                components.Dispose();
              }
            }
            finally
            {
              try
              {
                base.Dispose(true);
              }
              finally
              {
                // Runs after FormClosed has already stopped and disconnected the camera, so the
                // SDK is released last.
                _sdk.Dispose();
              }
            }
          }
          else
          {
            base.Dispose(false);
          }
        }
        #endregion
	}
}

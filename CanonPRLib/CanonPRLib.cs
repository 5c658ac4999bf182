/*
 * Wraps a native camera SDK, reached through Module1 calls, in managed classes for taking photos.
 * PrSdk starts the SDK when it is constructed and finishes it when disposed, and its Cameras
 * property builds one Camera per device record. Camera reads and writes device properties by
 * numeric code through typed helpers. Its two flags let teardown undo only what was started.
 * PhotoClass holds the settings loaded from CanonPR.cfg in a static field, shows the settings and
 * photo dialogs, and applies saved settings to a camera after connecting it and starting release
 * control.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.VisualC;
using PRSDK;


namespace CanonPRLib
{
	internal partial class Camera : IDisposable
	{
		/// <summary>
		/// Device property codes passed to the typed get, set and enumerate helpers; each property
		/// below uses one of these codes.
		/// </summary>
		private const int PropSelfTimer = 53257;
		private const int PropStrobeSetting = 53258;
		private const int PropExposureMode = 53260;
		private const int PropWhiteBalance = 53267;
		private const int PropIso = 53276;
		private const int PropAv = 53277;
		private const int PropTv = 53278;
		private const int PropZoomPosition = 53290;
		/// <summary>
		/// Device record whose ModelName backs Name; Free releases it with Module1.delete and then
		/// nulls it.
		/// </summary>
		private unsafe prDeviceInfoTable* _cameraInfo;
		/// <summary>
		/// Handle that Connect, Disconnect and the release-control calls dereference, so it must be
		/// set before any of them runs.
		/// </summary>
		private unsafe uint* _hCamera;
		private unsafe ViewfinderHelper* _viewfinder;
		/// <summary>
		/// Set only after a zero status from the SDK, so Disconnect and StopReleaseControl do
		/// nothing unless their start call succeeded, and Free can call them unconditionally.
		/// </summary>
		private bool _isConnected;
		private bool _isInRelease;
		/// <summary>
		/// Stops the viewfinder and release control, ends the session through Disconnect, then
		/// disconnects and deletes the handle itself. Each pointer is nulled after it is deleted,
		/// so a second call skips that block.
		/// </summary>
		private unsafe void Free()
		{
			this.StopViewfinder();
			this.StopReleaseControl();
			this.Disconnect();
			if (this._hCamera != null)
			{
				Module1.PR_DisconnectCamera(*this._hCamera);
				Module1.delete(this._hCamera);
				this._hCamera = null;
			}
			if (this._cameraInfo != null)
			{
				Module1.delete(this._cameraInfo);
				this._cameraInfo = null;
			}
		}
		public unsafe string Name
		{
			get
			{
				// The model name in the device info table, a zero-terminated UTF-16 string.
				// Requires _cameraInfo to be set.
				return new string(this._cameraInfo->ModelName);
			}
		}
		/// <summary>
		/// Allowed strobe values paired with display strings, as built by EnumeratePropertyValues
		/// for the strobe code.
		/// </summary>
		public ICollection<KeyValuePair<StrobeSettingsEnum, string>> StrobeSettingValues
		{
			get
			{
				return this.EnumeratePropertyValues<StrobeSettingsEnum>(PropStrobeSetting);
			}
		}
		/// <summary>
		/// A byte-wide property: the setter truncates the enum value to a byte, so 300 would be
		/// sent as 44. The getter's cast keeps values that have no named enum member.
		/// </summary>
		public StrobeSettingsEnum StrobeSettings
		{
			get
			{
				return (StrobeSettingsEnum)this.GetBytePropertyValue(PropStrobeSetting);
			}
			set
			{
				this.SetBytePropertyValue(PropStrobeSetting, (byte)value);
			}
		}
		/// <summary>
		/// ISO is a 16-bit property, unlike strobe, white balance and exposure mode, which are
		/// bytes.
		/// </summary>
		public ISOSettingsEnum ISOSettings
		{
			get
			{
				return (ISOSettingsEnum)this.GetUInt16PropertyValue(PropIso);
			}
			set
			{
				this.SetUInt16PropertyValue(PropIso, (ushort)value);
			}
		}
		public WBSettingsEnum WBSettings
		{
			get
			{
				return (WBSettingsEnum)this.GetBytePropertyValue(PropWhiteBalance);
			}
			set
			{
				this.SetBytePropertyValue(PropWhiteBalance, (byte)value);
			}
		}
		public ExposureModeEnum ExposureModeSettings
		{
			get
			{
				return (ExposureModeEnum)this.GetBytePropertyValue(PropExposureMode);
			}
			set
			{
				this.SetBytePropertyValue(PropExposureMode, (byte)value);
			}
		}
		/// <summary>
		/// Raw zoom position with no enum; ZoomSettingValues lists the positions the camera
		/// accepts.
		/// </summary>
		public ushort ZoomSettings
		{
			get
			{
				return this.GetUInt16PropertyValue(PropZoomPosition);
			}
			set
			{
				this.SetUInt16PropertyValue(PropZoomPosition, value);
			}
		}
		public AvSettingsEnum AVSettings
		{
			get
			{
				return (AvSettingsEnum)this.GetUInt16PropertyValue(PropAv);
			}
			set
			{
				this.SetUInt16PropertyValue(PropAv, (ushort)value);
			}
		}
		public TvSettingsEnum TVSettings
		{
			get
			{
				return (TvSettingsEnum)this.GetUInt16PropertyValue(PropTv);
			}
			set
			{
				this.SetUInt16PropertyValue(PropTv, (ushort)value);
			}
		}
		public ICollection<KeyValuePair<ushort, string>> ZoomSettingValues
		{
			get
			{
				return this.EnumeratePropertyValues<ushort>(PropZoomPosition);
			}
		}
		public ICollection<KeyValuePair<SelfTimerEnum, string>> SelfTimerValues
		{
			get
			{
				return this.EnumeratePropertyValues<SelfTimerEnum>(PropSelfTimer);
			}
		}
		public ICollection<KeyValuePair<WBSettingsEnum, string>> WBValues
		{
			get
			{
				return this.EnumeratePropertyValues<WBSettingsEnum>(PropWhiteBalance);
			}
		}
		public ICollection<KeyValuePair<ISOSettingsEnum, string>> ISOValues
		{
			get
			{
				return this.EnumeratePropertyValues<ISOSettingsEnum>(PropIso);
			}
		}
		public ICollection<KeyValuePair<ExposureModeEnum, string>> ExposureModeValues
		{
			get
			{
				return this.EnumeratePropertyValues<ExposureModeEnum>(PropExposureMode);
			}
		}
		public ICollection<KeyValuePair<AvSettingsEnum, string>> AVValues
		{
			get
			{
				return this.EnumeratePropertyValues<AvSettingsEnum>(PropAv);
			}
		}
		public ICollection<KeyValuePair<TvSettingsEnum, string>> TVValues
		{
			get
			{
				return this.EnumeratePropertyValues<TvSettingsEnum>(PropTv);
			}
		}
		public unsafe void Connect()
		{
			// Any nonzero status throws, and _isConnected is set only on success.
			if (Module1.PR_ConnectCamera(*this._hCamera) != 0u)
			{
				throw new InvalidOperationException("Невозможно подключиться к камере");
			}
			this._isConnected = true;
		}
		/// <summary>
		/// A second call finds the flag cleared and sends nothing.
		/// </summary>
		public unsafe void Disconnect()
		{
			if (this._isConnected)
			{
				Module1.PR_DisconnectCamera(*this._hCamera);
				this._isConnected = false;
			}
		}
		/// <summary>
		/// Requires a prior successful Connect; the flag stays false if the SDK returns a nonzero
		/// status.
		/// </summary>
		public unsafe void StartReleaseControl()
		{
			if (!this._isConnected)
			{
				throw new InvalidOperationException("Отсутствует подключение к камере");
			}
			if (Module1.PR_InitiateReleaseControl(*this._hCamera) != 0u)
			{
				throw new InvalidOperationException("Невозможно подключиться к модулю фотографирования");
			}
			this._isInRelease = true;
		}
		public unsafe void StopReleaseControl()
		{
			if (this._isInRelease)
			{
				Module1.PR_TerminateReleaseControl(*this._hCamera);
				this._isInRelease = false;
			}
		}
		/// <summary>
		/// Nulling the pointer makes repeat calls, including the one from Free, skip the delete.
		/// </summary>
		public unsafe void StopViewfinder()
		{
			if (this._viewfinder != null)
			{
				Module1.DeleteViewfinderHelper(this._viewfinder, 1u);
				this._viewfinder = null;
			}
		}
		/// <summary>
		/// With disposing false nothing is released.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.Free();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
namespace CanonPRLib
{
	/// <summary>
	/// SDK use is bracketed by this object's lifetime: construction starts the SDK and Dispose
	/// finishes it, so Cameras must be read in between.
	/// </summary>
	internal class PrSdk : IDisposable
	{
		private CameraCollection _cameras;
		/// <summary>
		/// The connected cameras, read from the SDK's device list on first use; each camera gets
		/// its own copy of its device record on the native heap.
		/// </summary>
		public unsafe CameraCollection Cameras
		{
			get
			{
				if (this._cameras == null)
				{
					// Two-call pattern: the first call with a null list only reports the count,
					// and the second fills a buffer of that size. A count of zero gives an empty
					// collection.
					uint count = 0u;
					Module1.PR_GetDeviceList(&count, null);
					prDeviceInfoTable* list = stackalloc prDeviceInfoTable[(int)count];
					Module1.PR_GetDeviceList(&count, list);
					Camera[] cameras = new Camera[count];
					for (int i = 0; i < cameras.Length; i++)
					{
						// Each record is copied off the stack because the stackalloc buffer is
						// gone once the getter returns, while the Camera keeps its pointer.
						prDeviceInfoTable* info = (prDeviceInfoTable*)Marshal.AllocHGlobal(sizeof(prDeviceInfoTable));
						*info = list[i];
						cameras[i] = new Camera(info);
					}
					// The collection is cached, so later reads return the same cameras even if
					// devices are attached or removed.
					this._cameras = new CameraCollection(cameras);
				}
				return this._cameras;
			}
		}
		public PrSdk()
		{
			this._cameras = null;
			Module1.PR_StartSDK();
		}
		private void Free()
		{
			Module1.PR_FinishSDK();
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.Free();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
namespace CanonPRLib
{
	[Serializable]
	public class PhotoClass : IDisposable
	{
		/// <summary>
		/// XML shape of CanonPR.cfg, written by SaveSettings and read back by LoadSettings, with an
		/// empty root namespace.
		/// </summary>
		[XmlRoot(Namespace = "")]
		public class CanonSettings
		{
			[XmlElement("CameraName", typeof(string))]
			public string CameraName;
			[XmlElement("FlashMode", typeof(short))]
			public short FlashMode;
			[XmlElement("ZoomPos", typeof(int))]
			public int ZoomPos;
			[XmlElement("Compensation", typeof(short))]
			public short Compensation;
			[XmlElement("ISO", typeof(short))]
			public short ISO;
			[XmlElement("WhiteBalance", typeof(short))]
			public short WhiteBalance;
			[XmlElement("ShootingMode", typeof(short))]
			public short ShootingMode;
			[XmlElement("AvValue", typeof(short))]
			public short AvValue;
			[XmlElement("TvValue", typeof(short))]
			public short TvValue;
			/// <summary>
			/// Copies every field one by one, so edits to the copy leave the source unchanged.
			/// </summary>
			public CanonSettings(PhotoClass.CanonSettings Settings)
			{
				this.CameraName = Settings.CameraName;
				this.FlashMode = Settings.FlashMode;
				this.ZoomPos = Settings.ZoomPos;
				this.Compensation = Settings.Compensation;
				this.ISO = Settings.ISO;
				this.WhiteBalance = Settings.WhiteBalance;
				this.ShootingMode = Settings.ShootingMode;
				this.AvValue = Settings.AvValue;
				this.TvValue = Settings.TvValue;
			}
			/// <summary>
			/// Defaults used when the file is missing or unreadable. ShootingMode -1 makes
			/// SetSettings leave the exposure mode alone, and ZoomPos keeps its zero default.
			/// </summary>
			public CanonSettings()
			{
				this.CameraName = "";
				this.FlashMode = 0;
				this.Compensation = 24;
				this.ISO = 0;
				this.WhiteBalance = 0;
				this.ShootingMode = -1;
				this.AvValue = -1;
				this.TvValue = -1;
			}
		}
		/// <summary>
		/// Shared by all instances and the forms; each new PhotoClass reloads it from the file,
		/// replacing any unsaved changes in memory.
		/// </summary>
		public static PhotoClass.CanonSettings Settings;
		public PhotoClass()
		{
			PhotoClass.Settings = PhotoClass.LoadSettings();
		}
		private void Free()
		{
		}
		public virtual string GetDriverName()
		{
			return "CanonPR Camera";
		}
		public virtual bool IsHaveSettings()
		{
			return true;
		}
		/// <summary>
		/// SettingsForm saves CanonPR.cfg itself, on OK or Apply.
		/// </summary>
		public virtual void OpenSettings(Form Parent)
		{
			using (SettingsForm settingsDialog = new SettingsForm())
			{
				settingsDialog.ShowDialog(Parent);
			}
		}
		/// <summary>
		/// Returns the picture bytes only when the dialog closes with OK; any other result gives
		/// null.
		/// </summary>
		public virtual byte[] GetPhoto(Form Parent)
		{
			using (PhotoForm photoDialog = new PhotoForm())
			{
				if (photoDialog.ShowDialog(Parent) == DialogResult.OK)
				{
					return photoDialog.Picture;
				}
			}
			return null;
		}
		/// <summary>
		/// A missing or unreadable file gives the default settings.
		/// </summary>
		internal static PhotoClass.CanonSettings LoadSettings()
		{
			try
			{
				// A relative path, so it resolves against the process's current directory;
				// SaveSettings writes to the same name.
				using (FileStream fileStream = File.Open("CanonPR.cfg", FileMode.Open, FileAccess.Read))
				{
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(PhotoClass.CanonSettings));
					return (PhotoClass.CanonSettings)xmlSerializer.Deserialize(fileStream);
				}
			}
			catch
			{
				return new PhotoClass.CanonSettings();
			}
		}
		/// <summary>
		/// Applies only flash, white balance, zoom and, when set, exposure mode. Compensation, ISO,
		/// Av and Tv are not sent. ZoomPos is truncated to 16 bits, so 70000 becomes 4464. A
		/// throwing setter skips the setters after it.
		/// </summary>
		internal static void SetSettings(Camera Camera)
		{
			Camera.StrobeSettings = (StrobeSettingsEnum)PhotoClass.Settings.FlashMode;
			Camera.WBSettings = (WBSettingsEnum)PhotoClass.Settings.WhiteBalance;
			Camera.ZoomSettings = (ushort)PhotoClass.Settings.ZoomPos;
			// A ShootingMode of -1, the default, is no mode, so the camera keeps its own.
			if (PhotoClass.Settings.ShootingMode != -1)
			{
				Camera.ExposureModeSettings = (ExposureModeEnum)PhotoClass.Settings.ShootingMode;
			}
		}
		/// <summary>
		/// Connects the camera, starts release control and applies the saved settings; a settings
		/// failure only warns, and the caller still starts the preview.
		/// </summary>
		internal static void StartCamera(Camera Camera, IWin32Window Owner)
		{
			// Connect must come first because StartReleaseControl throws when not connected.
			// Either call's exception reaches the caller, and if release control fails the camera
			// stays connected.
			Camera.Connect();
			Camera.StartReleaseControl();
			try
			{
				PhotoClass.SetSettings(Camera);
			}
			catch (Exception)
			{
				MessageBox.Show(Owner, "Ошибка установки параметров камеры.\nПроверьте настройки камеры в параметрах приложения!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		internal static void SaveSettings()
		{
			FileStream fileStream = null;
			XmlSerializer xmlSerializer = null;
			try
			{
				// FileMode.Create truncates an existing file first, so a serialization failure can
				// leave it empty or partial. The exception still propagates after the stream is
				// closed.
				fileStream = File.Open("CanonPR.cfg", FileMode.Create, FileAccess.Write);
				xmlSerializer = new XmlSerializer(typeof(PhotoClass.CanonSettings));
				xmlSerializer.Serialize(fileStream, PhotoClass.Settings);
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.Free();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

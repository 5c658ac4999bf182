// Stand-in for the Canon camera SDK (its C functions, PR_*) and one camera connected to it, which
// this machine does not have. The camera keeps its properties for the life of the process; its
// viewfinder frames and stills are JPEGs that it draws, showing its current flash, white balance,
// zoom and shooting mode. A status of 0 is success, any other value an error.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace PRSDK
{
    /// <summary>
    /// The SDK's device record; the model name, zero-terminated UTF-16, starts 1024 bytes in.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public unsafe struct prDeviceInfoTable
    {
        public fixed char DeviceInternalName[512];
        public fixed char ModelName[64];
    }

    /// <summary>
    /// Receives one viewfinder frame, a JPEG of Size bytes at Data.
    /// </summary>
    public unsafe delegate uint prViewFinderCB(uint hCamera, IntPtr Context, uint Size, byte* Data);

    /// <summary>
    /// The SDK's functions. A module that calls them as its own derives from this class.
    /// </summary>
    public unsafe class SdkFunctions
    {
        private const uint Error = 1u;
        private const uint ModeProperty = 53260;
        private const uint CameraHandle = 1u;
        private const string ModelName = "PR Camera (stand-in)";

        private class Property
        {
            public uint Width;
            public ushort Value;
            public ushort[] Allowed;
            public byte[] Modes;
        }

        private static readonly object _lock = new object();
        private static readonly Dictionary<uint, Property> _properties = new Dictionary<uint, Property>
        {
            { 53257, new Property { Width = 1, Value = 0, Allowed = new ushort[] { 0, 1, 2 } } },
            { 53258, new Property { Width = 1, Value = 1, Allowed = new ushort[] { 0, 1, 2, 3, 4, 5, 6 } } },
            { ModeProperty, new Property { Width = 1, Value = 0, Allowed = new ushort[] { 0, 1, 2, 3, 4, 6, 130, 131, 132, 137 } } },
            { 53267, new Property { Width = 1, Value = 0, Allowed = new ushort[] { 0, 1, 2, 3, 4, 6, 7, 8, 13 } } },
            { 53276, new Property { Width = 2, Value = 0, Allowed = new ushort[] { 0, 72, 80, 88, 96, 104 } } },
            { 53277, new Property { Width = 2, Value = 32, Allowed = new ushort[] { 24, 28, 32, 35, 40, 45, 48, 56, 64, 72, 80 }, Modes = new byte[] { 3, 4 } } },
            { 53278, new Property { Width = 2, Value = 0x70, Allowed = new ushort[] { 0x60, 0x68, 0x70, 0x78, 0x80, 0x88, 0x90 }, Modes = new byte[] { 2, 4 } } },
            { 53290, new Property { Width = 2, Value = 0, Allowed = new ushort[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 } } },
        };
        private static bool _started, _connected, _inRelease;
        private static int _frames;
        private static byte[] _released;
        private static Thread _viewfinder;

        protected SdkFunctions()
        {
        }

        public static uint PR_StartSDK()
        {
            _started = true;
            return 0;
        }

        public static uint PR_FinishSDK()
        {
            PR_RC_TermViewFinder(CameraHandle);
            _started = _connected = _inRelease = false;
            return 0;
        }

        /// <summary>
        /// Writes the number of connected cameras to Count and, where List is given, their records.
        /// </summary>
        public static uint PR_GetDeviceList(uint* Count, prDeviceInfoTable* List)
        {
            if (!_started)
                return Error;
            *Count = 1;
            if (List != null)
            {
                *List = new prDeviceInfoTable();
                for (int i = 0; i < ModelName.Length; i++)
                    List->ModelName[i] = ModelName[i];
            }
            return 0;
        }

        public static uint PR_CreateCameraObject(prDeviceInfoTable* Info, uint* hCamera)
        {
            if (!_started)
                return Error;
            *hCamera = CameraHandle;
            return 0;
        }

        public static uint PR_ConnectCamera(uint hCamera)
        {
            if (!_started || hCamera != CameraHandle)
                return Error;
            _connected = true;
            return 0;
        }

        public static uint PR_DisconnectCamera(uint hCamera)
        {
            PR_RC_TermViewFinder(hCamera);
            _connected = _inRelease = false;
            return 0;
        }

        public static uint PR_InitiateReleaseControl(uint hCamera)
        {
            if (!_connected)
                return Error;
            _inRelease = true;
            return 0;
        }

        public static uint PR_TerminateReleaseControl(uint hCamera)
        {
            PR_RC_TermViewFinder(hCamera);
            _inRelease = false;
            return 0;
        }

        /// <summary>
        /// Size must be the property's width, 1 or 2 bytes.
        /// </summary>
        public static uint PR_GetDevicePropValue(uint hCamera, uint PropertyCode, uint* Size, void* Value)
        {
            lock (_lock)
            {
                Property property;
                if (!_connected || !_properties.TryGetValue(PropertyCode, out property) || *Size != property.Width)
                    return Error;
                if (property.Width == 1)
                    *(byte*)Value = (byte)property.Value;
                else
                    *(ushort*)Value = property.Value;
                return 0;
            }
        }

        /// <summary>
        /// Refuses a value that the property does not allow in the current shooting mode.
        /// </summary>
        public static uint PR_SetDevicePropValue(uint hCamera, uint PropertyCode, uint Size, void* Value)
        {
            lock (_lock)
            {
                Property property;
                if (!_connected || !_properties.TryGetValue(PropertyCode, out property) || Size != property.Width)
                    return Error;
                ushort value = Size == 1 ? *(byte*)Value : *(ushort*)Value;
                if (Array.IndexOf(AllowedValues(property), value) < 0)
                    return Error;
                property.Value = value;
                return 0;
            }
        }

        /// <summary>
        /// Writes the number of values that the property allows to Count and, where Values is
        /// given, the values; a property that the current shooting mode lacks is an error.
        /// </summary>
        public static uint PR_GetDevicePropDesc(uint hCamera, uint PropertyCode, uint* Count, ushort* Values)
        {
            lock (_lock)
            {
                Property property;
                if (!_connected || !_properties.TryGetValue(PropertyCode, out property) || AllowedValues(property).Length == 0)
                    return Error;
                *Count = (uint)property.Allowed.Length;
                for (int i = 0; Values != null && i < property.Allowed.Length; i++)
                    Values[i] = property.Allowed[i];
                return 0;
            }
        }

        private static ushort[] AllowedValues(Property Property)
        {
            if (Property.Modes != null && Array.IndexOf(Property.Modes, (byte)_properties[ModeProperty].Value) < 0)
                return new ushort[0];
            return Property.Allowed;
        }

        /// <summary>
        /// Delivers frames to Callback, about ten a second, until PR_RC_TermViewFinder; through the
        /// calling thread's SynchronizationContext where it has one.
        /// </summary>
        public static uint PR_RC_StartViewFinder(uint hCamera, IntPtr Context, prViewFinderCB Callback)
        {
            if (!_inRelease || _viewfinder != null)
                return Error;
            SynchronizationContext synchronization = SynchronizationContext.Current;
            Thread thread = null;
            SendOrPostCallback deliver = delegate (object Frame)
            {
                lock (_lock)
                {
                    byte[] frame = (byte[])Frame;
                    if (_viewfinder == thread)
                        fixed (byte* data = frame)
                            Callback(hCamera, Context, (uint)frame.Length, data);
                }
            };
            thread = new Thread(delegate ()
            {
                while (_viewfinder == thread)
                {
                    byte[] frame;
                    lock (_lock)
                        frame = Draw(320, 240, "Видоискатель, кадр " + (++_frames));
                    if (synchronization != null)
                        synchronization.Post(deliver, frame);
                    else
                        deliver(frame);
                    Thread.Sleep(100);
                }
            });
            thread.IsBackground = true;
            _viewfinder = thread;
            thread.Start();
            return 0;
        }

        public static uint PR_RC_TermViewFinder(uint hCamera)
        {
            lock (_lock)
                _viewfinder = null;
            return 0;
        }

        public static uint PR_RC_Release(uint hCamera)
        {
            if (!_inRelease)
                return Error;
            lock (_lock)
                _released = Draw(640, 480, "Снимок");
            return 0;
        }

        /// <summary>
        /// Writes the size of the last still to Size and, where Data is given, its bytes.
        /// </summary>
        public static uint PR_RC_GetReleasedData(uint hCamera, uint* Size, byte* Data)
        {
            if (_released == null)
                return Error;
            *Size = (uint)_released.Length;
            if (Data != null)
                Marshal.Copy(_released, 0, (IntPtr)Data, _released.Length);
            return 0;
        }

        /// <summary>
        /// The picture of the scene: the zoom enlarges the disc, white balance tints the sky, and a
        /// flash that may fire lights the ground; the values are written out below it.
        /// </summary>
        private static byte[] Draw(int Width, int Height, string Caption)
        {
            int flash = _properties[53258].Value, balance = _properties[53267].Value, zoom = _properties[53290].Value;
            using (Bitmap bitmap = new Bitmap(Width, Height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, Height / 24f))
            using (MemoryStream stream = new MemoryStream())
            {
                graphics.Clear(Color.FromArgb(80 + balance * 10, 120, 200 - balance * 10));
                graphics.FillRectangle(flash == 0 ? Brushes.DarkOliveGreen : Brushes.YellowGreen, 0, Height / 2, Width, Height / 2);
                int disc = Height / 8 * (1 + zoom / 3);
                graphics.FillEllipse(Brushes.Orange, Width / 2 - disc / 2, Height / 4 - disc / 4, disc, disc);
                graphics.DrawString(string.Format("{0}\nВспышка {1}, баланс белого {2}\nЗум {3}, режим {4}", Caption, flash, balance, zoom, _properties[ModeProperty].Value), font, Brushes.White, 8, Height / 2 + 8);
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }
}

// Stand-in for Windows Image Acquisition (the WIA automation library) and the cameras connected to
// it, which this machine does not have. The connected cameras are named, separated by ';', in the
// environment variable WIA_CAMERAS ("none" for no camera; unset means one camera, "WIA-Camera-1").
// A camera holds its pictures in memory for the life of the process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace WIA
{
    public enum WiaDeviceType
    {
        CameraDeviceType = 2
    }

    public static class FormatID
    {
        public const string wiaFormatJPEG = "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}";
    }

    public static class CommandID
    {
        public const string wiaCommandTakePicture = "{AF933CAC-ACAD-11D2-A093-00C04F72DC3C}";
    }

    public class DeviceManager
    {
        private static readonly Dictionary<string, Device> _devices = new Dictionary<string, Device>();

        public DeviceInfos DeviceInfos
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("WIA_CAMERAS") ?? "WIA-Camera-1";
                List<DeviceInfo> infos = new List<DeviceInfo>();
                foreach (string id in setting.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (id.Trim() == "none")
                        continue;
                    lock (_devices)
                    {
                        if (!_devices.ContainsKey(id.Trim()))
                            _devices[id.Trim()] = new Device(id.Trim());
                        infos.Add(new DeviceInfo(_devices[id.Trim()]));
                    }
                }
                return new DeviceInfos(infos);
            }
        }
    }

    public class DeviceInfos : IEnumerable
    {
        private readonly List<DeviceInfo> _infos;

        internal DeviceInfos(List<DeviceInfo> Infos)
        {
            _infos = Infos;
        }

        public IEnumerator GetEnumerator()
        {
            return _infos.GetEnumerator();
        }
    }

    public class DeviceInfo
    {
        private readonly Device _device;

        internal DeviceInfo(Device Device)
        {
            _device = Device;
        }

        public string DeviceID
        {
            get { return _device.DeviceID; }
        }

        public Device Connect()
        {
            return _device;
        }
    }

    public class Device
    {
        private readonly Items _items = new Items();
        private int _taken;

        internal Device(string Id)
        {
            DeviceID = Id;
        }

        public string DeviceID { get; private set; }

        public Items Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Taking a picture adds an image item, 1600×1200, showing the camera's ID; any other
        /// command has nothing left to do on this camera.
        /// </summary>
        public Item ExecuteCommand(string CommandID)
        {
            if (CommandID != WIA.CommandID.wiaCommandTakePicture)
                return null;
            _taken++;
            using (Bitmap bitmap = new Bitmap(1600, 1200))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 64))
            using (MemoryStream stream = new MemoryStream())
            {
                graphics.Clear(Color.SteelBlue);
                graphics.DrawString(DeviceID + "\nIMG_" + _taken.ToString("0000") + "\n" + DateTime.Now, font, Brushes.White, 80, 400);
                bitmap.Save(stream, ImageFormat.Jpeg);
                Item item = new Item(DeviceID + "\\IMG_" + _taken.ToString("0000"), stream.ToArray());
                _items.Add(item);
                return item;
            }
        }
    }

    public class Item
    {
        private readonly Items _items = new Items();

        internal Item(string Id, byte[] Data)
        {
            ItemID = Id;
            this.Data = Data;
        }

        internal byte[] Data { get; private set; }

        public string ItemID { get; private set; }

        public Items Items
        {
            get { return _items; }
        }

        public Item ExecuteCommand(string CommandID)
        {
            return null;
        }
    }

    /// <summary>
    /// The indexer is 1-based, as WIA's collections are.
    /// </summary>
    public class Items : IEnumerable
    {
        private readonly List<Item> _items = new List<Item>();

        public int Count
        {
            get { return _items.Count; }
        }

        public Item this[int Index]
        {
            get { return _items[Index - 1]; }
        }

        internal void Add(Item Item)
        {
            _items.Add(Item);
        }

        public void Remove(int Index)
        {
            _items.RemoveAt(Index - 1);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.ToArray().GetEnumerator();
        }
    }

    public class Vector
    {
        private readonly byte[] _data;

        internal Vector(byte[] Data)
        {
            _data = Data;
        }

        public object BinaryData
        {
            get { return _data; }
        }
    }

    public class ImageFile
    {
        private readonly Vector _fileData;

        internal ImageFile(byte[] Data)
        {
            _fileData = new Vector(Data);
        }

        public Vector FileData
        {
            get { return _fileData; }
        }
    }

    public class CommonDialog
    {
        /// <summary>
        /// Selects the first connected camera, all of them being cameras; with none connected it
        /// throws, as WIA does.
        /// </summary>
        public Device ShowSelectDevice(WiaDeviceType DeviceType, bool AlwaysSelectDevice, bool CancelError)
        {
            foreach (DeviceInfo info in new DeviceManager().DeviceInfos)
                return info.Connect();
            throw new COMException("No WIA device of the selected type is available.", unchecked((int)0x80210015));
        }

        /// <summary>
        /// Transfers the item's picture; it is stored as JPEG, the only format asked for.
        /// </summary>
        public object ShowTransfer(Item Item, string FormatID, bool CancelError)
        {
            if (FormatID != WIA.FormatID.wiaFormatJPEG)
                throw new COMException("The format is not supported.", unchecked((int)0x80004001));
            return new ImageFile(Item.Data);
        }
    }
}

/*
 * Drives a WIA camera chosen by the user and returns downsized JPEG shots. OpenSettings lets the
 * user pick a camera and stores its device ID as XML in WIA.cfg through SaveSettings. GetPhoto
 * reads that ID back through LoadSettings, connects to the matching device, and finds the new
 * picture by comparing flattened item trees from GetItems taken before and after the take-picture
 * command. GetPicture transfers that item as JPEG, deletes it from the camera and rescales it. The
 * one WIA.CommonDialog field is shared by device selection and transfer, and GetPhoto only finds a
 * camera whose ID was saved earlier.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using WIA;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

#endregion

namespace WIALibrary
{
    [Serializable()]
    public class PhotoClass : IDisposable
    {
        #region IDisposable Members

        public void Dispose()
        {

        }
        #endregion

        #region Driver methods

        public string GetDriverName()
        {
            return "WIA driver";
        }

        public bool IsHaveSettings()
        {
            return true;
        }

        public void OpenSettings(Form Parent)
        {
            WIASettings settings = LoadSettings();
            Device device;
            try
            {
               // Both flags are true, so the dialog appears even with a single camera attached,
               // and cancelling throws a COMException instead of returning null.
               device = _dlg.ShowSelectDevice(WiaDeviceType.CameraDeviceType, true, true);
                // Only the device ID is kept, and it replaces any earlier choice in WIA.cfg.
                settings = new WIASettings(device.DeviceID);

                SaveSettings(settings);
            }
            catch(System.Runtime.InteropServices.COMException e)
            {
                // A cancelled selection keeps the saved camera without a warning; any other
                // COMException raised while selecting the device shows it.
                if (e.ErrorCode != UserCancelledErrorCode)
                    MessageBox.Show(Parent, "Нет подключенных камер", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                device = null;
            }
        }

        /// <summary>
        /// Takes a picture on the camera saved in WIA.cfg and returns it as a 640×480 JPEG; the new
        /// item is the one that was not on the camera before.
        /// </summary>
        public byte[] GetPhoto(Form Parent)
        {
            WIASettings settings = LoadSettings();
            // When the ID matches but no new item appears, the loop moves on and ends in the
            // warning below.
            foreach (DeviceInfo info in new DeviceManager().DeviceInfos)
            {
                if (info.DeviceID == settings.Id)
                {
                    Device device = info.Connect();
                    // Snapshot taken before the shot, so that a key missing from it afterwards
                    // marks the new picture; if several are new, the first one enumerated wins.
                    Dictionary<string, Item> before = GetItems(device.Items);
                    device.ExecuteCommand(CommandID.wiaCommandTakePicture);
                    foreach (KeyValuePair<string, Item> pair in GetItems(device.Items))
                    {
                        if (!before.ContainsKey(pair.Key))
                            return GetPicture(device, pair.Value);
                    }
                }
            }
            // Reached when the saved ID matches no attached device or no new item appeared; the
            // caller gets null.
            MessageBox.Show(Parent, "Нет подключенных камер", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return null;
        }

        #endregion

        #region Settings methods

        internal WIASettings LoadSettings()
        {
            // Any failure, such as a missing file or bad XML, yields default settings instead of
            // an exception.
            try
            {
                // A relative path, so it resolves against the current working directory;
                // SaveSettings writes the same file.
                using (FileStream fs = File.Open("WIA.cfg", FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(WIASettings));
                    return (WIASettings)xs.Deserialize(fs);
                }
            }
            catch
            {
                return new WIASettings();
            }
        }

        internal void SaveSettings(WIASettings Settings)
        {
            // FileMode.Create truncates an existing file, so no stale XML trails the new content.
            using (FileStream fs = File.Open("WIA.cfg", FileMode.Create, FileAccess.Write))
            {
                XmlSerializer xs = new XmlSerializer(typeof(WIASettings));
                xs.Serialize(fs, Settings);
            }
        }

        #endregion

        #region WIA methods

        private const string RemoveCommandId = "{9B26B7B2-ACAD-11D2-A093-00C04F72DC3C}";

        /// <summary>
        /// The HRESULT that WIA's dialogs raise, with CancelError set, when the user cancels.
        /// </summary>
        private const int UserCancelledErrorCode = unchecked((int)0x80210064);

        WIA.CommonDialog _dlg = new WIA.CommonDialog();

        /// <summary>
        /// Depth-first search below Item for ItemId; WIA collections are 1-based, hence the loop
        /// from 1 to Count. Returning true on the first removal stops every outer level.
        /// </summary>
        private bool RemoveWiaItem(Item Item, string ItemId)
        {
            if (Item == null)
                return false;

            for (int i = 1; i <= Item.Items.Count; i++)
            {
                if (Item.Items[i].ItemID == ItemId)
                {
                    Trace.WriteLine(string.Format("Removing item {0}", ItemId));
                    Item.Items.Remove(i);
                    Item.ExecuteCommand(RemoveCommandId);
                    return true;
                }
                else
                {
                    if (RemoveWiaItem(Item.Items[i], ItemId))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Flattens the item tree into an ID-to-item map, adding children before their parent.
        /// Dictionary.Add throws if two items share an ID.
        /// </summary>
        private Dictionary<string, Item> GetItems(Items Items)
        {
            Dictionary<string, Item> itemsDict = new Dictionary<string, Item>();
            foreach (Item item in Items)
            {
                foreach (KeyValuePair<string, Item> pair in GetItems(item.Items))
                {
                    itemsDict.Add(pair.Key, pair.Value);
                }

                itemsDict.Add(item.ItemID, item);
            }

            return itemsDict;
        }

        private byte[] GetPicture(Device Device, Item ImageItem)
        {
            // Shows WIA's transfer progress; with CancelError true, a cancel throws here, before
            // anything is deleted from the camera.
            ImageFile image = (ImageFile)_dlg.ShowTransfer(ImageItem, WIA.FormatID.wiaFormatJPEG, true);
            Vector vector = image.FileData;
            byte[] data = (byte[])vector.BinaryData;

            // A top-level match is removed directly, otherwise RemoveWiaItem searches each
            // subtree. If nothing matches, the item stays and the picture is still returned.
            for (int i = 1; i <= Device.Items.Count; i++)
            {
                if (Device.Items[i].ItemID == ImageItem.ItemID)
                {
                    Trace.WriteLine(string.Format("Removing item {0}", ImageItem.ItemID));
                    Device.Items.Remove(i);
                    Device.ExecuteCommand(RemoveCommandId);
                    break;
                }
                else
                {
                    if (RemoveWiaItem(Device.Items[i], ImageItem.ItemID))
                        break;
                }
            }

            using (MemoryStream sourceStream = new MemoryStream(data))
            {
                using (Image originalImage = Image.FromStream(sourceStream))
                {
                    using (Image newImage = new Bitmap(640, 480))
                    {
                        using (Graphics gr = Graphics.FromImage(newImage))
                        {
                            // Stretches to exactly 640×480 whatever the source size; a 3000×2000
                            // shot is scaled by about 0.213 horizontally and 0.24 vertically, so
                            // its aspect ratio changes.
                            gr.DrawImage(originalImage, 0, 0, newImage.Width, newImage.Height);

                            using (MemoryStream destStream = new MemoryStream())
                            {
                                newImage.Save(destStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                                // Save leaves the position at the end; without rewinding, Read
                                // would copy nothing.
                                destStream.Position = 0;
                                byte[] buffer = new byte[destStream.Length];
                                destStream.Read(buffer, 0, buffer.Length);

                                return buffer;
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Persisted form of the chosen camera, read from and written to WIA.cfg by XmlSerializer,
    /// which needs the public parameterless constructor.
    /// </summary>
    [XmlRoot(Namespace = "")]
    public class WIASettings
    {
        [XmlElement("DriverIndex", typeof(string))]
        string _id;

        public WIASettings()
        {
            _id = string.Empty;
        }

        public WIASettings(string Id)
        {
            _id = Id;
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}

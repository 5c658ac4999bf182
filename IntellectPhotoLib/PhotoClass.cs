/*
 * Lets a caller get a photo as bytes from a dialog and edit its connection settings, which are
 * kept as XML in "Intellect.cfg". OpenSettings and GetPhoto both call LoadSettings first.
 * OpenSettings saves only when the settings dialog returns OK. GetPhoto gives the dialog's Photo
 * on OK and null otherwise. The file name is relative, so it resolves against the process's
 * current directory.
 */
using System;
using System.IO;
using IIDK_COMLib;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace IntellectPhotoLib
{
    [Serializable()]
    public class PhotoClass : IDisposable
    {
        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region Вспомогательные методы

        public String GetDriverName()
        {
            return "Intellect driver";
        }

        public Boolean IsHaveSettings()
        {
            return true;
        }

        public void OpenSettings(Form Parent)
        {
            // Closing the dialog any way other than OK leaves the file unchanged.
            using(SettingsForm SettingsDialog = new SettingsForm(LoadSettings()))
                if (SettingsDialog.ShowDialog(Parent) == DialogResult.OK)
                    SaveSettings(SettingsDialog.Settings);
        }

        internal IntellectSettings LoadSettings()
        {
            try
            {
                using (FileStream File = System.IO.File.Open("Intellect.cfg", FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer Serializer = new XmlSerializer(typeof(IntellectSettings));
                    return (IntellectSettings)Serializer.Deserialize(File);
                }
            }
            catch { return new IntellectSettings(); }
        }

        internal void SaveSettings(IntellectSettings Settings)
        {
            // FileMode.Create truncates an existing file, so it ends up holding only the new
            // settings.
            using (FileStream File = System.IO.File.Open("Intellect.cfg", FileMode.Create, FileAccess.Write))
            {
                XmlSerializer Serializer = new XmlSerializer(typeof(IntellectSettings));
                Serializer.Serialize(File, Settings);
            }
        }

        #endregion

        #region Рабочие методы

        public Byte[] GetPhoto(Form Parent)
        {
            using (PhotoForm PhotoDialog = new PhotoForm(LoadSettings()))
                if (PhotoDialog.ShowDialog(Parent) == DialogResult.OK)
                    return PhotoDialog.Photo;
            // This is reached on cancel or any result other than OK, so callers must handle null.
            return null;
        }

        #endregion
    }
}

using System;
using System.Xml.Serialization;

namespace IntellectPhotoLib
{
    [XmlRoot(Namespace = "")]
    public class IntellectSettings
    {
        #region Данные

#pragma warning disable 0169
#pragma warning disable 0649
        [XmlElement("Url", typeof(String))]
        private String _url;
        [XmlElement("Camera", typeof(Int32))]
        private Int32 _address;
#pragma warning restore 0169
#pragma warning restore 0649

        #endregion

        #region Конструкторы

        /// <summary>
        /// LoadSettings also returns these defaults whenever the settings file cannot be read.
        /// </summary>
        public IntellectSettings()
        {
            _url = "127.0.0.1";
            _address = 1;
        }

        public IntellectSettings(String Url, Int32 Address)
        {
            _url = Url;
            _address = Address;
        }

        #endregion
        #region Свойства

        public String Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public Int32 Address
        {
            get { return _address; }
            set { _address = value; }
        }
#endregion
    }
}

// Stand-in for the video server's COM client library (IIDK_COMLib) and the server behind it, which
// this machine does not have. Connecting needs an address that resolves (an IP address or a host
// name); a camera's current frame is a JPEG that the stand-in draws, showing the camera number,
// the server address and the time.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace IIDK_COMLib
{
    public class IIDKClass
    {
        private string _address;

        /// <summary>
        /// Fails as the COM call does when the address is empty or can't be resolved.
        /// </summary>
        public void Connect(string Address)
        {
            try
            {
                if (Address.Trim().Length == 0 || Dns.GetHostAddresses(Address).Length == 0)
                    throw new ArgumentException("The address is empty");
            }
            catch (Exception exception)
            {
                throw new COMException("Cannot connect to the server " + Address + ": " + exception.Message, unchecked((int)0x80004005));
            }
            _address = Address;
        }

        public void Disconnect()
        {
            _address = null;
        }

        /// <summary>
        /// The current frame of the camera with this number, as JPEG bytes.
        /// </summary>
        public byte[] GetFrame(int Camera)
        {
            if (_address == null)
                throw new COMException("Not connected to a server", unchecked((int)0x80004005));
            using (Bitmap bitmap = new Bitmap(640, 480))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 24))
            using (MemoryStream stream = new MemoryStream())
            {
                graphics.Clear(Color.DimGray);
                graphics.DrawString(string.Format("Камера {0}\n{1}\n{2:HH:mm:ss.f}", Camera, _address, DateTime.Now), font, Brushes.White, 40, 160);
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }
}

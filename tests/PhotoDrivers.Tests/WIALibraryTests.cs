/*
 * Tests the WIA photo driver in a fresh folder per test. Each test sets WIA_CAMERAS before the
 * call to choose the connected cameras: a semicolon-separated list, or none. The tests check that
 * settings save the connected camera's Id to WIA.cfg, and that a missing camera gives an error
 * dialog and no change. They also check that a photo arrives as a 640x480 JPEG and is removed from
 * the device.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WIA;
using WIALibrary;
using Xunit;

namespace PhotoDrivers.Tests
{
    public class WIALibraryTests
    {
        [Fact]
        public void OpenSettingsSavesTheConnectedCamera()
        {
            Host.NewFolder();
            Environment.SetEnvironmentVariable("WIA_CAMERAS", "Camera-A");
            // No dialog may appear; the only connected camera is saved without asking.
            Assert.Empty(Host.Answer(() => new PhotoClass().OpenSettings(null)));
            Assert.Contains("<Id>Camera-A</Id>", File.ReadAllText("WIA.cfg"));
        }

        [Fact]
        public void WithoutTheCameraBothCallsWarnAndChangeNothing()
        {
            Host.NewFolder();
            Environment.SetEnvironmentVariable("WIA_CAMERAS", "none");
            File.WriteAllText("WIA.cfg", "<WIASettings><Id>Camera-B</Id></WIASettings>");
            Assert.Equal(new[] { "Ошибка" }, Host.Answer(() => new PhotoClass().OpenSettings(null), Host.Close));
            // The file must remain byte for byte as written, not rewritten.
            Assert.Equal("<WIASettings><Id>Camera-B</Id></WIASettings>", File.ReadAllText("WIA.cfg"));
            // Starts non-null, so Assert.Null proves GetPhoto itself returned null.
            byte[] photo = new byte[0];
            Assert.Equal(new[] { "Ошибка" }, Host.Answer(() => photo = new PhotoClass().GetPhoto(null), Host.Close));
            Assert.Null(photo);
        }

        [Fact]
        public void GetPhotoGivesA640x480JpegAndRemovesItFromTheCamera()
        {
            Host.NewFolder();
            Environment.SetEnvironmentVariable("WIA_CAMERAS", "Camera-C;Camera-D");
            // Selects the second of two cameras, so picking the first would be caught.
            File.WriteAllText("WIA.cfg", "<WIASettings><Id>Camera-D</Id></WIASettings>");
            using (Image image = Image.FromStream(new MemoryStream(new PhotoClass().GetPhoto(null))))
            {
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
                Assert.Equal(new Size(640, 480), image.Size);
            }
            // After GetPhoto, every reported device must hold no items.
            foreach (DeviceInfo info in new DeviceManager().DeviceInfos)
                Assert.Equal(0, info.Connect().Items.Count);
        }
    }
}

/*
 * Drives CanonPRLib's PhotoClass through its windows in a fresh folder per test, writing the
 * settings file CanonPR.cfg beforehand and reading it back afterwards. Host.Answer runs a call and
 * passes the windows it opens to the answering delegates in order. Each test compares what it
 * returns with the expected window captions. AfterANewFrame holds an answer back until the live
 * preview has moved on, and checks that the replaced frame was disposed. The last test paints
 * PhotoControl onto a bitmap without showing it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using CanonPRLib;
using Xunit;

namespace PhotoDrivers.Tests
{
    public class CanonDriverTests
    {
        /// <summary>
        /// The tests below expect these values to come back from the camera and the file as red-eye
        /// flash, colour-temperature white balance, zoom 3 and Av mode.
        /// </summary>
        private const string Saved = "<CanonSettings><FlashMode>6</FlashMode><ZoomPos>3</ZoomPos><WhiteBalance>8</WhiteBalance><ShootingMode>3</ShootingMode></CanonSettings>";

        private static Control Find(Form Form, string Name)
        {
            // The search includes nested containers; with no control of that name, the index
            // throws and the test fails.
            return Form.Controls.Find(Name, true)[0];
        }

        /// <summary>
        /// Answers once a newer preview frame has replaced the first one seen, which must have been
        /// disposed by then.
        /// </summary>
        private static Func<Form, bool> AfterANewFrame(Func<Form, bool> Answer)
        {
            // The delegate captures this variable, so it keeps its value across the repeated calls
            // made for one form.
            Image first = null;
            return delegate (Form form)
            {
                Image shown = ((PictureBox)Find(form, "pictureBox1")).Image;
                // The first call only records the current image, and later calls return false
                // while that same image is still shown.
                if (first == null || shown == first)
                {
                    first = first ?? shown;
                    return false;
                }
                // A disposed GDI+ image throws ArgumentException when Width is read, so this
                // checks that the old frame was freed.
                Assert.Throws<ArgumentException>(() => first.Width);
                return Answer(form);
            };
        }

        [Fact]
        public void GetPhotoWarnsOfARefusedValueAndReturnsTheStillOnOk()
        {
            Host.NewFolder();
            // Zoom 70 is outside the camera's allowed zoom positions, so setting it is refused and
            // a warning comes before the shooting window; closing the warning still lets shooting
            // go on.
            File.WriteAllText("CanonPR.cfg", "<CanonSettings><ZoomPos>70</ZoomPos></CanonSettings>");
            byte[] photo = null;
            Assert.Equal(new[] { "Внимание!", "Фотографирование" }, Host.Answer(() => photo = new PhotoClass().GetPhoto(null), Host.Close, AfterANewFrame(Host.Ok)));
            using (Image image = Image.FromStream(new MemoryStream(photo)))
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
        }

        [Fact]
        public void SavedSettingsReachTheCameraAndCancelGivesNoPhoto()
        {
            Host.NewFolder();
            File.WriteAllText("CanonPR.cfg", Saved);
            // It starts non-null, so the assertion below shows that GetPhoto itself returned null
            // on Cancel.
            byte[] photo = new byte[0];
            Assert.Equal(new[] { "Фотографирование" }, Host.Answer(() => photo = new PhotoClass().GetPhoto(null), Host.Cancel));
            Assert.Null(photo);
            // A new SDK session reads the values back from the camera, which still holds them
            // after the driver has disconnected.
            using (PrSdk sdk = new PrSdk())
            {
                Camera camera = sdk.Cameras[0];
                camera.Connect();
                Assert.Equal(StrobeSettingsEnum.OnAndRedEyeSuppression, camera.StrobeSettings);
                Assert.Equal(WBSettingsEnum.ColorTemperature, camera.WBSettings);
                Assert.Equal(3, camera.ZoomSettings);
                Assert.Equal(ExposureModeEnum.Av, camera.ExposureModeSettings);
                camera.Disconnect();
            }
        }

        [Fact]
        public void SettingsOkSavesTheCameraValuesAndCancelSavesNothing()
        {
            Host.NewFolder();
            File.WriteAllText("CanonPR.cfg", Saved);
            Host.Answer(() => new PhotoClass().OpenSettings(null), delegate (Form form)
            {
                ((ComboBox)Find(form, "comboBoxWhite")).SelectedValue = WBSettingsEnum.Cloudy;
                return Host.Cancel(form);
            });
            // Cancel leaves the file exactly as written, character for character.
            Assert.Equal(Saved, File.ReadAllText("CanonPR.cfg"));
            // Accept saves at once while the window stays open, and the later Cancel does not undo
            // that save.
            Host.Answer(() => new PhotoClass().OpenSettings(null), AfterANewFrame(delegate (Form form)
            {
                ((ComboBox)Find(form, "comboBoxWhite")).SelectedValue = WBSettingsEnum.Daylight;
                ((Button)Find(form, "buttonAccept")).PerformClick();
                return Host.Cancel(form);
            }));
            Assert.Equal((short)WBSettingsEnum.Daylight, PhotoClass.LoadSettings().WhiteBalance);
            Host.Answer(() => new PhotoClass().OpenSettings(null), delegate (Form form)
            {
                ((ComboBox)Find(form, "comboBoxWhite")).SelectedValue = WBSettingsEnum.Cloudy;
                ((TrackBar)Find(form, "trackBarZoom")).Value = 4;
                return Host.Ok(form);
            });
            // OK saves the edited white balance and zoom, while the untouched shooting mode and
            // flash keep the values loaded from Saved.
            PhotoClass.CanonSettings settings = PhotoClass.LoadSettings();
            Assert.Equal((short)WBSettingsEnum.Cloudy, settings.WhiteBalance);
            Assert.Equal(4, settings.ZoomPos);
            Assert.Equal((short)ExposureModeEnum.Av, settings.ShootingMode);
            Assert.Equal((short)StrobeSettingsEnum.OnAndRedEyeSuppression, settings.FlashMode);
        }

        [Fact]
        public void ShootingModeRefillsTvAndAv()
        {
            Host.NewFolder();
            File.WriteAllText("CanonPR.cfg", Saved);
            Host.Answer(() => new PhotoClass().OpenSettings(null), delegate (Form form)
            {
                ComboBox tv = (ComboBox)Find(form, "comboBoxTvValue"), av = (ComboBox)Find(form, "comboBoxAvValue");
                // Saved's shooting mode is Av, so only the aperture list starts enabled and
                // filled; choosing Tv swaps the two.
                Assert.True(av.Enabled && av.Items.Count > 0 && !tv.Enabled);
                ((ComboBox)Find(form, "comboBoxShootingMode")).SelectedValue = ExposureModeEnum.Tv;
                Assert.True(tv.Enabled && tv.Items.Count > 0 && !av.Enabled);
                return Host.Cancel(form);
            });
        }

        [Fact]
        public void UnreadableSettingsGiveTheDefaultsAndTheCameraTakesThem()
        {
            Host.NewFolder();
            File.WriteAllText("CanonPR.cfg", "not xml");
            new PhotoClass();
            // An unparsable file yields the defaults instead of an exception, and constructing
            // PhotoClass is enough to fill the static Settings read here.
            Assert.Equal(-1, PhotoClass.Settings.ShootingMode);
            Assert.Equal(24, PhotoClass.Settings.Compensation);
            // Only the shooting window opens, so the defaults raised no refusal warning.
            Assert.Equal(new[] { "Фотографирование" }, Host.Answer(() => new PhotoClass().GetPhoto(null), Host.Close));
        }

        private class PaintedControl : PhotoControl
        {
            /// <summary>
            /// This exposes the protected OnPaint, so the control can draw onto any Graphics
            /// without a window.
            /// </summary>
            public void PaintOn(Graphics Graphics)
            {
                OnPaint(new PaintEventArgs(Graphics, ClientRectangle));
            }
        }

        [Fact]
        public void PhotoControlDrawsItsPicture()
        {
            using (PaintedControl control = new PaintedControl())
            using (Bitmap picture = new Bitmap(64, 48))
            using (Bitmap screen = new Bitmap(640, 480))
            {
                using (Graphics graphics = Graphics.FromImage(picture))
                    graphics.Clear(Color.Red);
                control.Picture = picture;
                using (Graphics graphics = Graphics.FromImage(screen))
                    control.PaintOn(graphics);
                // This passes only if the control paints its red picture over the surface's centre
                // pixel.
                Assert.Equal(Color.Red.ToArgb(), screen.GetPixel(320, 240).ToArgb());
            }
        }
    }
}

/*
 * Drives the Intellect photo driver through Host, which runs each call in a fresh folder and
 * answers the dialogs it opens. The settings test checks three things: an unreadable Intellect.cfg
 * yields default fields, Cancel leaves the file untouched, and Ok writes the entered values as
 * XML. The photo test checks that Ok on the capture dialog returns JPEG bytes, and that an empty
 * Url leads to an error dialog and a null result.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using IntellectPhotoLib;
using Xunit;

namespace PhotoDrivers.Tests
{
    public class IntellectTests
    {
        private static Control Find(Form Form, string Name)
        {
            // Searches nested controls too and takes the first match. A missing name throws
            // IndexOutOfRangeException.
            return Form.Controls.Find(Name, true)[0];
        }

        [Fact]
        public void SettingsOkSavesWhatWasEnteredAndCancelLeavesTheFile()
        {
            // Gives the relative path Intellect.cfg a new empty folder, so files from earlier
            // tests are not seen.
            Host.NewFolder();
            File.WriteAllText("Intellect.cfg", "unreadable");
            Host.Answer(() => new PhotoClass().OpenSettings(null), delegate (Form form)
            {
                Assert.Equal("127.0.0.1", Find(form, "textBoxUrl").Text);
                Assert.Equal(1, ((NumericUpDown)Find(form, "numericUpDownCamera")).Value);
                Find(form, "textBoxUrl").Text = "localhost";
                return Host.Cancel(form);
            });
            // Cancel must not write anything, not even the defaults shown on opening.
            Assert.Equal("unreadable", File.ReadAllText("Intellect.cfg"));
            Host.Answer(() => new PhotoClass().OpenSettings(null), delegate (Form form)
            {
                Find(form, "textBoxUrl").Text = "localhost";
                ((NumericUpDown)Find(form, "numericUpDownCamera")).Value = 7;
                return Host.Ok(form);
            });
            Assert.Contains("<Url>localhost</Url>", File.ReadAllText("Intellect.cfg"));
            Assert.Contains("<Address>7</Address>", File.ReadAllText("Intellect.cfg"));
        }

        [Fact]
        public void GetPhotoReturnsTheFrameOnOkAndNullWhenTheServerCantBeReached()
        {
            Host.NewFolder();
            byte[] photo = null;
            // Exactly one dialog must be shown, the capture dialog, which Ok accepts.
            Assert.Equal(new[] { "Фотографирование" }, Host.Answer(() => photo = new PhotoClass().GetPhoto(null), Host.Ok));
            using (Image image = Image.FromStream(new MemoryStream(photo)))
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
            // An empty Url is the case in which the server cannot be reached.
            File.WriteAllText("Intellect.cfg", "<IntellectSettings><Url></Url><Address>2</Address></IntellectSettings>");
            Assert.Equal(new[] { "Ошибка" }, Host.Answer(() => photo = new PhotoClass().GetPhoto(null), Host.Close));
            Assert.Null(photo);
        }
    }
}

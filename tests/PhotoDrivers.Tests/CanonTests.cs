/*
 * Tests two Canon libraries. CanonCodesTests uses reflection to check that every public static
 * field of the code enums carries a non-empty UserNameAttribute, and that the FlashMode type
 * converter maps captions both ways. CanonCameraTests connects a real camera for each test. xUnit
 * builds a new instance per test, so the constructor and Dispose bracket every test with connect
 * and disconnect. The tests cover property round trips, refused values, allowed-value lists,
 * viewfinder frames and release.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using CanonPRLib;
using Xunit;

namespace PhotoDrivers.Tests
{
    public class CanonCodesTests
    {
        [Theory]
        [InlineData(typeof(CanonCdLib.TvSettingsEnum), "tv_2_sec_5", "2\"5")]
        [InlineData(typeof(CanonPRLib.TvSettingsEnum), "tv_1_6_3", "1/6 (1/3)")]
        [InlineData(typeof(CanonCdLib.WBSettingsEnum), "Custom2", "Ручной 3")]
        public void EachCodeHasItsDisplayName(Type Codes, string Member, string Name)
        {
            // For an enum, the public static fields are exactly its members. A member without the
            // attribute makes the cast yield null, and reading Name then throws.
            foreach (FieldInfo field in Codes.GetFields(BindingFlags.Public | BindingFlags.Static))
                Assert.NotEmpty(((UserNameAttribute)Attribute.GetCustomAttribute(field, typeof(UserNameAttribute))).Name);
            // A misspelled Member makes GetField return null, so this line fails with an exception
            // rather than an assertion.
            Assert.Equal(Name, ((UserNameAttribute)Attribute.GetCustomAttribute(Codes.GetField(Member), typeof(UserNameAttribute))).Name);
        }

        [Fact]
        public void FlashModeCaptionsConvertBothWays()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(FlashMode));
            // Converting each caption back must give the same mode. Two modes with one caption
            // would fail here.
            foreach (FlashMode mode in Enum.GetValues(typeof(FlashMode)))
                Assert.Equal(mode, converter.ConvertFrom(converter.ConvertToString(mode)));
            Assert.Equal("Медленная синхронизация", converter.ConvertToString(FlashMode.Slow_sync));
            Assert.ThrowsAny<Exception>(() => converter.ConvertFrom("Нет такой"));
            // An unknown caption may fail with any exception, but null must throw
            // NotSupportedException specifically.
            Assert.Throws<NotSupportedException>(() => converter.ConvertFrom(null));
        }
    }

    public class CanonCameraTests : IDisposable
    {
        private readonly PrSdk _sdk = new PrSdk();
        private readonly Camera _camera;

        public CanonCameraTests()
        {
            // Assumes at least one camera is attached; otherwise every test in this class fails
            // during construction.
            _camera = _sdk.Cameras[0];
            _camera.Connect();
            _camera.StartReleaseControl();
        }

        /// <summary>
        /// Undoes the constructor in reverse order. StopViewfinder is called even when the test
        /// never started it.
        /// </summary>
        public void Dispose()
        {
            _camera.StopViewfinder();
            _camera.StopReleaseControl();
            _camera.Disconnect();
            _sdk.Dispose();
        }

        [Fact]
        public void PropertiesRoundTripAndRefusedValuesThrow()
        {
            _camera.WBSettings = WBSettingsEnum.Cloudy;
            _camera.ZoomSettings = 7;
            Assert.Equal(WBSettingsEnum.Cloudy, _camera.WBSettings);
            Assert.Equal(7, _camera.ZoomSettings);
            // 255 is not an exposure mode the camera accepts, so the setter must throw.
            Assert.Throws<InvalidOperationException>(() => _camera.ExposureModeSettings = (ExposureModeEnum)255);
            Assert.Throws<InvalidOperationException>(() => _camera.ZoomSettings = 70);
            // A refused zoom of 70 must leave the earlier value of 7 in place.
            Assert.Equal(7, _camera.ZoomSettings);
        }

        [Fact]
        public void AllowedValuesCarryTheirNames()
        {
            // Each allowed value comes paired with its display name.
            Assert.Contains(new KeyValuePair<StrobeSettingsEnum, string>(StrobeSettingsEnum.Off, "Отключена"), _camera.StrobeSettingValues);
            Assert.Contains(new KeyValuePair<ExposureModeEnum, string>(ExposureModeEnum.M_DEP, "M_DEP"), _camera.ExposureModeValues);
            Assert.Contains(new KeyValuePair<ushort, string>(9, "9"), _camera.ZoomSettingValues);
        }

        [Fact]
        public void AvAndTvListsOnlyInTheirModes()
        {
            // AVValues is readable only in Av mode and TVValues only in Tv mode. The other getter
            // throws.
            _camera.ExposureModeSettings = ExposureModeEnum.Av;
            Assert.NotEmpty(_camera.AVValues);
            Assert.Throws<InvalidOperationException>(() => _camera.TVValues);
            _camera.ExposureModeSettings = ExposureModeEnum.Tv;
            Assert.NotEmpty(_camera.TVValues);
            Assert.Throws<InvalidOperationException>(() => _camera.AVValues);
        }

        [Fact]
        public void ViewfinderFramesStopAfterStopViewfinder()
        {
            // The callback may run on another thread, so the counter is changed only through
            // Interlocked.
            int frames = 0;
            using (ManualResetEvent frame = new ManualResetEvent(false))
            {
                _camera.StartViewfinder(delegate (byte[] data)
                {
                    // Decoding each frame proves the bytes form a valid image; a bad frame throws
                    // here.
                    Image.FromStream(new MemoryStream(data)).Dispose();
                    Interlocked.Increment(ref frames);
                    frame.Set();
                });
                // Gives the viewfinder up to 5000 ms to deliver its first frame.
                Assert.True(frame.WaitOne(5000));
            }
            _camera.StopViewfinder();
            // A snapshot taken right after stopping. Equal counts 400 ms later show no callback
            // ran after StopViewfinder returned.
            int stopped = frames;
            Thread.Sleep(400);
            Assert.Equal(stopped, frames);
        }

        [Fact]
        public void ReleaseGivesAnImage()
        {
            // Release returns encoded image bytes, expected at 640 pixels wide.
            using (Image image = Image.FromStream(new MemoryStream(_camera.Release())))
                Assert.Equal(640, image.Width);
        }
    }
}

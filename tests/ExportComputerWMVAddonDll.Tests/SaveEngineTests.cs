/*
 * Drives the settings engine through the sequences the add-on's windows use: a first load, saving
 * and reloading choices, the aspect-ratio lists, the size estimate, the writer's settings file,
 * the usage log and switching audio compressors. Each test sets XDG_DATA_HOME to a new temporary
 * folder, which .NET on Linux uses as local application data, so the engine's files start absent;
 * Dispose deletes the folder. The engine is read from a static field rather than built here, so
 * each test sets the aspect ratio and the choices it relies on instead of assuming constructor
 * defaults.
 */
using System;
using System.IO;
using ExportComputerWMVAddonLib;
using Xunit;

namespace ExportComputerWMVAddonDll.Tests
{
    /// <summary>
    /// The jobs beneath the add-on's windows, through the engine they share.
    /// Each test starts with no saved files: the local application data is a new folder.
    /// </summary>
    public class SaveEngineTests : IDisposable
    {
        /// <summary>
        /// Taken from the static field rather than constructed per test, so choices left by one
        /// test may still be set in the next.
        /// </summary>
        private readonly MVExportComputerWMVAddon m_Engine = SaveEngine.m_ExportComputerWMVEngine;
        private readonly string m_strDataHome = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public SaveEngineTests()
        {
            Directory.CreateDirectory(m_strDataHome);
            // Must be set before any engine call that touches its files, because GetFilePath reads
            // the folder on every call.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_strDataHome);
            // Type 3 selects the 4:3 sizes, giving every test the same starting table.
            m_Engine.SetAspectRatioType(3);
        }

        public void Dispose()
        {
            Directory.Delete(m_strDataHome, true);
        }

        [Fact]
        public void FirstTimeTheTabShowsTheDefaults()
        {
            // Non-default choices are set first so that the assertions prove InitSaveSettings
            // reset them when no file exists.
            m_Engine.SetSelectedAudioCompressor(1);
            m_Engine.SetSelectedVideoSize(0);

            m_Engine.InitSaveSettings();

            // With no saved file, the defaults apply: 4:3 row 2 is 720 x 540, rate index 2 is
            // 29.97, and compressor 0 with its default format 1 is 64 kbps.
            AssertFormat(720, 540, 29.97f, "64 kbps, 44 kHz, stereo CBR");
            // what the dialog's Default button puts back
            uint nIndex, nDefault;
            m_Engine.GetSelectedAudioCompressor(out nIndex);
            m_Engine.GetDefaultSelectedAudioCompressor(out nDefault);
            Assert.Equal(nDefault, nIndex);
            m_Engine.GetSelectedVideoSize(out nIndex);
            m_Engine.GetDefaultSelectedVideoSize(out nDefault);
            Assert.Equal(nDefault, nIndex);
        }

        [Fact]
        public void ChoicesSavedWithOkComeBackInTheNextDialogAndTab()
        {
            // Saving and then overwriting the choices makes the load below prove the values came
            // from the file.
            SetChoices(1, 0, 3, 1, 1);
            m_Engine.SaveAdvancedSetting(false);
            SetChoices(0, 2, 2, 0, 1);

            m_Engine.LoadAdvancedSetting(true);
            uint nVideoCompressor, nVideoSize, nFrameRate, nAudioCompressor, nAudioFormat;
            m_Engine.GetSelectedVideoCompressor(out nVideoCompressor);
            m_Engine.GetSelectedVideoSize(out nVideoSize);
            m_Engine.GetSelectedVideoFrameRate(out nFrameRate);
            m_Engine.GetSelectedAudioCompressor(out nAudioCompressor);
            m_Engine.GetSelectedAudioFormat(out nAudioFormat);
            Assert.Equal(new uint[] { 1, 0, 3, 1, 1 }, new uint[] { nVideoCompressor, nVideoSize, nFrameRate, nAudioCompressor, nAudioFormat });

            // InitSaveSettings reloads 1, 0, 3, 1, 1: 4:3 row 0 is 480 x 360, rate 3 is 30, and
            // compressor 1 with format 1 is 20 kbps.
            SetChoices(0, 2, 2, 0, 1);
            m_Engine.InitSaveSettings();
            AssertFormat(480, 360, 30f, "20 kbps, 22 kHz, mono CBR");
        }

        [Fact]
        public void AspectRatioTypePicksTheFrameSizesListed()
        {
            string strSize;
            uint nWidth, nHeight;
            m_Engine.SetAspectRatioType(1);
            m_Engine.GetVideoSizeAt(2, out strSize);
            m_Engine.GetDefaultWidth169(out nWidth);
            m_Engine.GetDefaultHeight169(out nHeight);
            Assert.Equal("960 x 540", strSize);
            Assert.Equal("960 x 540", nWidth + " x " + nHeight);

            // both 4:3 and 16:9 lists the 4:3 sizes
            m_Engine.SetAspectRatioType(2);
            m_Engine.GetVideoSizeAt(2, out strSize);
            m_Engine.GetDefaultWidth43(out nWidth);
            m_Engine.GetDefaultHeight43(out nHeight);
            Assert.Equal("720 x 540", strSize);
            Assert.Equal("720 x 540", nWidth + " x " + nHeight);
        }

        [Fact]
        public void EstimateFollowsDurationAndBitRates()
        {
            float fSize;
            SetChoices(0, 2, 2, 0, 1);
            m_Engine.SetTotalMovieDuration(60);
            m_Engine.GetEstimateFileSize(out fSize);
            // Index 2 in 4:3 is 2,000,000 bps plus 64,000 for audio, times 60 s, over 8:
            // 15,480,000 bytes. That is below 2^24, so the float holds it exactly and Equal can
            // compare it.
            Assert.Equal((2000000 + 64000) * 60 / 8, fSize);

            m_Engine.SetSelectedAudioFormat(2);
            m_Engine.SetTotalMovieDuration(30);
            m_Engine.GetEstimateFileSize(out fSize);
            // Format 2 is 128 kbps: 2,128,000 times 30 over 8 gives 7,980,000.
            Assert.Equal((2000000 + 128000) * 30 / 8, fSize);
        }

        [Fact]
        public void StoreSaveSettingsWritesTheChosenSettingsForTheWriter()
        {
            m_Engine.SetAspectRatioType(1);
            // In 16:9, row 1 is 854 x 480 at 2,000,000 bps and rate index 1 is 25. Audio
            // compressor 0 with format 2 is 128 kbps.
            SetChoices(1, 1, 1, 0, 2);
            m_Engine.StoreSaveSettings(false);

            string strPath, strExtension;
            m_Engine.GetSaveSettingsFile(out strPath);
            m_Engine.GetMovieExtension(out strExtension);
            Assert.Equal(new string[]
            {
                "VideoCompressor=Windows Media Video 8", "Width=854", "Height=480", "FrameRate=25", "VideoBitRate=2000000",
                "AudioCompressor=Windows Media Audio 9.2", "AudioFormat=128 kbps, 44 kHz, stereo CBR", "AudioBitRate=128000"
            }, File.ReadAllLines(strPath));
            Assert.Equal(".wmv", strExtension);
        }

        [Fact]
        public void LogUsageProfileAppendsALineForEachSave()
        {
            SetChoices(0, 2, 2, 0, 1);
            m_Engine.LogUsageProfile(1, "/movies/first.wmv");
            m_Engine.LogUsageProfile(2, "/movies/second.wmv");

            string strPath;
            m_Engine.GetSaveSettingsFile(out strPath);
            // The log sits in the same folder as the save settings file.
            string[] strLines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(strPath), "UsageProfile.log"));
            Assert.Equal(2, strLines.Length);
            // Each line begins with the time, so the check starts at the tab before the count.
            Assert.Contains("\t1\t/movies/first.wmv\tVideoCompressor=Windows Media Video 9; Width=720", strLines[0]);
            Assert.Contains("\t2\t/movies/second.wmv\t", strLines[1]);
        }

        [Fact]
        public void AnotherAudioCompressorBringsItsFormatsTheSameOneKeepsTheChosenFormat()
        {
            uint nCount, nFormat, nDefault;
            string strDesc;
            // Format 2 exists only for compressor 0, so the switch below has to replace it.
            SetChoices(0, 2, 2, 0, 2);

            // Switching to compressor 1 resets the format to that compressor's default, 0, and
            // lists its two formats.
            m_Engine.SetSelectedAudioCompressor(1);
            m_Engine.GetAudioFormatCount(out nCount);
            m_Engine.GetAudioFormatAt(0, out strDesc);
            m_Engine.GetSelectedAudioFormat(out nFormat);
            m_Engine.GetDefaultSelectedAudioFormat(out nDefault);
            Assert.Equal(2u, nCount);
            Assert.Equal("16 kbps, 16 kHz, mono CBR", strDesc);
            Assert.Equal(0u, nFormat);
            Assert.Equal(0u, nDefault);

            m_Engine.SetSelectedAudioFormat(1);
            // Choosing the same compressor again leaves format 1 in place.
            m_Engine.SetSelectedAudioCompressor(1);
            m_Engine.GetSelectedAudioFormat(out nFormat);
            Assert.Equal(1u, nFormat);
        }

        /// <summary>
        /// The video and audio format as the tab reads them
        /// </summary>
        private void AssertFormat(uint nWidth, uint nHeight, float fFrameRate, string strDesc)
        {
            uint nFormatWidth, nFormatHeight;
            float fFormatFrameRate;
            string strFormatDesc;
            m_Engine.GetVideoFormatWidth(out nFormatWidth);
            m_Engine.GetVideoFormatHeight(out nFormatHeight);
            m_Engine.GetVideoFormatFrameRate(out fFormatFrameRate);
            m_Engine.GetAudioFormatDescription(out strFormatDesc);
            Assert.Equal(nWidth, nFormatWidth);
            Assert.Equal(nHeight, nFormatHeight);
            Assert.Equal(fFrameRate, fFormatFrameRate);
            Assert.Equal(strDesc, strFormatDesc);
        }

        /// <summary>
        /// The choices as the dialog's OK button stores them
        /// </summary>
        private void SetChoices(uint nVideoCompressor, uint nVideoSize, uint nFrameRate, uint nAudioCompressor, uint nAudioFormat)
        {
            // The audio compressor is set before the format, because a change of compressor
            // overwrites the format with its default.
            m_Engine.SetSelectedAudioCompressor(nAudioCompressor);
            m_Engine.SetSelectedAudioFormat(nAudioFormat);
            m_Engine.SetSelectedVideoCompressor(nVideoCompressor);
            m_Engine.SetSelectedVideoFrameRate(nFrameRate);
            m_Engine.SetSelectedVideoSize(nVideoSize);
        }
    }
}

// On Windows the engine would ask Windows Media for its codecs and their formats,
// which can't be had here: it keeps one small fixed table of them instead.
using System;
using System.Globalization;
using System.IO;

namespace ExportComputerWMVAddonLib
{
    /// <summary>
    /// The settings engine of the add-on; its files sit in one folder
    /// under the user's local application data
    /// </summary>
    public class MVExportComputerWMVAddonClass : MVExportComputerWMVAddon
    {
        #region Fixed table
        /// <summary>
        /// Video compressor names. The chosen index points into this array, and the name at that
        /// index goes into the save settings.
        /// </summary>
        private static readonly string[] m_strVideoCompressors = { "Windows Media Video 9", "Windows Media Video 8" };

        // Frame sizes: width, height and video bit rate (bits per second)
        private static readonly uint[,] m_nVideoSizes43 = { { 480, 360, 1000000 }, { 640, 480, 1500000 }, { 720, 540, 2000000 } };
        /// <summary>
        /// Same layout as the 4:3 table, with each row holding width, height and bit rate. Both
        /// tables have three rows, so a size index valid under one aspect ratio stays in range
        /// under the other.
        /// </summary>
        private static readonly uint[,] m_nVideoSizes169 = { { 640, 360, 1300000 }, { 854, 480, 2000000 }, { 960, 540, 2600000 } };

        private static readonly float[] m_fFrameRates = { 15f, 25f, 29.97f, 30f };

        private static readonly string[] m_strAudioCompressors = { "Windows Media Audio 9.2", "Windows Media Audio 9 Voice" };

        // Formats of each audio compressor; each description starts with its bit rate in kbps
        private static readonly string[][] m_strAudioFormats =
        {
            new string[] { "48 kbps, 44 kHz, stereo CBR", "64 kbps, 44 kHz, stereo CBR", "128 kbps, 44 kHz, stereo CBR" },
            new string[] { "16 kbps, 16 kHz, mono CBR", "20 kbps, 22 kHz, mono CBR" }
        };
        /// <summary>
        /// Default format index for each audio compressor, in the order of m_strAudioCompressors:
        /// format 1 (64 kbps) for the first and format 0 (16 kbps) for the second.
        /// </summary>
        private static readonly uint[] m_nDefaultAudioFormats = { 1, 0 };

        /// <summary>
        /// Defaults: video compressor 0, size row 2 (720 x 540 in 4:3, 960 x 540 in 16:9), frame
        /// rate 2 (29.97) and audio compressor 0.
        /// </summary>
        private const uint m_nDefaultVideoCompressor = 0;
        private const uint m_nDefaultVideoSize = 2;
        private const uint m_nDefaultVideoFrameRate = 2;
        private const uint m_nDefaultAudioCompressor = 0;

        /// <summary>
        /// File names only; GetFilePath places each one in the engine's folder.
        /// </summary>
        private const string m_strAdvancedSettingFile = "AdvancedSettings.txt";
        private const string m_strSaveSettingsFile = "SaveSettings.txt";
        private const string m_strUsageLogFile = "UsageProfile.log";
        #endregion

        #region Private Members
        /// <summary>
        /// Starts at 3, which, like any value other than 1, selects the 4:3 sizes.
        /// </summary>
        private uint m_nAspectRatioType = 3;
        /// <summary>
        /// Indexes of the current choices into the fixed tables.
        /// </summary>
        private uint m_nVideoCompressor;
        private uint m_nVideoSize;
        private uint m_nVideoFrameRate;
        private uint m_nAudioCompressor;
        private uint m_nAudioFormat;
        /// <summary>
        /// The frame size and rate handed to the writer. SetSelectedVideoSize and
        /// SetSelectedVideoFrameRate copy them from the tables, and the width and height setters
        /// can override them afterwards.
        /// </summary>
        private uint m_nWidth;
        private uint m_nHeight;
        private float m_fFrameRate;
        /// <summary>
        /// Length in seconds, read only by the estimate. It stays 0 until set, which makes the
        /// estimate 0.
        /// </summary>
        private float m_fTotalDuration;
        #endregion

        public MVExportComputerWMVAddonClass()
        {
            // Defaults come first so the indexes are valid. The two setters then copy the default
            // size and rate into the format fields, which under the starting 4:3 type gives 720 x
            // 540 at 29.97.
            SetDefaultSelections();
            SetSelectedVideoSize(m_nVideoSize);
            SetSelectedVideoFrameRate(m_nVideoFrameRate);
        }

        #region Lists
        public void GetVideoCompressorCount(out uint nCount)
        {
            nCount = (uint)m_strVideoCompressors.Length;
        }

        public void GetVideoCompressorAt(uint nIndex, out string strName)
        {
            strName = m_strVideoCompressors[nIndex];
        }

        public void GetVideoSizeCount(out uint nCount)
        {
            // Rows of the table for the current aspect ratio, which is 3 for either table.
            nCount = (uint)GetVideoSizes().GetLength(0);
        }

        public void GetVideoSizeAt(uint nIndex, out string strSize)
        {
            uint[,] nSizes = GetVideoSizes();
            // For example, row 1 of the 16:9 table gives "854 x 480".
            strSize = nSizes[nIndex, 0] + " x " + nSizes[nIndex, 1];
        }

        public void GetVideoFrameRateCount(out uint nCount)
        {
            nCount = (uint)m_fFrameRates.Length;
        }

        public void GetVideoFrameRateAt(uint nIndex, out string strFrameRate)
        {
            // The invariant culture keeps the dot, so 29.97 lists as "29.97" in any locale.
            strFrameRate = m_fFrameRates[nIndex].ToString(CultureInfo.InvariantCulture);
        }

        public void GetAudioCompressorCount(out uint nCount)
        {
            nCount = (uint)m_strAudioCompressors.Length;
        }

        public void GetAudioCompressorAt(uint nIndex, out string strName)
        {
            strName = m_strAudioCompressors[nIndex];
        }

        /// <summary>
        /// The formats listed are those of the chosen audio compressor
        /// </summary>
        public void GetAudioFormatCount(out uint nCount)
        {
            // The count follows the current audio compressor: 3 formats for compressor 0 and 2 for
            // compressor 1. Set the compressor before reading this list.
            nCount = (uint)m_strAudioFormats[m_nAudioCompressor].Length;
        }

        public void GetAudioFormatAt(uint nIndex, out string strDesc)
        {
            strDesc = m_strAudioFormats[m_nAudioCompressor][nIndex];
        }
        #endregion

        #region Choices
        public void GetSelectedVideoCompressor(out uint nIndex)
        {
            nIndex = m_nVideoCompressor;
        }

        public void SetSelectedVideoCompressor(uint nIndex)
        {
            m_nVideoCompressor = nIndex;
        }

        public void GetSelectedVideoSize(out uint nIndex)
        {
            nIndex = m_nVideoSize;
        }

        /// <summary>
        /// Chooses a frame size of the current aspect ratio, and sets the width and height to it
        /// </summary>
        public void SetSelectedVideoSize(uint nIndex)
        {
            // The table depends on the aspect ratio, so set the aspect ratio before choosing a
            // size. Changing it afterwards does not update the width and height.
            uint[,] nSizes = GetVideoSizes();
            m_nVideoSize = nIndex;
            m_nWidth = nSizes[nIndex, 0];
            m_nHeight = nSizes[nIndex, 1];
        }

        public void GetSelectedVideoFrameRate(out uint nIndex)
        {
            nIndex = m_nVideoFrameRate;
        }

        public void SetSelectedVideoFrameRate(uint nIndex)
        {
            m_nVideoFrameRate = nIndex;
            m_fFrameRate = m_fFrameRates[nIndex];
        }

        public void GetSelectedAudioCompressor(out uint nIndex)
        {
            nIndex = m_nAudioCompressor;
        }

        /// <summary>
        /// Another audio compressor also chooses its default format;
        /// the same one again keeps the chosen format
        /// </summary>
        public void SetSelectedAudioCompressor(uint nIndex)
        {
            // Only a real change of compressor resets the format, since the old index may not
            // exist in the new list; format 2 has no counterpart among the second compressor's two
            // formats.
            if (nIndex != m_nAudioCompressor)
            {
                m_nAudioCompressor = nIndex;
                m_nAudioFormat = m_nDefaultAudioFormats[nIndex];
            }
        }

        public void GetSelectedAudioFormat(out uint nIndex)
        {
            nIndex = m_nAudioFormat;
        }

        public void SetSelectedAudioFormat(uint nIndex)
        {
            m_nAudioFormat = nIndex;
        }

        public void GetDefaultSelectedVideoCompressor(out uint nIndex)
        {
            nIndex = m_nDefaultVideoCompressor;
        }

        public void GetDefaultSelectedVideoSize(out uint nIndex)
        {
            nIndex = m_nDefaultVideoSize;
        }

        public void GetDefaultSelectedVideoFrameRate(out uint nIndex)
        {
            nIndex = m_nDefaultVideoFrameRate;
        }

        public void GetDefaultSelectedAudioCompressor(out uint nIndex)
        {
            nIndex = m_nDefaultAudioCompressor;
        }

        /// <summary>
        /// The default format of the chosen audio compressor
        /// </summary>
        public void GetDefaultSelectedAudioFormat(out uint nIndex)
        {
            // Follows the current compressor, so after switching to compressor 1 this returns 0.
            nIndex = m_nDefaultAudioFormats[m_nAudioCompressor];
        }
        #endregion

        #region Video and audio format
        public void GetVideoFormatWidth(out uint nWidth)
        {
            nWidth = m_nWidth;
        }

        public void SetVideoFormatWidth(uint nWidth)
        {
            m_nWidth = nWidth;
        }

        public void GetVideoFormatHeight(out uint nHeight)
        {
            nHeight = m_nHeight;
        }

        public void SetVideoFormatHeight(uint nHeight)
        {
            m_nHeight = nHeight;
        }

        public void GetVideoFormatFrameRate(out float fFrameRate)
        {
            fFrameRate = m_fFrameRate;
        }

        public void GetAudioFormatDescription(out string strDesc)
        {
            // Reads the current compressor's list at the chosen format. Compressor 0 with format 1
            // gives "64 kbps, 44 kHz, stereo CBR".
            GetAudioFormatAt(m_nAudioFormat, out strDesc);
        }
        #endregion

        #region Aspect ratio
        /// <summary>
        /// 1 is 16:9, 2 both 4:3 and 16:9, any other 4:3
        /// </summary>
        public void SetAspectRatioType(uint nType)
        {
            // Stores the type only. The width, height and size index already set stay as they are
            // until SetSelectedVideoSize runs again.
            m_nAspectRatioType = nType;
        }

        public void GetDefaultWidth43(out uint nWidth)
        {
            // Reads row m_nDefaultVideoSize of a fixed table, whatever the current aspect ratio:
            // 720 x 540 here, 960 x 540 for 16:9.
            nWidth = m_nVideoSizes43[m_nDefaultVideoSize, 0];
        }

        public void GetDefaultHeight43(out uint nHeight)
        {
            nHeight = m_nVideoSizes43[m_nDefaultVideoSize, 1];
        }

        public void GetDefaultWidth169(out uint nWidth)
        {
            nWidth = m_nVideoSizes169[m_nDefaultVideoSize, 0];
        }

        public void GetDefaultHeight169(out uint nHeight)
        {
            nHeight = m_nVideoSizes169[m_nDefaultVideoSize, 1];
        }
        #endregion

        #region Saved choices
        /// <summary>
        /// Reads the saved choices, the defaults where nothing was saved yet.
        /// The flag only says that the dialog came from the computer tab.
        /// </summary>
        public void LoadAdvancedSetting(bool bInComputerTab)
        {
            // Resetting first means a missing file or a missing key leaves that choice at its
            // default rather than at its earlier value.
            SetDefaultSelections();
            string strPath = GetFilePath(m_strAdvancedSettingFile);
            if (!File.Exists(strPath))
            {
                return;
            }
            foreach (string strLine in File.ReadAllLines(strPath))
            {
                // Each line is key=value. On a line without '=', IndexOf returns -1 and Substring
                // or uint.Parse then throws; a value that is not an unsigned integer also throws.
                int nPos = strLine.IndexOf('=');
                uint nValue = uint.Parse(strLine.Substring(nPos + 1));
                // Unknown keys are skipped. Indexes are stored as read, without updating width,
                // height and rate, which is why InitSaveSettings runs the two setters afterwards.
                switch (strLine.Substring(0, nPos))
                {
                    case "VideoCompressor": m_nVideoCompressor = nValue; break;
                    case "VideoSize": m_nVideoSize = nValue; break;
                    case "VideoFrameRate": m_nVideoFrameRate = nValue; break;
                    // Assigned directly rather than through SetSelectedAudioCompressor, so the
                    // saved format is not replaced by the compressor's default.
                    case "AudioCompressor": m_nAudioCompressor = nValue; break;
                    case "AudioFormat": m_nAudioFormat = nValue; break;
                }
            }
        }

        public void SaveAdvancedSetting(bool bInComputerTab)
        {
            // Overwrites the whole file with indexes, not names, using the keys
            // LoadAdvancedSetting reads back.
            File.WriteAllLines(GetFilePath(m_strAdvancedSettingFile), new string[]
            {
                "VideoCompressor=" + m_nVideoCompressor,
                "VideoSize=" + m_nVideoSize,
                "VideoFrameRate=" + m_nVideoFrameRate,
                "AudioCompressor=" + m_nAudioCompressor,
                "AudioFormat=" + m_nAudioFormat
            });
        }

        /// <summary>
        /// Reads the saved choices and sets the video format from them
        /// </summary>
        public void InitSaveSettings()
        {
            // Loading only sets indexes; the setters then copy size and rate from the tables. For
            // example, saved size 0 and rate 3 under 4:3 give 480 x 360 at 30.
            LoadAdvancedSetting(true);
            SetSelectedVideoSize(m_nVideoSize);
            SetSelectedVideoFrameRate(m_nVideoFrameRate);
        }
        #endregion

        #region Estimate, save and usage log
        public void SetTotalMovieDuration(float fDuration)
        {
            m_fTotalDuration = fDuration;
        }

        /// <summary>
        /// The estimated file size in bytes, from the duration and the chosen bit rates
        /// </summary>
        public void GetEstimateFileSize(out float fSize)
        {
            // Bits per second times seconds, divided by 8 for bytes: 2,000,000 + 64,000 bps over
            // 60 s gives 15,480,000. The multiplication by the float duration turns the uint sum
            // into a float.
            fSize = (GetVideoBitRate() + GetAudioBitRate()) * m_fTotalDuration / 8;
        }

        /// <summary>
        /// Writes what the host's writer needs to encode to the save settings file
        /// </summary>
        public void StoreSaveSettings(bool bOldApp)
        {
            string strPath;
            GetSaveSettingsFile(out strPath);
            // Overwrites the file on each call with the lines from GetSaveSettings.
            File.WriteAllLines(strPath, GetSaveSettings());
        }

        public void GetSaveSettingsFile(out string strPath)
        {
            strPath = GetFilePath(m_strSaveSettingsFile);
        }

        public void GetMovieExtension(out string strExtension)
        {
            strExtension = ".wmv";
        }

        /// <summary>
        /// Appends a line with the count, the path and the settings used to the usage log
        /// </summary>
        public void LogUsageProfile(uint nMovieCount, string strFilePath)
        {
            // Tab-separated fields: local time in the sortable "s" pattern, the count, the path,
            // and the settings joined with "; ".
            string strLine = DateTime.Now.ToString("s") + "\t" + nMovieCount + "\t" + strFilePath
                + "\t" + string.Join("; ", GetSaveSettings());
            // Appends, creating the file on first use, so each call adds exactly one line.
            File.AppendAllText(GetFilePath(m_strUsageLogFile), strLine + Environment.NewLine);
        }
        #endregion

        #region Private Methods
        private void SetDefaultSelections()
        {
            m_nVideoCompressor = m_nDefaultVideoCompressor;
            m_nVideoSize = m_nDefaultVideoSize;
            m_nVideoFrameRate = m_nDefaultVideoFrameRate;
            m_nAudioCompressor = m_nDefaultAudioCompressor;
            // The audio format takes the default compressor's own default, index 1.
            m_nAudioFormat = m_nDefaultAudioFormats[m_nDefaultAudioCompressor];
        }

        /// <summary>
        /// The frame sizes of the aspect ratio: 16:9 for type 1, else 4:3
        /// </summary>
        private uint[,] GetVideoSizes()
        {
            // Only type 1 picks 16:9; type 2, type 3 and every other value give 4:3.
            return (1 == m_nAspectRatioType) ? m_nVideoSizes169 : m_nVideoSizes43;
        }

        private uint GetVideoBitRate()
        {
            // Third column of the chosen row in the current table; row 2 of 4:3 gives 2,000,000.
            return GetVideoSizes()[m_nVideoSize, 2];
        }

        private uint GetAudioBitRate()
        {
            string strDesc;
            GetAudioFormatDescription(out strDesc);
            // The text before the first space is the kbps figure: "64 kbps, ..." gives 64, and
            // times 1000 that is 64,000 bits per second.
            return uint.Parse(strDesc.Substring(0, strDesc.IndexOf(' '))) * 1000;
        }

        private string[] GetSaveSettings()
        {
            string strAudioFormat;
            GetAudioFormatDescription(out strAudioFormat);
            // Names are looked up from the indexes, while width, height and rate come from the
            // fields, so values set through the width and height setters reach the writer. The
            // same lines go to both the save settings file and the usage log.
            return new string[]
            {
                "VideoCompressor=" + m_strVideoCompressors[m_nVideoCompressor],
                "Width=" + m_nWidth,
                "Height=" + m_nHeight,
                "FrameRate=" + m_fFrameRate.ToString(CultureInfo.InvariantCulture),
                "VideoBitRate=" + GetVideoBitRate(),
                "AudioCompressor=" + m_strAudioCompressors[m_nAudioCompressor],
                "AudioFormat=" + strAudioFormat,
                "AudioBitRate=" + GetAudioBitRate()
            };
        }

        /// <summary>
        /// The path of one of the engine's files, in its folder under the local application data
        /// </summary>
        private static string GetFilePath(string strFileName)
        {
            // Creating the folder on each call lets every read and write assume it exists;
            // CreateDirectory does nothing when the folder is already there.
            string strFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ExportComputerWMVAddon");
            Directory.CreateDirectory(strFolder);
            return Path.Combine(strFolder, strFileName);
        }
        #endregion
    }
}

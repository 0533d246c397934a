namespace ExportComputerWMVAddonLib
{
    /// <summary>
    /// The settings engine of the 'save movie to computer as WMV' add-on:
    /// the lists of compressors and formats, the chosen ones, their saved copy,
    /// the estimate, and the settings handed on to the host's writer.
    /// Indexes are into the lists as the engine gives them.
    /// </summary>
    public interface MVExportComputerWMVAddon
    {
        // Lists
        void GetVideoCompressorCount(out uint nCount);
        /// <summary>
        /// Each ...At method takes an index below the count from the matching ...Count method.
        /// </summary>
        void GetVideoCompressorAt(uint nIndex, out string strName);
        void GetVideoSizeCount(out uint nCount);
        void GetVideoSizeAt(uint nIndex, out string strSize);
        void GetVideoFrameRateCount(out uint nCount);
        void GetVideoFrameRateAt(uint nIndex, out string strFrameRate);
        void GetAudioCompressorCount(out uint nCount);
        void GetAudioCompressorAt(uint nIndex, out string strName);
        /// <summary>
        /// The audio format list belongs to the audio compressor chosen at the time of the call.
        /// </summary>
        void GetAudioFormatCount(out uint nCount);
        void GetAudioFormatAt(uint nIndex, out string strDesc);

        // Choices
        void GetSelectedVideoCompressor(out uint nIndex);
        /// <summary>
        /// Indexes are into the lists above. The video size index is into the list of the current
        /// aspect ratio.
        /// </summary>
        void SetSelectedVideoCompressor(uint nIndex);
        void GetSelectedVideoSize(out uint nIndex);
        void SetSelectedVideoSize(uint nIndex);
        void GetSelectedVideoFrameRate(out uint nIndex);
        void SetSelectedVideoFrameRate(uint nIndex);
        void GetSelectedAudioCompressor(out uint nIndex);
        void SetSelectedAudioCompressor(uint nIndex);
        void GetSelectedAudioFormat(out uint nIndex);
        void SetSelectedAudioFormat(uint nIndex);
        void GetDefaultSelectedVideoCompressor(out uint nIndex);
        void GetDefaultSelectedVideoSize(out uint nIndex);
        void GetDefaultSelectedVideoFrameRate(out uint nIndex);
        void GetDefaultSelectedAudioCompressor(out uint nIndex);
        void GetDefaultSelectedAudioFormat(out uint nIndex);

        // Video and audio format
        void GetVideoFormatWidth(out uint nWidth);
        void SetVideoFormatWidth(uint nWidth);
        void GetVideoFormatHeight(out uint nHeight);
        void SetVideoFormatHeight(uint nHeight);
        void GetVideoFormatFrameRate(out float fFrameRate);
        void GetAudioFormatDescription(out string strDesc);

        // Aspect ratio: 1 is 16:9, 2 both 4:3 and 16:9, any other 4:3
        void SetAspectRatioType(uint nType);
        void GetDefaultWidth43(out uint nWidth);
        void GetDefaultHeight43(out uint nHeight);
        void GetDefaultWidth169(out uint nWidth);
        void GetDefaultHeight169(out uint nHeight);

        // Saved choices
        void LoadAdvancedSetting(bool bInComputerTab);
        void SaveAdvancedSetting(bool bInComputerTab);
        void InitSaveSettings();

        // Estimate, save and usage log
        void SetTotalMovieDuration(float fDuration);
        /// <summary>
        /// The size is in bytes and uses the duration last given to SetTotalMovieDuration.
        /// </summary>
        void GetEstimateFileSize(out float fSize);
        /// <summary>
        /// Writes to the file that GetSaveSettingsFile names.
        /// </summary>
        void StoreSaveSettings(bool bOldApp);
        void GetSaveSettingsFile(out string strPath);
        void GetMovieExtension(out string strExtension);
        void LogUsageProfile(uint nMovieCount, string strFilePath);
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using Toolbox;
using ExportComputerWMVAddonLib;

namespace ExportComputerWMVAddonDll
{
    /// <summary>
    /// Interaction logic for AdvanceSettings.xaml
    /// </summary>
    public partial class AdvanceSettings : Dialog
    {
        //Indicates if any setting was changed in the dialog
        public bool blSettingChanged;

        //Indicates if the flow is from computer tab
        //to set the help information accordingly
         private bool _bInComputerTab = false;

        public AdvanceSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Accessor (get,set) for computer tab flag
        /// </summary>
        public bool BInComputerTab
        {
          get { return this._bInComputerTab; }
          set { this._bInComputerTab = value; }
        }

        /// <summary>
        /// Method invoked when the AdvanceSettings window is loaded
        /// Populates the dialog with audio and video compression format
        /// Loads the 'Advance Settings' settings acc. to whether flow
        /// is from computer tab
        /// </summary>
        private void wndAdvanceSettings_Loaded(object sender, RoutedEventArgs e)
        {
            //Opens and reads the required values from the saved 'Advance settings' file
            SaveEngine.m_ExportComputerWMVEngine.LoadAdvancedSetting(this._bInComputerTab);
            
            //Audio compressor
            uint uiAuCompressorCount;
            // Entries are added in engine order, so a combo index equals the engine index used by
            // the Get/SetSelected calls.
            SaveEngine.m_ExportComputerWMVEngine.GetAudioCompressorCount(out uiAuCompressorCount);
            for ( uint index = 0; index < uiAuCompressorCount; index ++ )
            {                
                string strAuCompressorName;
                SaveEngine.m_ExportComputerWMVEngine.GetAudioCompressorAt(index, out strAuCompressorName);
                comboBoxCompression.Items.Add(strAuCompressorName);
            }
            uint uiAudioCompressorIndex;
            SaveEngine.m_ExportComputerWMVEngine.GetSelectedAudioCompressor(out uiAudioCompressorIndex);
            comboBoxCompression.SelectedIndex = (int)uiAudioCompressorIndex;
            // Writes the shown index back so the engine's format list matches the compressor in
            // the combo before PopulateAudioFormat reads it. An empty selection (-1) would reach
            // the engine as 4294967295 after the uint cast.
            SaveEngine.m_ExportComputerWMVEngine.SetSelectedAudioCompressor((uint)comboBoxCompression.SelectedIndex);
            // Formats depend on the compressor, so they are filled only after it has been set.
            PopulateAudioFormat();            

            //Video Comporessor
            uint nVideoCompressorCount;
            SaveEngine.m_ExportComputerWMVEngine.GetVideoCompressorCount(out nVideoCompressorCount);            
            this.comboBoxVCompressor.Items.Clear();            
            for (uint index = 0; index < nVideoCompressorCount; index++ )
            {
                string strVideoCompressorName;
                SaveEngine.m_ExportComputerWMVEngine.GetVideoCompressorAt(index, out strVideoCompressorName);
                comboBoxVCompressor.Items.Add(strVideoCompressorName);
            }
            uint uiVideoCompressorIndex;
            SaveEngine.m_ExportComputerWMVEngine.GetSelectedVideoCompressor(out uiVideoCompressorIndex);
            // The engine's stored index is used as is; it has to lie within the list just filled.
            comboBoxVCompressor.SelectedIndex = (int)uiVideoCompressorIndex;

            //Video size
            uint uiVideoSizeCount;
            SaveEngine.m_ExportComputerWMVEngine.GetVideoSizeCount(out uiVideoSizeCount);
            comboBoxFrameSize.Items.Clear();
            for (uint index = 0; index < uiVideoSizeCount; index++)
            {
                string strVideoSize;
                SaveEngine.m_ExportComputerWMVEngine.GetVideoSizeAt(index, out strVideoSize);
                comboBoxFrameSize.Items.Add(strVideoSize);
            }
            uint uiVideoSizeIndex;
            SaveEngine.m_ExportComputerWMVEngine.GetSelectedVideoSize(out uiVideoSizeIndex);
            comboBoxFrameSize.SelectedIndex = (int)uiVideoSizeIndex;

            //Frame rate
            uint uiFrRateCount;
            SaveEngine.m_ExportComputerWMVEngine.GetVideoFrameRateCount(out uiFrRateCount);
            comboBoxFrameRate.Items.Clear();
            for (uint index = 0; index < uiFrRateCount; index ++)
            {
                string strFrRate;
                SaveEngine.m_ExportComputerWMVEngine.GetVideoFrameRateAt(index, out strFrRate);                
                comboBoxFrameRate.Items.Add(strFrRate);
            }
            uint uiFRIndex;
            SaveEngine.m_ExportComputerWMVEngine.GetSelectedVideoFrameRate(out uiFRIndex);
            comboBoxFrameRate.SelectedIndex = (int) uiFRIndex;
                        
        }

        /// <summary>
        /// Handler for selection of audio compressor from combobox
        /// If changed, then formats for the corresponding audio compressor
        /// should be changed as well
        /// </summary>
        private void comboBoxCompression_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The flag only ever goes from false to true. The owning control reads it after
            // ShowDialog returns to decide whether to refresh its labels.
            if (!this.blSettingChanged)
            {
                this.blSettingChanged = true;
            }
            // The engine gets the new compressor before the format list is rebuilt, so the rebuilt
            // list belongs to that compressor.
            SaveEngine.m_ExportComputerWMVEngine.SetSelectedAudioCompressor((uint)comboBoxCompression.SelectedIndex);
            PopulateAudioFormat();
        }

        /// <summary>
        /// Handler for selection of audio format from combobox
        /// </summary>
        private void comboBoxFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.blSettingChanged)
            {
                this.blSettingChanged = true;
            }
        }

        /// <summary>
        /// Handler for selection of video compressor from combobox
        /// </summary>
        private void comboBoxVCompressor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.blSettingChanged)
            {
                this.blSettingChanged = true;
            }
        }

        /// <summary>
        /// Handler for selection of frame size from combobox
        /// </summary>
        private void comboBoxFrameSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.blSettingChanged)
            {
                this.blSettingChanged = true;
            }
        }

        /// <summary>
        /// Handler for selection of frame rate from combobox
        /// </summary>
        private void comboBoxFrameRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.blSettingChanged)
            {
                this.blSettingChanged = true;
            }
        }

        /// <summary>
        /// Handler for 'Default' button
        /// Sets the default values in the comboboxes and the member variables
        /// corresponding to:
        /// Audio compression and format
        /// Video compressor
        /// Frame Size
        /// Frame Rate
        /// </summary>
        private void buttonDefault_Clicked(object sender, RoutedEventArgs e)
        {
            uint uiIndex;

            // Order matters here. The compressor default is applied first so that, when the index
            // changes, the selection handler rebuilds the format list for it. Only then is the
            // format default picked from that list.
            SaveEngine.m_ExportComputerWMVEngine.GetDefaultSelectedAudioCompressor(out uiIndex);
            // Skipped when the default is already selected. Setting the same index raises no
            // SelectionChanged, and the format list already matches.
            if(comboBoxCompression.SelectedIndex != (int)uiIndex)
            {
                SaveEngine.m_ExportComputerWMVEngine.SetSelectedAudioCompressor(uiIndex);
                comboBoxCompression.SelectedIndex = (int)uiIndex;
            }

            // Read after the compressor switch, so this index refers to the default compressor's
            // formats.
            SaveEngine.m_ExportComputerWMVEngine.GetDefaultSelectedAudioFormat(out uiIndex);
            comboBoxFormat.SelectedIndex = (int)uiIndex;

            SaveEngine.m_ExportComputerWMVEngine.GetDefaultSelectedVideoCompressor(out uiIndex);
            comboBoxVCompressor.SelectedIndex = (int)uiIndex;
            SaveEngine.m_ExportComputerWMVEngine.GetDefaultSelectedVideoSize(out uiIndex);
            comboBoxFrameSize.SelectedIndex = (int)uiIndex;
            SaveEngine.m_ExportComputerWMVEngine.GetDefaultSelectedVideoFrameRate(out uiIndex);
            comboBoxFrameRate.SelectedIndex = (int)uiIndex;
        }

        /// <summary>
        /// Copies every combo selection into the engine, then saves. Cancel never reaches this, so
        /// its choices are dropped by the Closed handler.
        /// </summary>
        private void buttonOK_Clicked(object sender, RoutedEventArgs e)
        {
            //storing the selections in the comboboxes
            //or the default values
            SaveEngine.m_ExportComputerWMVEngine.SetSelectedAudioCompressor((uint)comboBoxCompression.SelectedIndex);
            SaveEngine.m_ExportComputerWMVEngine.SetSelectedAudioFormat((uint)comboBoxFormat.SelectedIndex);
            SaveEngine.m_ExportComputerWMVEngine.SetSelectedVideoCompressor((uint)comboBoxVCompressor.SelectedIndex);
            SaveEngine.m_ExportComputerWMVEngine.SetSelectedVideoFrameRate((uint)comboBoxFrameRate.SelectedIndex);
            SaveEngine.m_ExportComputerWMVEngine.SetSelectedVideoSize((uint)comboBoxFrameSize.SelectedIndex);
            //Saving the settings done:
            //1: before dialog is closed
            //2: if OK button is pressed, and not for Cancel button            
            SaveEngine.m_ExportComputerWMVEngine.SaveAdvancedSetting(false);

            //Close the 'Advance Settings' dialog
            this.Close();
        }

        /// <summary>
        /// Runs after both OK and Cancel. After OK it reloads what SaveAdvancedSetting has just
        /// stored, so the engine keeps the saved choices.
        /// </summary>
        private void wndAdvanceSettings_Closed(object sender, EventArgs e)
        {
            //Puts back the saved settings in the shared engine, so that choices
            //made in the dialog and not stored with OK are dropped
            SaveEngine.m_ExportComputerWMVEngine.LoadAdvancedSetting(this._bInComputerTab);
        }

        /// <summary>
        /// Rebuilds the format combo for the engine's current compressor. Clearing first keeps
        /// entries of a previous compressor out of the list. The selection comes from the engine,
        /// not from the old combo index.
        /// </summary>
        private void PopulateAudioFormat()
        {
            comboBoxFormat.Items.Clear();
            uint uiAudioFormatCount;
            SaveEngine.m_ExportComputerWMVEngine.GetAudioFormatCount(out uiAudioFormatCount);
            for (uint index = 0; index < uiAudioFormatCount; index++)
            {
                string strFormatDesc;
                SaveEngine.m_ExportComputerWMVEngine.GetAudioFormatAt(index, out strFormatDesc);
                this.comboBoxFormat.Items.Add(strFormatDesc);
            }

            uint uiAudioFormatIndex;
            SaveEngine.m_ExportComputerWMVEngine.GetSelectedAudioFormat(out uiAudioFormatIndex);
            comboBoxFormat.SelectedIndex = (int)uiAudioFormatIndex;
        }
    }
}

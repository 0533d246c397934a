/*
 * Shows the current WMV export settings as short video and audio summaries, lets the user change
 * them through the AdvanceSettings dialog, and passes host calls (duration, aspect ratio, save
 * checks, extension, logging) to the shared engine in SaveEngine. The engine holds every
 * selection. This control and the dialog both read and write that engine, so labels are rebuilt
 * from it after the dialog closes. InitSettings loads the saved settings and builds the first
 * labels. A duration set through SetTotalTalmedorDuration reaches the engine only when
 * GetEstimateTalmedorSize runs.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Toolbox;
using ExportComputerWMVAddonLib;

namespace ExportComputerWMVAddonDll
{
    /// <summary>
    /// Interaction logic for ComputerWMVAddon.xaml
    /// </summary>
    public partial class ComputerWMVAddon : AddonUserControl 
    {
        public void IsComputerAddon()
        {
        }
 
        /// <summary>
        /// Constructor for the <code>ComputerWMVAddon</code> class  
        /// Initializes the content form the Xaml file which has the same name
        /// </summary>
       public ComputerWMVAddon()
        {
            // The balloon tooltip is hidden by default
            InitializeComponent();
            this.TxtBlkTip.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Called when the 'Change' link is clicked
        /// Pops up the 'AdvanceSettings' dialog for modifying the compression format.
        /// also sets the video and audio format descriptions with the modified format
        /// </summary>
        private void hyplnkChangeSettings_Click(object sender, RoutedEventArgs e)
        {
            // A dialog kept from an earlier click is closed and replaced, so each click gets a
            // fresh instance whose Loaded handler reads the saved settings again.
            if (wndAdvSettings != null)
            {
                wndAdvSettings.Close();
            }
            wndAdvSettings = new AdvanceSettings();
            // Set before showing, because the dialog passes this flag to LoadAdvancedSetting both
            // when it loads and when it closes.
            wndAdvSettings.BInComputerTab = this._bInComputerTab;
            wndAdvSettings.ShowInTaskbar = false;
            // The owner is found in two steps: first the enclosing UserControl, then the Dialog
            // above it, so the modal window is centred on the host dialog.
            UserControl ucParentDlgWnd = VisualTreeWalker.FindVisualParent<UserControl>(this);
            Dialog dlgParentDlgWnd = VisualTreeWalker.FindVisualParent<Dialog>(ucParentDlgWnd);
            wndAdvSettings.Owner = dlgParentDlgWnd;
            wndAdvSettings.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            wndAdvSettings.ShowInTaskbar = false;
            // ShowDialog blocks until the window closes. By then its Closed handler has reloaded
            // the saved settings into the engine, so the reads below see what OK stored, or the
            // earlier saved values if the change was cancelled.
            wndAdvSettings.ShowDialog();

            // If there is change in existing saved settings, update the changes to the display
            if (wndAdvSettings.blSettingChanged)
            {
                // With two decimal digits and the "f" format, a rate of 29.97 prints as "29.97"
                // and 30 prints as "30.00".
                _numFInfoStrValFormat.NumberDecimalDigits = 2;
                string strVideotext = Properties.Resources.ExportComputerWMVAddonDllVideoText;
                uint nWidth;
                SaveEngine.m_ExportComputerWMVEngine.GetVideoFormatWidth(out nWidth);
                uint nHeight;
                SaveEngine.m_ExportComputerWMVEngine.GetVideoFormatHeight(out nHeight);
                // For a width of 640 and a height of 480, this appends "640 x 480, ".
                strVideotext += nWidth.ToString() + " x " + nHeight.ToString() + ", ";
                float fFrameRate;
                SaveEngine.m_ExportComputerWMVEngine.GetVideoFormatFrameRate(out fFrameRate);
                strVideotext += fFrameRate.ToString("f", _numFInfoStrValFormat) + Properties.Resources.ExportComputerWMVAddonDllfpsText;
                VideoSettingLabel.Text = strVideotext;

                DisplayTip();

                string strAudioTxt = Properties.Resources.ExportComputerWMVAddonDllAudioText;
                uint nIndex;
                string bstrDesc;
                // The description is looked up by the selected index. Only the exact lowercase
                // word "stereo" is replaced with the localized text.
                SaveEngine.m_ExportComputerWMVEngine.GetSelectedAudioFormat(out nIndex);
                SaveEngine.m_ExportComputerWMVEngine.GetAudioFormatAt(nIndex, out bstrDesc);
                bstrDesc = bstrDesc.Replace("stereo", Properties.Resources.ExportComputerWMVAddonDllStereoText);
                strAudioTxt += bstrDesc;
                LabelAudio.Text = strAudioTxt;

                // Listeners are notified only when the dialog reported a changed selection.
                OnSettingsUpdated(new EventArgs());
            }
        }

        public void SetInComputerTab(bool bInComputerTab)
        {
            // Copied into each new AdvanceSettings dialog when the Change link is clicked.
            _bInComputerTab = bInComputerTab;
        }
        public void SetOldApp(bool bOldApp)
        {
            // Passed to StoreSaveSettings in CheckBeforeStartSave.
            _bOldApp = bOldApp;
        }
        public void SetTotalTalmedorDuration(float fDur)
        {
            // Only stored here; the engine receives it in GetEstimateTalmedorSize.
            m_fTotalMovieDuration = fDur;
        }
        public void SetTalmedorAspectInfo(int nARInfo)
        {
            // The engine and the tip visibility are updated on every call, but the size and label
            // are rebuilt only when the value differs from the previous one. The field starts at
            // 3, so a first call with 1 or 2 counts as a change.
            int nPreARInfo = m_nAspectRatio;
            m_nAspectRatio = nARInfo;
            SaveEngine.m_ExportComputerWMVEngine.SetAspectRatioType((uint)m_nAspectRatio);
            DisplayTip();

            if (nARInfo != nPreARInfo)
            {
                _numFInfoStrValFormat.NumberDecimalDigits = 2;
                uint nVideoWidth, nVideoHeight;

                // 16:9
                if (1 == nARInfo)
                {
                    // Only value 1 takes the 16:9 defaults; every other value, including 2, takes
                    // the 4:3 defaults for the engine size.
                    SaveEngine.m_ExportComputerWMVEngine.GetDefaultWidth169(out nVideoWidth);
                    SaveEngine.m_ExportComputerWMVEngine.GetDefaultHeight169(out nVideoHeight);
                }
                else
                {
                    SaveEngine.m_ExportComputerWMVEngine.GetDefaultWidth43(out nVideoWidth);
                    SaveEngine.m_ExportComputerWMVEngine.GetDefaultHeight43(out nVideoHeight);
                }

                SaveEngine.m_ExportComputerWMVEngine.SetVideoFormatWidth(nVideoWidth);
                SaveEngine.m_ExportComputerWMVEngine.SetVideoFormatHeight(nVideoHeight);

                //To get Width x Height
                string strVideotext = Properties.Resources.ExportComputerWMVAddonDllVideoText;
                strVideotext += nVideoWidth.ToString() + " x " + nVideoHeight.ToString();
                uint nVideoWidth169, nVideoHeight169;
                // both 4:3 and 16:9
                if (2 == nARInfo)
                {
                    // For value 2 the label lists both sizes, as "W x H(4:3), W2 x H2(16:9), ".
                    // For other values it reads "W x H, ".
                    strVideotext += "(4:3), ";
                    SaveEngine.m_ExportComputerWMVEngine.GetDefaultWidth169(out nVideoWidth169);
                    SaveEngine.m_ExportComputerWMVEngine.GetDefaultHeight169(out nVideoHeight169);
                    strVideotext += (nVideoWidth169.ToString() + " x " + nVideoHeight169.ToString() + "(16:9)");
                }
                strVideotext += ", ";
                
                //frame rate
                float fFrameRate;
                // The frame rate is read unchanged; a change of aspect ratio does not touch it.
                SaveEngine.m_ExportComputerWMVEngine.GetVideoFormatFrameRate(out fFrameRate);
                strVideotext += fFrameRate.ToString("f", _numFInfoStrValFormat) + Properties.Resources.ExportComputerWMVAddonDllfpsText;
                VideoSettingLabel.Text = strVideotext;
            }
        }
        public float GetEstimateTalmedorSize()
        {
            float fSize = 0;
            // The duration is pushed first so the estimate uses the latest stored value, which is
            // 0 if SetTotalTalmedorDuration was never called.
            SaveEngine.m_ExportComputerWMVEngine.SetTotalMovieDuration(m_fTotalMovieDuration);
            SaveEngine.m_ExportComputerWMVEngine.GetEstimateFileSize(out fSize);
            return fSize;
        }

        public bool CheckBeforeStartSave()
        {
            // This method always returns true; writing the settings is its only effect.
            SaveEngine.m_ExportComputerWMVEngine.StoreSaveSettings(_bOldApp);           
            return true;
        }

        public void GetSaveSettingsFile(out string sPath)
        {
            SaveEngine.m_ExportComputerWMVEngine.GetSaveSettingsFile(out sPath);
        }

        public string GetSaveExtension()
        {
            string sRet = ".wmv";
            // Because the argument is out, the value the engine returns replaces the initial
            // ".wmv".
            SaveEngine.m_ExportComputerWMVEngine.GetMovieExtension(out sRet);
            return sRet;
        }

        public string GetWriterCLSID()
        {
            return "{56DC174B-9BFB-479A-A2DB-E56C04588D84}";
        }


        public void LogUsageProfile(uint nMovieCount, string bstFilePath)
        {
            SaveEngine.m_ExportComputerWMVEngine.LogUsageProfile(nMovieCount, bstFilePath);
        }

        public void SetResourcesCulture(System.Globalization.CultureInfo ci)
        {
            // Sets the culture for every later Properties.Resources lookup, so it must run before
            // InitSettings builds the labels if they are to be localized.
            Properties.Resources.Culture = ci;
        }          
        /// <summary>
        /// Method invoked when the control is loaded
        /// </summary>
        private void OnTabLoaded(object sender, RoutedEventArgs e)
        {
        }
        #region Private Anmd Protected Members
        /// <summary>
        /// the advance settings dialog - instantiation done in the click handler (event) of 'Change'
        /// </summary>
        private AdvanceSettings wndAdvSettings;

        private float m_fTotalMovieDuration;

        private bool _bInComputerTab = false;

        private bool _bOldApp = false;

        /// <summary>
        /// One shared formatter; each use sets two decimal digits just before formatting.
        /// </summary>
        private NumberFormatInfo _numFInfoStrValFormat = new NumberFormatInfo();
        /// <summary>
        /// The start value 3 matches neither 1 nor 2, so DisplayTip shows the label until an aspect
        /// ratio of 2 is set.
        /// </summary>
        private int m_nAspectRatio = 3;
        #endregion
        #region Addon interface Implementation

        public void InitSettings()
        {
            // Must run first so the reads below show the loaded settings. Unlike the dialog path,
            // the audio text comes from GetAudioFormatDescription rather than an index lookup.
            SaveEngine.m_ExportComputerWMVEngine.InitSaveSettings();
            _numFInfoStrValFormat.NumberDecimalDigits = 2;
            string strVideotext = Properties.Resources.ExportComputerWMVAddonDllVideoText;
            uint nWidth;
            SaveEngine.m_ExportComputerWMVEngine.GetVideoFormatWidth(out nWidth);
            uint nHeight;
            SaveEngine.m_ExportComputerWMVEngine.GetVideoFormatHeight(out nHeight);
            strVideotext += nWidth.ToString() + " x " + nHeight.ToString() + ", ";
            float fFrameRate;
            SaveEngine.m_ExportComputerWMVEngine.GetVideoFormatFrameRate(out fFrameRate);
            strVideotext += fFrameRate.ToString("f", _numFInfoStrValFormat) + Properties.Resources.ExportComputerWMVAddonDllfpsText;
            VideoSettingLabel.Text = strVideotext;
            
            DisplayTip();

            string strSoundtext = Properties.Resources.ExportComputerWMVAddonDllAudioText;
            string bstrDesc;
            SaveEngine.m_ExportComputerWMVEngine.GetAudioFormatDescription(out bstrDesc);
            bstrDesc = bstrDesc.Replace("stereo", Properties.Resources.ExportComputerWMVAddonDllStereoText);
            strSoundtext += bstrDesc;
            LabelAudio.Text = strSoundtext;
        }
        private void DisplayTip()
        {
            int nARInfo = this.m_nAspectRatio;
            // Value 2 hides the label. Hidden keeps its layout space, unlike the Collapsed state
            // used for the tip.
            if (2 == nARInfo)
            {
                LabelChangeSettings.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                LabelChangeSettings.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #endregion
    }
}

// The start: a short host program doing the video editor's part, which can't be had.
// It shows the add-on's tab in a Toolbox.Dialog, makes the host's calls, and when
// the dialog closes, prepares the save and prints what the host's writer would get.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Toolbox;
using ExportComputerWMVAddonDll;

namespace ExportComputerWMVHost
{
    public static class Program
    {
        /// <summary>
        /// Arguments: the movie's duration in seconds, its aspect-ratio code
        /// (1 = 16:9, 2 = both 4:3 and 16:9, else 4:3) and the movie's output path
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Invariant culture, so a duration such as 90.5 parses the same whatever the machine's
            // culture is.
            float fDuration = float.Parse(args[0], CultureInfo.InvariantCulture);
            int nAspectRatio = int.Parse(args[1]);
            string strMoviePath = args[2];

            // the add-on looks up its parent UserControl, then that one's Dialog
            ComputerWMVAddon uiAddon = new ComputerWMVAddon();
            Dialog dlgHost = new Dialog();
            dlgHost.Content = new UserControl { Content = uiAddon };
            dlgHost.SizeToContent = SizeToContent.WidthAndHeight;

            uiAddon.SetInComputerTab(true);
            uiAddon.SetOldApp(false);
            uiAddon.SetTotalTalmedorDuration(fDuration);
            uiAddon.SetTalmedorAspectInfo(nAspectRatio);
            uiAddon.InitSettings();

            EventHandler showEstimate = delegate
            {
                dlgHost.Title = "Estimated size: " + uiAddon.GetEstimateTalmedorSize().ToString("N0") + " bytes";
            };
            // Called once by hand so the title shows an estimate before the first settings change
            // raises the event.
            showEstimate(uiAddon, EventArgs.Empty);
            uiAddon.SettingsUpdated += showEstimate;
            dlgHost.ShowDialog();

            // These run only after ShowDialog returns, that is, once the dialog is closed.
            uiAddon.CheckBeforeStartSave();
            string strSettingsPath;
            uiAddon.GetSaveSettingsFile(out strSettingsPath);
            Console.WriteLine("Settings file: " + strSettingsPath);
            Console.WriteLine("Extension: " + uiAddon.GetSaveExtension());
            Console.WriteLine("Writer: " + uiAddon.GetWriterCLSID());
            // One movie is saved here, so the count logged is 1.
            uiAddon.LogUsageProfile(1, strMoviePath);
        }
    }
}

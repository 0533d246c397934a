/*
 * Checks the add-on's resource strings in two ways. The first test checks that each property read
 * by the two XAML views and their code returns non-empty text. The second checks that setting the
 * resource class's Culture to French still yields the English wording. That test restores Culture
 * afterwards because the property is static and would otherwise carry into later tests.
 */
using System.Globalization;
using ExportComputerWMVAddonDll.Properties;
using Xunit;

namespace ExportComputerWMVAddonDll.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void EachStringTheAddonReadsResolves()
        {
            // Each property looks its name up through the resource manager at the current Culture.
            // A name missing from the resources comes back null, which the check below catches.
            string[] strTexts =
            {
                // advancesettings.xaml
                Resources.ExportComputerWMVAddonDllAdvWndTitle,
                Resources.ExportComputerWMVAddonDllVideoSettingLabel,
                Resources.ExportComputerWMVAddonDllCompressorText,
                Resources.ExportComputerWMVAddonDllFrameSizeText,
                Resources.ExportComputerWMVAddonDllFrameRateText,
                Resources.ExportComputerWMVAddonDllAudioSettingLabel,
                Resources.ExportComputerWMVAddonDllFormatText,
                Resources.ExportComputerWMVAddonDllDefaultBtnText,
                Resources.ExportComputerWMVAddonDllOKBtnText,
                // computerwmvaddon.xaml and its code
                Resources.ExportComputerWMVAddonDllFormatWMVText,
                Resources.ExportComputerWMVAddonDllVideoSettingText,
                Resources.ExportComputerWMVAddonDllAudioSettingText,
                Resources.ExportComputerWMVAddonDllChangeSettingText,
                Resources.ExportComputerWMVAddonDllVideoText,
                Resources.ExportComputerWMVAddonDllfpsText,
                Resources.ExportComputerWMVAddonDllAudioText,
                Resources.ExportComputerWMVAddonDllStereoText
            };
            // Assert.All reports every failing entry, not just the first one.
            Assert.All(strTexts, strText => Assert.False(string.IsNullOrEmpty(strText)));
        }

        [Fact]
        public void AnotherCultureFallsBackToTheEnglishStrings()
        {
            // as SetResourcesCulture does
            Resources.Culture = new CultureInfo("fr-FR");
            try
            {
                // These pass only while fr-FR resolves to the English values, for example by
                // falling back to the neutral resources.
                Assert.Equal("Video:", Resources.ExportComputerWMVAddonDllVideoText);
                Assert.Equal("Change settings", Resources.ExportComputerWMVAddonDllChangeSettingText);
            }
            finally
            {
                // Null sends lookups back to the thread's current UI culture for the tests that
                // follow.
                Resources.Culture = null;
            }
        }
    }
}

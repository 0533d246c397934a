/*
 * Keeps one static export engine, created before first use, for the add-on's dialogs and controls.
 */
using Toolbox;
using ExportComputerWMVAddonLib;

namespace ExportComputerWMVAddonDll
{
    class SaveEngine
    {
        public SaveEngine()
        {
        }

        public static MVExportComputerWMVAddon m_ExportComputerWMVEngine = new MVExportComputerWMVAddonClass();

    }
}

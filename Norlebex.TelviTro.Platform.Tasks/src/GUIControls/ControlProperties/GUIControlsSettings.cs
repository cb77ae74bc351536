using System;
using System.Collections.Specialized;

namespace Norlebex.TelviTro.Platform.Tasks.GUIControls.ControlProperties
{
    /// <summary>
    /// This class holds the values of last used settings.
    /// </summary>
    /// <remarks>
    /// Keeps and provides the last used DeviceType Index, Firmware filename and BT Firmware filename.
    /// </remarks>
    public class GUIControlsSettings
    {
        /// <summary>Holds the Default Firmware Filename</summary>
        private string ctrlFirmwareFileName;

        /// <summary>Holds the Firmware Filename history</summary>
        private StringCollection ctrlFirmwareFileNameHist;

        /// <summary>Holds the DeviceType combobox index</summary>
        private int ctrlDeviceTypeIndex;

        /// <summary>Holds the Default BT Firmware Filename</summary>
        private string ctrlBtFirmwareFileName;

        /// <summary>Holds the BT Firmware Filename history</summary>
        private StringCollection ctrlBtFirmwareFileNameHist;

        /// <summary>Holds the actual program state</summary>
        private bool ctrlIsFirstRun;

        /// <summary>
        /// The confirmed Firmware filename
        /// </summary>
        public string FirmwareFileName
        {
            get
            {
                // Null until assigned; nothing here supplies a default file name.
                return ctrlFirmwareFileName;
            }
            set
            {
                ctrlFirmwareFileName = value;      
            }
        }

        /// <summary>
        /// The Firmware filename history
        /// </summary>
        public StringCollection FirmwareFileNameHist
        {
            get
            {
                // Null until assigned; this class never creates the collection, so callers must
                // set one before adding entries.
                return ctrlFirmwareFileNameHist;
            }
            set
            {
                // Keeps the caller's reference, so later changes to that collection show up here
                // and the reverse.
                ctrlFirmwareFileNameHist = value;
            }
        }

        /// <summary>
        /// The last used device type
        /// </summary>
        public int DeviceTypeIndex
        {
            get 
            { 
                return ctrlDeviceTypeIndex;
            }
            set 
            { 
                // Any int is kept without a range check, so a stale or negative index must be
                // handled by whoever applies it to the combo box.
                ctrlDeviceTypeIndex = value;
            }
        }

        /// <summary>
        /// The confirmed BT Firmware filename
        /// </summary>
        public string BtFirmwareFileName
        {
            get
            {
                return ctrlBtFirmwareFileName;
            }
            set
            {
                ctrlBtFirmwareFileName = value;
            }
        }

        /// <summary>
        /// The BT Firmware filename history
        /// </summary>
        public StringCollection BtFirmwareFileNameHist
        {
            get
            {
                return ctrlBtFirmwareFileNameHist;
            }
            set
            {
                // Same shared-reference rule as the main firmware history.
                ctrlBtFirmwareFileNameHist = value;
            }
        }

        /// <summary>
        /// Indicates whether the Device DFU programming has been ran first time and autodetection is needed.
        /// </summary>
        public bool IsFirstRun
        {
            get
            {
                // False until set, so a fresh instance reports not-first-run.
                return ctrlIsFirstRun;
            }
            set
            {
                ctrlIsFirstRun = value;
            }
        }

    }
}

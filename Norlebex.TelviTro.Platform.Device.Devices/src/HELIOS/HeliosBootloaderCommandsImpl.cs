/*
 * Static helpers that drive the Helios bootloader. They send HID request reports for version,
 * checksum and reboot, read the confirmations, and hand firmware images to an IHeliosEngine for
 * inspection and upload. DownloadFirmware caches one engine per DLL generation and keeps the file,
 * progress delegate, running percentage and step count in static fields, because the
 * ProgressCallback it gives the engine has no reference to its caller. The callback turns
 * per-operation progress into an overall percentage and reports it through the stored delegate.
 * DownloadFirmware then copies the final values back into the caller's ref parameters, and every
 * caller of the class shares this state.
 */
using System;
using System.IO;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using System.Globalization;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    static class HeliosBootloaderCommandsImpl
    {
        #region class members

        /// <summary>
        /// File of the download in progress; ProgressCallback passes its name to the engine to get
        /// the text for each progress state.
        /// </summary>
        private static FileInfo lastUsedHeliosFileInfo;
        private static DownloadProgress m_DownloadProgressObj;
        /// <summary>
        /// Overall percentage and step count across all phases, seeded from the caller's values and
        /// advanced by ProgressCallback; m_currentProgressTotalOfSteps sets each phase's share of
        /// the 100 percent.
        /// </summary>
        private static UInt32 m_currentPercentage;
        private static Int32 m_currentProgressStep;
        private static UInt32 m_currentProgressTotalOfSteps;
        /// <summary>
        /// Percentage within the current operation last seen by the callback; a value is reported
        /// only when it is higher than this one.
        /// </summary>
        private static UInt32 m_clbkLocal_LastProgressPercentageForCurrentPhase;
        #endregion

        #region public methods

        /// <summary>
        /// Shared default-constructed results returned on every failure path, so callers can't tell
        /// a failed write from an invalid reply.
        /// </summary>
        static HeliosFirmwareInfo invalidFirmwareInfo = new HeliosFirmwareInfo();
        static HeliosFirmwareChecksum invalidChecksumInfo = new HeliosFirmwareChecksum();

        public static HeliosFirmwareInfo GetVersion(BootloaderBaseDevice dev)
        {
            // write command
            if (!dev.HidDevice.Write(new GetVersionReq(dev.HidDevice).GetReportData()))
                return invalidFirmwareInfo;

            // get and extract response
            GetVersionCfm cfm = new GetVersionCfm(dev.HidDevice.Read());
            if (cfm.IsValid)
                return new
                HeliosFirmwareInfo(cfm.Version, cfm.Revision, cfm.MinorRevision, cfm.DeviceType, cfm.DeviceUID);
            else
                return invalidFirmwareInfo;
        }

        /// <summary>
        /// Returns true if the requested file is a valid firmware file and returns the number of steps during flash writing
        /// Returns false if the file isn't valid
        /// </summary>
        public static bool GetInfoAboutHeliosFile(FileInfo file, UInt32 targetedDllGeneration, ref String FWVersion, ref UInt32 nbOfSteps)
        {
            IHeliosEngine engine = new HeliosEngine((int)targetedDllGeneration);
            String versionString = "";
            // When the image info can't be read, the method returns false and leaves FWVersion and
            // nbOfSteps untouched.
            if (engine.getHeliosImageInfos(file.FullName, ref versionString) == HeliosEngineReturnCode.ENGINE_SUCCESS)
            {
                FWVersion = versionString;
                // The engine fills this array in place (it is passed by ref); the step count is
                // the number of entries before the first zero.
                uint[] progressCollection = new uint[20];
                if (engine.getAllProgressStates(file.FullName, ref progressCollection) == HeliosEngineReturnCode.ENGINE_SUCCESS)
                {
                    bool isEndOfCounter = false;
                    int i = 0;
                    for (i = 0; (i < progressCollection.Length && !isEndOfCounter); i++)
                    {
                        if (progressCollection[i] == 0)
                        {
                            isEndOfCounter = true;
                        }
                    }
                    // For entries {5, 3, 0, ...} the loop finds the zero at index 2 and exits with
                    // i = 3, so nbOfSteps is 2. If all 20 entries are non-zero, the file is
                    // rejected with 0 steps, though FWVersion has already been set.
                    if (isEndOfCounter)
                    {
                        nbOfSteps = (uint)(i - 1);
                        return true;
                    }
                    nbOfSteps = 0;
                    return false;

                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if the requested file is a valid firmware file and returns the details of the step during flash writing
        /// Returns false if the file isn't valid
        /// </summary>
        public static bool GetDetailsAboutCurrentStep(FileInfo file, int targetedDllGeneration, uint actualStep, ref String detailsOfStep)
        {
            IHeliosEngine engine = new HeliosEngine(targetedDllGeneration);
            if (engine.getActualStateDetails(file.FullName, ref detailsOfStep, actualStep) == HeliosEngineReturnCode.ENGINE_SUCCESS)
            {
                return true;
            }
            return false;
        }

        public static bool RebootInMode(BootloaderBaseDevice dev, byte mode)
        {
            // write command
            // no response here since the device is resetting
            if (!dev.HidDevice.Write(new RebootPrmReq(dev.HidDevice, mode).GetReportData()))
                return false;

            // clean up stuff
            dev.HidDevice.Close();

            // Success means only that the reboot request was written and the handle closed; the
            // restart itself is not confirmed.
            return true;
        }

        public static HeliosFirmwareChecksum ReadChecksum(BootloaderBaseDevice dev, UInt32 startAddress, UInt32 count)
        {
            // write command
            if (!dev.HidDevice.Write(new ReadChecksumReq(dev.HidDevice, startAddress, count).GetReportData()))
                return invalidChecksumInfo;

            // get and extract response
            ReadChecksumCfm cfm = new ReadChecksumCfm(dev.HidDevice.Read());
            if (cfm.IsValid)
                return new
                    HeliosFirmwareChecksum(cfm.Crc32, cfm.Adler32);
            else
                return invalidChecksumInfo;
        }


        #endregion

        #region private methods

        private static void ChainProgessDelegate(DownloadProgress pg)
        {
            m_DownloadProgressObj = pg;
        }

        /// <summary>
        /// Reused across downloads and rebuilt only when the DLL generation changes. Because the
        /// generation starts at 0, a first call with generation 0 leaves the engine null and
        /// DownloadFirmware returns false.
        /// </summary>
        private static IHeliosEngine lastHeliosEngineInstance = null;
        private static uint lastUsedDllGeneration = 0;

        private static void ProgressCallback(UInt32 progressState, UInt32 actualStepInOperation, UInt32 numOfStepsInOperation, IntPtr obj, IntPtr pInfo, uint infoSize)
        {
            UInt32 d;
            String s = null;
            if (lastHeliosEngineInstance != null)
            {
                if (lastHeliosEngineInstance.getActualStateDetails(lastUsedHeliosFileInfo.FullName, ref s, progressState) == HeliosEngineReturnCode.ENGINE_SUCCESS)
                {
                    if (numOfStepsInOperation > 0)
                    {
                        // d is the percentage of the current operation: step 3 of 4 gives 75, and
                        // 0 steps gives 0.
                        d = (100 * actualStepInOperation) / numOfStepsInOperation;
                    }
                    else
                    {
                        d = 0;
                    }
                    // Each phase maps onto 100 / m_currentProgressTotalOfSteps percent of the
                    // whole, so with 5 total steps and d = 75 the reported value is
                    // m_currentPercentage + 15.
                    if (d > m_clbkLocal_LastProgressPercentageForCurrentPhase)
                    {
                        //Progress steps takes into account that the % is current progress percentage + limitation per step
                        m_DownloadProgressObj(string.Format(CultureInfo.InvariantCulture, s), (uint)(m_currentPercentage + d / m_currentProgressTotalOfSteps));
                    }
                    // On the operation's last step the phase is added to the base percentage (d =
                    // 100 with 5 total steps adds 20), and the step count advances so the next
                    // phase starts from there.
                    if (numOfStepsInOperation == actualStepInOperation)
                    {
                        m_currentProgressStep++;
                        //Update current percentage with the limitation for the steps
                        m_currentPercentage += (d / m_currentProgressTotalOfSteps);
                        m_DownloadProgressObj(string.Format(CultureInfo.InvariantCulture, s), (uint)m_currentPercentage);
                    }
                    m_clbkLocal_LastProgressPercentageForCurrentPhase = d;
                }
            }
        }

       
        public static bool DownloadFirmware(BootloaderBaseDevice dev, FileInfo file, UInt32 dllGeneration, string sHeliosSerial, DownloadProgress pg, ref uint currentPercentage, ref Int32 currentProgressStep, Int32 totalProgressSteps, UInt32 nMaxStepsDuringFWUpdate)
        {
            lastUsedHeliosFileInfo = file;
            if (dllGeneration != lastUsedDllGeneration)
            {
                lastHeliosEngineInstance = new HeliosEngine((int)dllGeneration);
                lastUsedDllGeneration = dllGeneration;
            }

            if (lastHeliosEngineInstance == null || file == null || pg == null || dev == null)
            {
                return false;
            }

            string sFile = file.ToString();
            

            if (pg != null)
            {
                pg(string.Format(CultureInfo.InvariantCulture, "Starting firmware update ..."), currentPercentage);
            }

            // The callback reads the delegate and counters only through these statics, so they are
            // set before upload starts.
            ChainProgessDelegate(pg);
            m_currentProgressTotalOfSteps = (uint) totalProgressSteps;
            m_currentPercentage = currentPercentage;
            m_currentProgressStep = currentProgressStep;

            if (lastHeliosEngineInstance.upload(sFile, false, sHeliosSerial, ProgressCallback, ref currentPercentage, ref currentProgressStep, totalProgressSteps)
                == HeliosEngineReturnCode.ENGINE_SUCCESS)
            {
                // Phases the callback did not complete, up to nMaxStepsDuringFWUpdate, are
                // credited at 100 / totalProgressSteps percent each. With nMax 4, 3 completed and
                // 10 total, 10 is added and the step count grows by 1.
                if( ((uint)m_currentProgressStep-currentProgressStep) <  nMaxStepsDuringFWUpdate)
                {
                    //Increment current percentage with remaining progress
                    m_currentPercentage += (uint)(((nMaxStepsDuringFWUpdate - (m_currentProgressStep - currentProgressStep)) * 100) / totalProgressSteps);
                    m_currentProgressStep += ((int) nMaxStepsDuringFWUpdate - (m_currentProgressStep - currentProgressStep));
                }
                // The caller's ref values are overwritten from the statics only on success.
                currentPercentage = m_currentPercentage;
                currentProgressStep = m_currentProgressStep;
                if (pg != null)
                {
                    pg(string.Format(CultureInfo.InvariantCulture, "Firmware update was successful"), currentPercentage);
                }

                return true;
            }
            else
            {
                lastHeliosEngineInstance.getLastAnswerString();
                
                if (pg != null)
                {
                    pg(string.Format(CultureInfo.InvariantCulture, "Failed to perform firmware update"), currentPercentage);
                }
                return false;
            }
        }

        #endregion

    }
}

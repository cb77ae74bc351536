/*
 * Declares an engine that uploads Helios images, reboots into the bootloader, firmware or
 * manufacturing mode, and queries image information. Each outcome is reported as a
 * HeliosEngineReturnCode. Several methods return strings and arrays through ref parameters, and
 * progress is reported through the callback signature declared at the end.
 */
using System;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public interface IHeliosEngine
    {
        HeliosEngineReturnCode getHeliosHelperVersion(ref String version, ref String subversion_revision, 
                                                      ref String build_year, ref String build_month, ref String build_day);
        HeliosEngineReturnCode upload(String pathToHeliosFile, bool stayInMnf);
        /// <summary>
        /// This overload takes the percentage and step counters by ref, so the caller sees their
        /// values after the call.
        /// </summary>
        HeliosEngineReturnCode upload(String pathToHeliosFile, bool stayInMnf, String sHeliosSerial, HeliosProgressCallback callback, 
                                      ref uint currentPercentage, ref int currentProgressStep, 
                                      int totalProgressSteps);
        StringBuilder getLastAnswerString();
        HeliosEngineReturnCode getHeliosImageInfos(String pathToHeliosFile, ref String imageInfos);
        HeliosEngineReturnCode getAllProgressStates(String pathToHeliosFile, ref uint[] returnedProgressStates);
        HeliosEngineReturnCode getActualStateDetails(String pathToHeliosFile, ref String stateDetails, 
                                                     uint actualProgressState);
        HeliosEngineReturnCode rebootInBootloader();
        HeliosEngineReturnCode rebootInFirmware();
        HeliosEngineReturnCode rebootInManufacturing();
        void SetCallback(HeliosProgressCallback callback);
    }

    public enum HeliosEngineReturnCode
    {
        success = 0,
        syntax_error = 1,
        no_command_given = 2,
        unknown_issue = 3,
        gen_error = 4,

        // The helper returns 0 on success
        HE_OK = success,
        /// <summary>
        /// These aliases share the value of success or gen_error, so comparisons work with any
        /// spelling. ToString on such a value may return any of the names that share it.
        /// </summary>
        ENGINE_SUCCESS = success,
        HERC_NO_ERROR = success,
        HE_ERROR = gen_error,
        // heliosHelperPCTool.dll could not be loaded
        HE_HELPER_MISSING = 5
    }

    public delegate void HeliosProgressCallback(uint progressState, uint actualStep, uint numSteps, IntPtr obj, IntPtr pInfo, uint infoSize);
}

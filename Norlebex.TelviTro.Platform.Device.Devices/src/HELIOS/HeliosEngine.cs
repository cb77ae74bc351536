/*
 * Drives a native firmware helper library through one of two wrapper classes, chosen by a
 * generation number. Each public operation first checks that a wrapper instance exists. It then
 * either builds a command-line string for the wrapper's static executeStr and casts the integer
 * result to HeliosEngineReturnCode, or calls a dedicated native query that fills a StringBuilder
 * or an array. executeStr does not return the text answer to a command; that is read afterwards
 * through getLastAnswerString, so a query must run its command first. The wrapper fields serve as
 * the loaded flag, and _currentGenerationInUse picks the upload template.
 */
using System;
using System.Text;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;



namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// The generation is fixed at construction. If construction fails, both wrappers are left null,
    /// so every later method returns HE_HELPER_MISSING instead of throwing.
    /// </summary>
    public class HeliosEngine : IHeliosEngine
    {
        /// <summary>
        /// Each wrapper instance is only ever tested against null, because all native calls go
        /// through static methods of its class. The constructor and SwitchToAnotherGenerationOffDLL
        /// set at most one of the two fields, so the paired if checks below run at most one native
        /// call.
        /// </summary>
        private HeliosEngineDllWrapper_gen1 wrapperObj_gen1;
        private HeliosEngineDllWrapper_gen2 wrapperObj_gen2;
        // these are the multi-purpose helper commands send to the Helios Helper
        private const string cmd_getVersion_helper = "--cmd=version";
        /// <summary>
        /// Placeholders are filled with string.Replace, not string.Format. {0} is the image path,
        /// {1} the manufacturing flag ("true" or "false") and {2} an optional serial argument or
        /// nothing. The gen1 template differs from gen2 only by --no_pipelined_write.
        /// </summary>
        private const string cmd_upload_file_gen1 = "--cmd=upload --no_pipelined_write --input=\"{0}\" --in_manufacturing={1} {2}";
        private const string cmd_upload_file_gen2 = "--cmd=upload --input=\"{0}\" --in_manufacturing={1} {2}";
        private const string cmd_reboot_bootloader = "--cmd=reboot --in_bootloader=true";
        private const string cmd_reboot_firmware = "--cmd=reboot --in_bootloader=false";
        private const string cmd_reboot_manufacturing = "--cmd=reboot --in_bootloader=false --in_manufacturing=true";
        /// <summary>
        /// Appended to the end of the progress-reporting upload command, and only when the image
        /// path contains one of the substrings listed in that method.
        /// </summary>
        private const string cmd_iono_parameter_set = "--apply_iono_parameter_set=none";
        // for progress feedback
        private uint _currentPercentage = 0;
        /// <summary>
        /// The progress-reporting upload copies the caller's percentage and step into these fields
        /// before the native call and writes them back to the caller's ref parameters after
        /// executeStr returns.
        /// </summary>
        private int _currentProgressStep = 0;
        // the registered progress delegate, kept alive while the native helper may call it
        private HeliosProgressCallback _progressCallback;
        /// <summary>
        /// Only 1 and 2 are valid. Both upload overloads return HE_HELPER_MISSING for any other
        /// value, including 0, which the unknown-generation branches set.
        /// </summary>
        private int _currentGenerationInUse = 0;


        /// <summary>
        /// Creates the wrapper for generation 1 or 2 and probes it with a version query. For
        /// example, if generationOfHelper is 2 and the native library cannot be found, the probe
        /// throws DllNotFoundException. The catch clears both wrappers, and the engine stays
        /// usable, but every call then reports HE_HELPER_MISSING.
        /// </summary>
        public HeliosEngine(int generationOfHelper)
        {
            _currentGenerationInUse = generationOfHelper;
            // get a current reference of the Helios Helper DLL
            try
            {
                // These locals exist only to satisfy the ref parameters of the probe call; their
                // values are discarded.
                string version = "";
                string subversion_revision = "";
                string build_year = "";
                string build_month = "";
                string build_day = "";

                switch (generationOfHelper)
                {
                    case 1:
                        wrapperObj_gen1 = new HeliosEngineDllWrapper_gen1();
                        if (wrapperObj_gen1 == null)
                        {
                            throw new HeliosEngineDllWrapperException("Cannot instantiate a new HeliosEngine object for gen1 !");
                        }
                        else
                        {   // let's check if the wrapper works
                            // The return code is ignored. The call matters because its executeStr
                            // is the first native call, so a missing library surfaces here as an
                            // exception that reaches the catch blocks below.
                            getHeliosHelperVersion(ref version, ref subversion_revision, ref build_year, ref build_month, ref build_day);
                        }
                        break;
                    case 2:
                        wrapperObj_gen2 = new HeliosEngineDllWrapper_gen2();
                        if (wrapperObj_gen2 == null)
                        {
                            throw new HeliosEngineDllWrapperException("Cannot instantiate a new HeliosEngine object for gen2 !");
                        }
                        else
                        {   // let's check if the wrapper works
                            // Same probe as for gen1. Only an exception clears the wrapper; a
                            // helper answer of HE_ERROR still leaves the engine marked as loaded.
                            getHeliosHelperVersion(ref version, ref subversion_revision, ref build_year, ref build_month, ref build_day);
                        }
                        break;
                    default:
                        // Resetting to 0 before throwing makes the upload switch hit its
                        // HE_HELPER_MISSING default if the object is used anyway.
                        _currentGenerationInUse = 0;
                        throw new HeliosEngineDllWrapperException("Unknown DLL wrapper generation. Cannot instantiate a new HeliosEngine object !");


                }

            }
            catch (DllNotFoundException)
            {
                // Nulling both wrappers is how the engine records that no helper is available; the
                // exception is swallowed so that construction completes.
                wrapperObj_gen1 = null;
                wrapperObj_gen2 = null;
            }
            catch (Exception)
            {
                wrapperObj_gen1 = null;
                wrapperObj_gen2 = null;
            }

        }


        //clean the instance
        ~HeliosEngine()
        {
            // Drops the wrapper reference and also clears the wrapper class's static
            // currentInstance. The wrapper's own finalizer parks the object there on its first run
            // and re-registers it, so clearing the static removes the last reference that kept it
            // reachable.
            if (wrapperObj_gen1 != null)
            {
                wrapperObj_gen1 = null;
                System.GC.Collect();
                HeliosEngineDllWrapper_gen1.currentInstance = null;
                System.GC.Collect();
            }
            if (wrapperObj_gen2 != null)
            {
                wrapperObj_gen2 = null;
                System.GC.Collect();
                HeliosEngineDllWrapper_gen2.currentInstance = null;
                System.GC.Collect();
            }
        }


        /// <summary>
        /// Sets the generation, drops any existing wrapper the same way the finalizer does, then
        /// creates the wrapper for the requested generation. Unlike the constructor it runs no
        /// version probe, so no native call happens here; exceptions are swallowed.
        /// </summary>
        private void SwitchToAnotherGenerationOffDLL(int swithToGeneration)
        {
            _currentGenerationInUse = swithToGeneration;

            if (wrapperObj_gen1 != null)
            {
                wrapperObj_gen1 = null;
                System.GC.Collect();
                HeliosEngineDllWrapper_gen1.currentInstance = null;
                System.GC.Collect();
            }
            if (wrapperObj_gen2 != null)
            {
                wrapperObj_gen2 = null;
                System.GC.Collect();
                HeliosEngineDllWrapper_gen2.currentInstance = null;
                System.GC.Collect();
            }

            try
            {
                switch (swithToGeneration)
                {
                    case 1:
                        wrapperObj_gen1 = new HeliosEngineDllWrapper_gen1();
                        if (wrapperObj_gen1 == null)
                        {
                            throw new HeliosEngineDllWrapperException("Cannot instantiate a new HeliosEngine object for gen1 !");
                        }
                        break;
                    case 2:
                        wrapperObj_gen2 = new HeliosEngineDllWrapper_gen2();
                        if (wrapperObj_gen2 == null)
                        {
                            throw new HeliosEngineDllWrapperException("Cannot instantiate a new HeliosEngine object for gen2 !");
                        }
                        break;
                    default:
                        // Both wrappers were nulled above, so after an unknown generation every
                        // public method reports HE_HELPER_MISSING.
                        _currentGenerationInUse = 0;
                        throw new HeliosEngineDllWrapperException("Unknown DLL wrapper generation. Cannot instantiate a new HeliosEngine object !");
                }

            }
            catch (DllNotFoundException)
            {
            }
            catch (Exception)
            {
            }

        }

        #region IHeliosEngine Members

        /// <summary>
        /// Sends the version command and then reads the helper's last answer, which must look like
        /// "OK;a;b;c;d;e". That example yields version "a", subversion_revision "b", build_year
        /// "c", build_month "d" and build_day "e". The ref outputs are written only on HE_OK.
        /// </summary>
        public HeliosEngineReturnCode getHeliosHelperVersion(ref string version, ref string subversion_revision, ref string build_year, ref string build_month, ref string build_day)
        {
            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                Int32 ret = -1;

                // call the helper
                if (wrapperObj_gen1 != null)
                {
                    ret = HeliosEngineDllWrapper_gen1.executeStr(new StringBuilder(cmd_getVersion_helper));
                }
                if (wrapperObj_gen2 != null)
                {
                    ret = HeliosEngineDllWrapper_gen2.executeStr(new StringBuilder(cmd_getVersion_helper));
                }

                // executeStr returns 0 on success. Only then is the answer buffer read, because it
                // holds the output of the command just executed.
                if (ret == 0)
                {
                    // extract the relevant informations
                    StringBuilder SB_QueryHelperAnswer = getLastAnswerString();

                    if (SB_QueryHelperAnswer.Length > 0)
                    {
                        string str_QueryHelperAnswer = SB_QueryHelperAnswer.ToString();
                        char[] charSeparators = new char[] { ';' };
                        // The count of 6 stops splitting after the fifth separator. So
                        // "OK;a;b;c;d;e;f" gives build_day "e;f" instead of dropping "f".
                        string[] st_strings_answer = str_QueryHelperAnswer.Split(charSeparators, 6);

                        // The first field must be exactly "OK" (ordinal, case-sensitive) and the
                        // other five must be non-empty. For example, "OK;a;;c;d;e" returns
                        // HE_ERROR and leaves the ref strings unchanged.
                        if ((st_strings_answer[0] == "OK") && (st_strings_answer[1].Length > 0) && (st_strings_answer[2].Length > 0) && (st_strings_answer[3].Length > 0) && (st_strings_answer[4].Length > 0) && (st_strings_answer[5].Length > 0))
                        {
                            version = st_strings_answer[1];
                            subversion_revision = st_strings_answer[2];
                            build_year = st_strings_answer[3];
                            build_month = st_strings_answer[4];
                            build_day = st_strings_answer[5];

                            return HeliosEngineReturnCode.HE_OK;
                        }
                        else
                        {
                            return HeliosEngineReturnCode.HE_ERROR;
                        }
                    }
                    else
                    {
                        return HeliosEngineReturnCode.HE_ERROR;
                    }
                }
                else
                {
                    return HeliosEngineReturnCode.HE_ERROR;
                }
            }
            else
            {
                return HeliosEngineReturnCode.HE_HELPER_MISSING;
            }

        }

        /// <summary>
        /// Registers the callback, fills the generation's template, runs the upload synchronously
        /// through executeStr and returns the helper code cast to the enum. For example, with gen2,
        /// path x.bin, stayInMnf true and serial 42, the command is: --cmd=upload --input="x.bin"
        /// --in_manufacturing=true --serial="42".
        /// </summary>
        public HeliosEngineReturnCode upload(string pathToHeliosFile, bool stayInMnf, string sHeliosSerial, HeliosProgressCallback callback, ref uint currentPercentage, ref int currentProgressStep, int totalProgressSteps)
        {
            bool withIonoSet = false;
            _currentPercentage = currentPercentage;
            _currentProgressStep = currentProgressStep;

            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                //check if the infos are not null
                if (pathToHeliosFile.Length > 0)
                {
                    // Registration happens before executeStr, so progress reports the helper
                    // raises during the blocking upload reach this delegate. A null callback keeps
                    // whatever was registered earlier.
                    SetCallback(callback);

                    // call the helper
                    string command_list;

                    // The template follows _currentGenerationInUse, not which wrapper field is
                    // set.
                    switch (_currentGenerationInUse)
                    {
                        case 1: command_list = cmd_upload_file_gen1;
                            break;
                        case 2: command_list = cmd_upload_file_gen2;
                            break;
                        default: return HeliosEngineReturnCode.HE_HELPER_MISSING;
                    }                   
                    // String.Contains is an ordinal, case-sensitive match against the whole path,
                    // directories included. So a file named fw1058.bin does not match, while any
                    // path containing FW1058 in a folder name does.
                    if (pathToHeliosFile.Contains("FW1072") ||
                        pathToHeliosFile.Contains("FW1058") ||
                        pathToHeliosFile.Contains("FW1040") ||
                        pathToHeliosFile.Contains("FW1041") ||
                        pathToHeliosFile.Contains("FW1061") ||
                        pathToHeliosFile.Contains("FW1083"))
                    {
                        withIonoSet = true;
                    }
                    
                    
                    // The template already wraps {0} in double quotes. Removing quotes from the
                    // path keeps it a single quoted argument for the helper's parser.
                    command_list = command_list.Replace("{0}", pathToHeliosFile.Replace("\"", ""));
                    if (stayInMnf)
                        command_list = command_list.Replace("{1}", "true");
                    else
                        command_list = command_list.Replace("{1}", "false");

                    // With an empty serial, {2} becomes nothing, which leaves a trailing space
                    // after the manufacturing flag. The serial is stripped of quotes and re-quoted
                    // just like the path.
                    if (sHeliosSerial.Length > 0)
                        command_list = command_list.Replace("{2}", "--serial=\"" + sHeliosSerial.Replace("\"", "") + "\"");
                    else
                        command_list = command_list.Replace("{2}", "");

                    if (withIonoSet)
                    {
                        // string.Join with a single space separator places the option after
                        // everything else, including the serial.
                        command_list = string.Join(" ", command_list, cmd_iono_parameter_set);
                    }

                    // The helper's integer is cast straight to the enum, so a value that has no
                    // named member passes through unchanged instead of being mapped to HE_ERROR.
                    if (wrapperObj_gen1 != null)
                    {
                        Int32 helperReturnCode = HeliosEngineDllWrapper_gen1.executeStr(new StringBuilder(command_list));
                        currentPercentage = _currentPercentage;
                        currentProgressStep = _currentProgressStep;
                        return (HeliosEngineReturnCode)helperReturnCode;
                    }
                    if (wrapperObj_gen2 != null)
                    {
                        Int32 helperReturnCode = HeliosEngineDllWrapper_gen2.executeStr(new StringBuilder(command_list));
                        currentPercentage = _currentPercentage;
                        currentProgressStep = _currentProgressStep;
                        return (HeliosEngineReturnCode)helperReturnCode;
                    }
                    return HeliosEngineReturnCode.HE_HELPER_MISSING;
                }
                else
                {
                    return HeliosEngineReturnCode.HE_ERROR;
                }
            }
            else
            {
                if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
                    return HeliosEngineReturnCode.HE_ERROR;
                return HeliosEngineReturnCode.HE_HELPER_MISSING;
            }
        }

        /// <summary>
        /// A reduced upload: no callback registration, no serial ({2} is always emptied), no extra
        /// option and no progress bookkeeping. For example, gen1 with stayInMnf false gives:
        /// --cmd=upload --no_pipelined_write --input="p" --in_manufacturing=false, with a trailing
        /// space.
        /// </summary>
        public HeliosEngineReturnCode upload(string pathToHeliosFile, bool stayInMnf)
        {
            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                //check if the infos are not null
                if (pathToHeliosFile.Length > 0)
                {
                    string command_list;

                    switch (_currentGenerationInUse)
                    {
                        case 1: command_list = cmd_upload_file_gen1;
                            break;
                        case 2: command_list = cmd_upload_file_gen2;
                            break;
                        default: return HeliosEngineReturnCode.HE_HELPER_MISSING;
                    }
                                       
                    command_list = command_list.Replace("{0}", pathToHeliosFile.Replace("\"", ""));
                    if (stayInMnf)
                        command_list = command_list.Replace("{1}", "true");
                    else
                        command_list = command_list.Replace("{1}", "false");
                    command_list = command_list.Replace("{2}", "");


                    if (wrapperObj_gen1 != null)
                    {
                        Int32 helperReturnCode = HeliosEngineDllWrapper_gen1.executeStr(new StringBuilder(command_list));
                        return (HeliosEngineReturnCode)helperReturnCode;
                    }
                    if (wrapperObj_gen2 != null)
                    {
                        Int32 helperReturnCode = HeliosEngineDllWrapper_gen2.executeStr(new StringBuilder(command_list));
                        return (HeliosEngineReturnCode)helperReturnCode;
                    }
                    return HeliosEngineReturnCode.HE_HELPER_MISSING;
                }
                else
                {
                    return HeliosEngineReturnCode.HE_ERROR;
                }
            }
            else
            {
                if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
                    return HeliosEngineReturnCode.HE_ERROR;
                return HeliosEngineReturnCode.HE_HELPER_MISSING;
            }
        }



        /// <summary>
        /// Copies the text output of the most recent executeStr into a new builder. An empty
        /// builder means no wrapper, no answer or a non-positive length, so callers test Length
        /// before parsing.
        /// </summary>
        public StringBuilder getLastAnswerString()
        {
            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                // No initializer is needed, because C# treats a local as definitely assigned once
                // its address is taken; its value comes only from the native call.
                int stringLength;
                // 1024 chars ought to be enougth ( the standard buffer from the helper is 4kb but let's be save)
                StringBuilder QueryHelperAnswer = new StringBuilder(new string('\0', 1024));


                // Unsafe context is required for &stringLength. A local on the stack is already a
                // fixed variable, so no fixed statement is needed.
                unsafe
                {
                    if (wrapperObj_gen1 != null)
                    {
                        HeliosEngineDllWrapper_gen1.getLastAnswerWithExtPointers(QueryHelperAnswer, &stringLength);
                    }
                    else if (wrapperObj_gen2 != null)
                    {
                        HeliosEngineDllWrapper_gen2.getLastAnswerWithExtPointers(QueryHelperAnswer, &stringLength);
                    }
                    else
                    {
                        return new StringBuilder();
                    }
                }
                // The native length decides the result, not the builder's contents; a zero length
                // yields an empty builder even though the buffer still holds the padding
                // characters.
                if (stringLength > 0)
                {
                    return QueryHelperAnswer;
                }
                else
                {
                    return new StringBuilder();
                }

            }
            else
            {
                return new StringBuilder();
            }
        }


        // the Helios Helper DLL sets the pointer to the stringbuilder only to a limited number 
        // of symbols ( around 65535 symbols)
        public HeliosEngineReturnCode getHeliosImageInfos(string pathToHeliosFile, ref string imageInfos)
        {
            // The native getImageInfos returns nothing, so success cannot be detected. Any
            // non-empty path yields HE_OK, and imageInfos receives whatever the helper wrote,
            // possibly an empty string.
            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                if (pathToHeliosFile.Length > 0)
                {
                    // Only capacity is reserved here; the P/Invoke marshaler hands native code a
                    // buffer sized from this capacity and copies the text back after the call.
                    StringBuilder localInfos = new StringBuilder(65535);
                    StringBuilder localPath = new StringBuilder(pathToHeliosFile);
                    if (wrapperObj_gen1 != null)
                    {
                        HeliosEngineDllWrapper_gen1.getImageInfos(localPath, localInfos);
                    }
                    else if (wrapperObj_gen2 != null)
                    {
                        HeliosEngineDllWrapper_gen2.getImageInfos(localPath, localInfos);
                    }
                    else
                    {
                        return HeliosEngineReturnCode.HE_HELPER_MISSING;
                    }
                    imageInfos = localInfos.ToString();
                    return HeliosEngineReturnCode.HE_OK;
                }
                else
                {
                    return HeliosEngineReturnCode.HE_ERROR;
                }
            }
            else
            {
                return HeliosEngineReturnCode.HE_HELPER_MISSING;
            }
        }

        /// <summary>
        /// Sends the fixed reboot command with in_bootloader=true and returns the helper's code
        /// cast to the enum. Nothing from the answer buffer is read.
        /// </summary>
        public HeliosEngineReturnCode rebootInBootloader()
        {
            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                string command_list = cmd_reboot_bootloader;

                if (wrapperObj_gen1 != null)
                {
                    Int32 helperReturnCode = HeliosEngineDllWrapper_gen1.executeStr(new StringBuilder(command_list));
                    return (HeliosEngineReturnCode)helperReturnCode;
                }
                else if (wrapperObj_gen2 != null)
                {
                    Int32 helperReturnCode = HeliosEngineDllWrapper_gen2.executeStr(new StringBuilder(command_list));
                    return (HeliosEngineReturnCode)helperReturnCode;
                }
                else
                {
                    return HeliosEngineReturnCode.HE_HELPER_MISSING;
                }
            }
            else
            {
                return HeliosEngineReturnCode.HE_HELPER_MISSING;
            }
        }

        /// <summary>
        /// Same as the bootloader variant but with in_bootloader=false, which asks for a reboot
        /// into the normal firmware.
        /// </summary>
        public HeliosEngineReturnCode rebootInFirmware()
        {
            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                string command_list = cmd_reboot_firmware;

                if (wrapperObj_gen1 != null)
                {
                    Int32 helperReturnCode = HeliosEngineDllWrapper_gen1.executeStr(new StringBuilder(command_list));
                    return (HeliosEngineReturnCode)helperReturnCode;
                }
                else if (wrapperObj_gen2 != null)
                {
                    Int32 helperReturnCode = HeliosEngineDllWrapper_gen2.executeStr(new StringBuilder(command_list));
                    return (HeliosEngineReturnCode)helperReturnCode;
                }
                else
                {
                    return HeliosEngineReturnCode.HE_HELPER_MISSING;
                }
            }
            else
            {
                return HeliosEngineReturnCode.HE_HELPER_MISSING;
            }
        }

        /// <summary>
        /// Adds --in_manufacturing=true to the firmware reboot command; the rest matches the other
        /// reboot methods.
        /// </summary>
        public HeliosEngineReturnCode rebootInManufacturing()
        {
            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                string command_list = cmd_reboot_manufacturing;

                if (wrapperObj_gen1 != null)
                {
                    Int32 helperReturnCode = HeliosEngineDllWrapper_gen1.executeStr(new StringBuilder(command_list));
                    return (HeliosEngineReturnCode)helperReturnCode;
                }
                else if (wrapperObj_gen2 != null)
                {
                    Int32 helperReturnCode = HeliosEngineDllWrapper_gen2.executeStr(new StringBuilder(command_list));
                    return (HeliosEngineReturnCode)helperReturnCode;
                }
                else
                {
                    return HeliosEngineReturnCode.HE_HELPER_MISSING;
                }
            }
            else
            {
                return HeliosEngineReturnCode.HE_HELPER_MISSING;
            }
        }

        /// <summary>
        /// A null callback is ignored, which leaves any callback registered earlier in place. The
        /// engine keeps the registered delegate referenced, so the garbage collector cannot collect
        /// it while the native side may call it.
        /// </summary>
        public void SetCallback(HeliosProgressCallback callback)
        {
            if (callback != null)
            {
                _progressCallback = callback;
                // If no wrapper exists, the delegate is still stored in _progressCallback but not
                // registered with the native side. The native registration always passes a zero
                // context pointer.
                if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
                {
                    if (wrapperObj_gen1 != null)
                        HeliosEngineDllWrapper_gen1.setProgressCallback(callback, new UIntPtr(0));
                    else if (wrapperObj_gen2 != null)
                        HeliosEngineDllWrapper_gen2.setProgressCallback(callback, new UIntPtr(0));
                }
            }
        }
        
        /// <summary>
        /// Asks the helper for the progress step identifiers of an image. The array must hold at
        /// least 20 entries, otherwise HE_ERROR, so 19 fails and 20 proceeds. Native code writes
        /// into the caller's array in place up to its length, and entries past the helper's count
        /// keep their previous values.
        /// </summary>
        public HeliosEngineReturnCode getAllProgressStates(string pathToHeliosFile, ref UInt32[] returnedProgressStates)
        {
            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                if ((pathToHeliosFile.Length > 0) && (returnedProgressStates.Length >= 20))
                {
                    uint returnLength = 0;
                    if (wrapperObj_gen1 != null)
                    {
                        unsafe
                        {
                           HeliosEngineDllWrapper_gen1.getUpdateSteps(new StringBuilder(pathToHeliosFile), returnedProgressStates, (uint)returnedProgressStates.Length, &returnLength);
                        }
                        UInt32[] localArray = new UInt32[returnLength];
                        Array.Copy(returnedProgressStates, localArray, returnLength);
                        return HeliosEngineReturnCode.HE_OK;
                    }
                    else if (wrapperObj_gen2 != null)
                    {
                        unsafe
                        {
                           HeliosEngineDllWrapper_gen2.getUpdateSteps(new StringBuilder(pathToHeliosFile), returnedProgressStates, (uint)returnedProgressStates.Length, &returnLength);
                        }
                        UInt32[] localArray = new UInt32[returnLength];
                        Array.Copy(returnedProgressStates, localArray, returnLength);
                        return HeliosEngineReturnCode.HE_OK;
                    }
                    return HeliosEngineReturnCode.HE_HELPER_MISSING;
                }
                else
                {
                    return HeliosEngineReturnCode.HE_ERROR;
                }
            }
            else
            {
                return HeliosEngineReturnCode.HE_HELPER_MISSING;
            }
        }

        /// <summary>
        /// Fetches the description text for one progress step identifier into a buffer padded with
        /// 1024 nul characters and passes the builder's Capacity (at least 1024) as the size limit.
        /// Once a wrapper exists the result is always HE_OK, and the returned length is not
        /// consulted.
        /// </summary>
        public HeliosEngineReturnCode getActualStateDetails(string pathToHeliosFile, ref string stateDetails, uint actualProgressState)
        {
            if ((wrapperObj_gen1 != null) || (wrapperObj_gen2 != null))
            {
                StringBuilder answerString = new StringBuilder(new string('\0', 1024));

                uint returnedLength = 0;

                if (wrapperObj_gen1 != null)
                {
                    unsafe
                    {
                        HeliosEngineDllWrapper_gen1.getProgressStepDetails(actualProgressState, answerString, (uint)answerString.Capacity, &returnedLength);
                    }
                    stateDetails = answerString.ToString();
                    return HeliosEngineReturnCode.HE_OK;
                }
                else if (wrapperObj_gen2 != null)
                {
                    unsafe
                    {
                        HeliosEngineDllWrapper_gen2.getProgressStepDetails(actualProgressState, answerString, (uint)answerString.Capacity, &returnedLength);
                    }
                    stateDetails = answerString.ToString();
                    return HeliosEngineReturnCode.HE_OK;
                }
                else
                {
                    return HeliosEngineReturnCode.HE_HELPER_MISSING;
                }
            }
            else
            {
                return HeliosEngineReturnCode.HE_HELPER_MISSING;
            }
        }
        #endregion
    }
}

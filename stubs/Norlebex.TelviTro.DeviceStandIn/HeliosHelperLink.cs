// Stand-in for the device side of the maker's Helios helper: the helper library stand-in
// (HeliosHelper/heliosHelperPCTool.c) hands each command line to this class, which carries it out on
// the simulated Helios accessories (version, reboot in or out of the bootloader, upload of a .helios image).
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Norlebex.TelviTro.DeviceStandIn
{
    internal static class HeliosHelperLink
    {
        private const int Ok = 0;
        private const int Error = 1;

        private static readonly object sync = new object();
        private static CommandHandler handler;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int CommandHandler(string command, IntPtr answer, int answerSize);

        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void standin_setHandler(CommandHandler handler);

        [DllImport("heliosHelperPCTool.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void standin_progress(uint progressState, uint actualStep, uint numSteps);

        /// <summary>
        /// Gives the helper library its device side, once.
        /// </summary>
        public static void Register()
        {
            lock (sync)
            {
                if (handler == null)
                {
                    handler = Execute;
                    standin_setHandler(handler);
                }
            }
        }

        private static int Execute(string command, IntPtr answer, int answerSize)
        {
            string text = "OK";
            int result = Ok;
            switch (Regex.Match(command, @"--cmd=(\w+)").Groups[1].Value)
            {
                case "version":
                    text = "OK;2;0;2026;1;1";
                    break;
                case "reboot":
                    {
                        // the helper reboots the accessory it finds in the other mode
                        bool toBootloader = command.Contains("--in_bootloader=true");
                        HeliosAccessory accessory = HeliosAccessory.Find(!toBootloader);
                        if (accessory == null)
                        {
                            text = "ERROR;no device";
                            result = Error;
                            break;
                        }
                        accessory.Reboot(toBootloader);
                    }
                    break;
                case "upload":
                    {
                        HeliosAccessory accessory = HeliosAccessory.Find(true);
                        Match input = Regex.Match(command, "--input=\"([^\"]*)\"");
                        if (accessory == null || !input.Success || !accessory.Upload(input.Groups[1].Value, standin_progress))
                        {
                            text = "ERROR;upload failed";
                            result = Error;
                        }
                    }
                    break;
                default:
                    text = "ERROR;unknown command";
                    result = Error;
                    break;
            }
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            int count = Math.Min(bytes.Length, answerSize - 1);
            Marshal.Copy(bytes, 0, answer, count);
            Marshal.WriteByte(answer, count, 0);
            return result;
        }
    }
}

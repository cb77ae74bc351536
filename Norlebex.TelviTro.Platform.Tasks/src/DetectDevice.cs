/*
 * Waits for a connected device of one of the accepted types and stores it in the task environment.
 * OnStart subscribes to DevicesChanged and scans Env.Devices once. Each later change triggers
 * another scan until one succeeds; the handler then unsubscribes and the task completes. A
 * remembered device ID in Env.Id limits the match to that same device unless ignoreDeviceId is
 * set. A connected device with the right type but another ID puts the task in Warning.
 */
using System;
using System.Globalization;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;

namespace Norlebex.TelviTro.Platform.Tasks
{
    public class DetectDevice
        : Task
    {
        /// <summary>
        /// The shorter constructors wrap a single type in a one-element array and pass a null
        /// instruction, so they all end in the last constructor.
        /// </summary>
        public DetectDevice(ITaskEnvironment env, string deviceDescription, ElrotoDeviceType deviceType, bool ignoreDeviceId)
            : this(env, deviceDescription, new ElrotoDeviceType[] { deviceType }, ignoreDeviceId, null)
        {
        }

        public DetectDevice(ITaskEnvironment env, string deviceDescription, ElrotoDeviceType deviceType, bool ignoreDeviceId, string instruction)
            : this(env, deviceDescription, new ElrotoDeviceType[] { deviceType }, ignoreDeviceId, instruction)
        {
        }

        public DetectDevice(ITaskEnvironment env, string deviceDescription, ElrotoDeviceType[] deviceTypes, bool ignoreDeviceId)
            : this(env, deviceDescription, deviceTypes, ignoreDeviceId, null)
        {
        }

        public DetectDevice(ITaskEnvironment env, string deviceDescription, ElrotoDeviceType[] deviceTypes, bool ignoreDeviceId, string instruction)
            : base(string.Format(NameTemplate, deviceDescription), env, instruction)
        {
            this.deviceDescription = deviceDescription;
            this.deviceTypes = deviceTypes;
            this.ignoreDeviceId = ignoreDeviceId;
        }

        private const string NameTemplate = "Connect {0}";

        private string deviceDescription = "unknown";
        public override string StatusString
        {
            get
            {
                switch (Status)
                {
                    case TaskStatus.Completed:
                        // The completed text depends on the device interface. A WAPlink device
                        // shows its accessory version with the last part padded to three digits
                        // (1, 2, 7 gives v1.2.007). A bootloader shows its three version fields
                        // unpadded. Any other device shows Env.Id as eight hex digits (26 gives
                        // 0000001A).
                        AccessoryInfo ai;
                        IWAPlinkBaseClass accessoryClass = Env.Device as IWAPlinkBaseClass;
                        if (accessoryClass != null)
                        {
                            ai = ((IWAPlinkBaseClass)Env.Device).
                            AccessoryInfo;
                            return string.Format(CultureInfo.InvariantCulture, "Detected {0} v{1}.{2}.{3:D3}", deviceDescription, ai.VersionMajor, ai.VersionIntermediate, ai.VersionMinor);
                        }
                        else
                        {
                            IBootloaderBaseClass botClass; 
                            botClass = Env.Device as IBootloaderBaseClass;
                            if (botClass != null)
                            {
                                return string.Format(CultureInfo.InvariantCulture, "Detected {0} v{1}.{2}.{3}", deviceDescription, botClass.Version,botClass.Revision, botClass.MinorRevision);
                            }
                            else
                            {
                                return string.Format(CultureInfo.InvariantCulture, "Detected {0} with ID {1:X8}", deviceDescription, Env.Id);
                            }
                        }
                    case TaskStatus.Running:
                        return string.Format(CultureInfo.InvariantCulture, "Waiting for {0}...", deviceDescription);
                    case TaskStatus.Warning:
                        return string.Format(CultureInfo.InvariantCulture, "Please re-connect the same {0}...", deviceDescription);
                    default:
                        return base.StatusString;
                }
            }
        }

        protected override void OnStart()
        {
            // Subscribing before the first scan means a device that appears after the scan is
            // still seen. If the scan matches at once, CheckDevices removes the handler again.
            Env.DevicesChanged += DevicesChanged;
            CheckDevices();
        }

        protected override void OnReset()
        {
            // Setting Id to 0 drops the remembered device, so the next run accepts any device of
            // the right type.
            Env.Id = 0;
            Env.Device = null;
        }

        protected override bool OnAbort()
        {
            // Abort only detaches the handler. A device already stored in Env stays there.
            Env.DevicesChanged -= DevicesChanged;
            return true;
        }

        private ElrotoDeviceType[] deviceTypes;
        private bool ignoreDeviceId;

        private void DevicesChanged(object sender, EventArgs e)
        {
            CheckDevices();
        }

        private void CheckDevices()
        {
            bool warning = false;

            foreach (IElrotoDevice device in Env.Devices)
            {
                // Array.IndexOf returns -1 when the device's type is not among the accepted ones.
                if (Array.IndexOf(deviceTypes, device.Type) != -1)
                {
                    // Example: with Env.Id 0x1234 from an earlier run and a connected device of
                    // the right type with ID 0x5678, this test fails and only the warning flag is
                    // set, unless ignoreDeviceId is true. The first device in enumeration order
                    // that passes is the one chosen.
                    if (ignoreDeviceId || (Env.Id == 0) || (Env.Id == device.Id))
                    {
                        Env.Device = device;
                        Env.Id = device.Id;
                        // Unsubscribing stops later device changes from replacing the chosen
                        // device or the Completed status.
                        Env.DevicesChanged -= DevicesChanged;
                        Status = TaskStatus.Completed;
                        return;
                    }
                    else
                    {
                        warning = true;
                    }
                }
            }

            // Warning means a matching type with a different ID was seen. Running means no
            // suitable device has appeared yet, and the task keeps waiting for DevicesChanged.
            if (warning)
                Status = TaskStatus.Warning;
            else
                Status = TaskStatus.Running;
        }
    }
}

/*
 * Reads the device serial number from a string configuration item and decides whether it can be
 * used. OnStart runs Run on a worker thread. Run looks up the item by name, reads its value by
 * index and hands the result to VerifySerialNumber, which sets the task status. With a GUI
 * environment, an empty or default value leaves the task in Warning and enables a manual entry
 * control, whose AcceptSerialNumber event sends the typed value back through the same check.
 * Without a GUI, such a value is replaced by the configured parameter and the task completes.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Globals;
using Norlebex.TelviTro.Platform.Tasks.GUIControls;

namespace Norlebex.TelviTro.Platform.Tasks
{
    /// <summary>
    /// Holds the fallback serial number that the non-GUI path of VerifySerialNumber writes into the
    /// environment when the device value is empty or equals DefaultSerialNumber.
    /// </summary>
    public class CheckSerialNumber_params
    {
        public string _serialnum = "4711_0815";
    }
    public class CheckSerialNumber
        : Task, IDisposable
    {
        public CheckSerialNumber(ITaskEnvironment env)
            : base("Read serial number", env)
        {
        }

        /// <summary>
        /// Only this constructor creates the manual entry control. It starts disabled, and
        /// VerifySerialNumber enables it when the value read from the device is unusable.
        /// </summary>
        public CheckSerialNumber(ITaskEnvironmentWithGUI env)
            : base("Read serial number", env)
        {
            serialNumberCtrl = new SerialNumberControl();
            serialNumberCtrl.Enabled = false;
            serialNumberCtrl.AcceptSerialNumber += new EventHandler(ManualSerialNumberAccepted);
        }

        /// <summary>
        /// Name of the configuration item that holds the serial number. Run also rejects a read
        /// item whose name differs from this.
        /// </summary>
        public const string ItemName = "elrotoSerialNumber";
        /// <summary>
        /// A read value equal to this counts as no serial number, the same as null or an empty
        /// string.
        /// </summary>
        public const string DefaultSerialNumber = "4711_0815";

        public override string StatusString
        {
            get
            {
                switch (Status)
                {
                    // Reports the value stored in whichever environment the task was built with,
                    // so after a manual entry it shows the typed number.
                    case TaskStatus.Completed:
                        if (EnvWithGUI != null)
                            return string.Format(CultureInfo.InvariantCulture, "Using serial number: {0}", EnvWithGUI.SerialNumber);
                        return string.Format(CultureInfo.InvariantCulture, "Using serial number: {0}", Env.SerialNumber);
                    case TaskStatus.Running:
                        return "Reading serial number...";
                    case TaskStatus.Warning:
                        return "No valid serial number could be found, enter one manually...";
                    case TaskStatus.Error:
                        return "Error while reading serial number";
                    default:
                        return base.StatusString;
                }
            }
        }

        public override ControlInfo Control
        {
            get
            {
                // Without a GUI environment no control is offered, so an empty ControlInfo is
                // returned.
                if (EnvWithGUI != null)
                    return new ControlInfo(serialNumberCtrl);
                return new ControlInfo();
            }
        }

        public void Dispose()
        {
            // The control is set to null after disposal, so a second Dispose call does nothing.
            if (serialNumberCtrl != null)
            {
                serialNumberCtrl.Dispose();
                serialNumberCtrl = null;
            }
            GC.SuppressFinalize(this);
        }

        protected override void OnStart()
        {
            // Reading happens on a separate thread, and the field t lets OnAbort tell whether that
            // thread is still running.
            t = new Thread(ErrorOnException(Run));
            t.Start();
        }

        protected override void OnReset()
        {
            // Clearing the stored serial number makes a rerun start from an unread state instead
            // of showing the old value.
            if (EnvWithGUI != null)
                EnvWithGUI.SerialNumber = null;
            else
                Env.SerialNumber = null;
        }

        protected override bool OnAbort()
        {
            // Abort is refused while the reading thread is alive. Once it has finished, the manual
            // entry control is disabled before the abort is accepted.
            if ((t != null) && t.IsAlive)
                return false;

            if (serialNumberCtrl != null)
                serialNumberCtrl.Enabled = false;

            return true;
        }

        private SerialNumberControl serialNumberCtrl = null;
        private Thread t = null;
        private delegate void SetEnabledDelegate(bool value); // delegate used to synchronize enabling visibility of manual serial number control

        private void Run()
        {
            if (EnvWithGUI != null)
            {
                // The device must support IConfigurationClass, otherwise the task ends in Error.
                IConfigurationClass deviceIC = EnvWithGUI.Device as IConfigurationClass;
                if (deviceIC == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                // GetItem only supplies the item's index. The current value comes from the
                // ReadData call below.
                ConfigItem ci = ConfigItems.GetItem(deviceIC, ItemName);
                if (ci == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                ci = deviceIC.ReadData(ci.Index);
                // The read item must come back with the expected name and be of string type. A
                // mismatch is an Error, not a Warning.
                if ((ci == null) || (ci.Name != ItemName) || (ci.ItemType != ConfigItemType.String))
                {
                    Status = TaskStatus.Error;
                    return;
                }
                // If Value is not a string, the as cast yields null, which VerifySerialNumber
                // treats as missing and turns into Warning.
                EnvWithGUI.SerialNumber = ci.Value as string;
                VerifySerialNumber();

                // Clearing t marks the read as finished, so OnAbort can return true.
                t = null;
            }
            else
            {
                // Same read sequence as the GUI branch, but the value is stored in Env instead of
                // EnvWithGUI.
                IConfigurationClass deviceIC = Env.Device as IConfigurationClass;
                if (deviceIC == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                ConfigItem ci = ConfigItems.GetItem(deviceIC, ItemName);
                if (ci == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                ci = deviceIC.ReadData(ci.Index);
                if ((ci == null) || (ci.Name != ItemName) || (ci.ItemType != ConfigItemType.String))
                {
                    Status = TaskStatus.Error;
                    return;
                }
                Env.SerialNumber = ci.Value as string;
                VerifySerialNumber();

                t = null;
            }
        }

        /// <summary>
        /// Raised by the manual entry control. The typed number replaces the stored one and is
        /// checked again, so an empty or default entry keeps the task in Warning with the control
        /// still enabled.
        /// </summary>
        private void ManualSerialNumberAccepted(object sender, EventArgs e)
        {
            EnvWithGUI.SerialNumber = serialNumberCtrl.SerialNumber;
            VerifySerialNumber();
        }

        private void VerifySerialNumber()
        {
            if (EnvWithGUI != null)
            {
                if (EnvWithGUI.SerialNumber == null || EnvWithGUI.SerialNumber.Length == 0 || EnvWithGUI.SerialNumber.Equals(DefaultSerialNumber))
                {
                    // The result is "empty" if
                    // - we failed to read the serial number from the device, or
                    // - the device returned NULL or an empty string, or
                    // - the device returns exactly the default serial number.
                    Status = TaskStatus.Warning;
                    serialNumberCtrl.Enabled = true;
                }
                else
                {
                    // A usable number completes the task, locks the control and shows the number
                    // in it.
                    Status = TaskStatus.Completed;
                    serialNumberCtrl.Enabled = false;
                    serialNumberCtrl.SerialNumber = EnvWithGUI.SerialNumber;
                }
            }
            else
            {
                // The non-GUI path never ends in Warning. For example, a device value of "" is
                // replaced by TParams.checkserialnumber_params._serialnum and the task still
                // completes. TParams and its checkserialnumber_params must be set, or this line
                // throws NullReferenceException.
                if (Env.SerialNumber == null || Env.SerialNumber.Length == 0 || Env.SerialNumber.Equals(DefaultSerialNumber))
                {
                    Env.SerialNumber = Env.TParams.checkserialnumber_params._serialnum;
                    Status = TaskStatus.Completed;
                }
                else
                {
                    Status = TaskStatus.Completed;
                }
            }
        }
    }
}

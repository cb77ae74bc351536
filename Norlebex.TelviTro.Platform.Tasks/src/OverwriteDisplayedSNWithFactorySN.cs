/*
 * Runs on a worker thread started by OnStart. Run looks up the factory serial item by name, reads
 * it from the device by index, and checks that the response has the expected name and String type.
 * It then puts that value into the displayed serial item and writes the item back. Any failed
 * lookup, read check or write sets Error and returns at once, so later steps are skipped. The GUI
 * and headless branches differ only in which environment they use and in the GUI branch accepting
 * a second factory item name.
 */
using System;
using System.Threading;
using System.Globalization;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;

namespace Norlebex.TelviTro.Platform.Tasks
{
    /// <summary>
    /// Copies the factory serial number onto the displayed serial number item on the device.
    /// </summary>
    public class OverwriteDisplayedSNWithFactorySN
        : Task
    {
        public OverwriteDisplayedSNWithFactorySN(ITaskEnvironment env)
            : base("Overwrite displayed serial number", env)
        {
        }

        /// <summary>
        /// Run and StatusString take their GUI branch whenever EnvWithGUI is non-null.
        /// </summary>
        public OverwriteDisplayedSNWithFactorySN(ITaskEnvironmentWithGUI env)
            : base("Overwrite displayed serial number", env)
        {
        }

        /// <summary>
        /// Same item name that CheckSerialNumber reads, so that step sees the restored value.
        /// </summary>
        public const string displayedSerialItemName = "elrotoSerialNumber";
        public const string factorySerialItemName = "protectedSerialNumber";
        /// <summary>
        /// Tried only by the GUI branch, and only when the primary factory name is not found in the
        /// item list.
        /// </summary>
        public const string factorySerialItemName_alternative = "FactorySerialNumber";

        public override string StatusString
        {
            get
            {
                switch (Status)
                {
                    case TaskStatus.Completed:
                        // The completion text shows the SerialNumber held by the environment; Run
                        // writes to the device here and does not set that property.
                        if (EnvWithGUI != null)
                            return string.Format(CultureInfo.InvariantCulture, "Displayed serial number overwritten: {0}", EnvWithGUI.SerialNumber);
                        return string.Format(CultureInfo.InvariantCulture, "Displayed serial number overwritten: {0}", Env.SerialNumber);
                    case TaskStatus.Running:
                        return "Overwriting displayed serial number...";
                    case TaskStatus.Error:
                        return "Error while overwriting displayed serial number";
                    default:
                        return base.StatusString;
                }
            }
        }

        protected override void OnStart()
        {
            // The thread reference is not kept, so nothing in this class waits for or checks the
            // running write.
            Thread t = new Thread(ErrorOnException(Run));
            t.Start();
        }

        private void Run()
        {
            if (EnvWithGUI != null)
            {
                // Records which factory name was found, so the check after ReadData compares the
                // response against that same name.
                Boolean alternative = false;
                IConfigurationClass deviceIC = EnvWithGUI.Device as IConfigurationClass;
                if (deviceIC == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                // Only the GUI path falls back to the alternative factory item name; the headless
                // path requires the primary name.
                ConfigItem ci = ConfigItems.GetItem(deviceIC, factorySerialItemName);
                if (ci == null)
                {
                    ci = ConfigItems.GetItem(deviceIC, factorySerialItemName_alternative);
                    if (ci == null)
                    {
                        Status = TaskStatus.Error;
                        return;
                    }
                    // For example, a device that lists FactorySerialNumber but not
                    // protectedSerialNumber reaches here, and its read response must then be named
                    // FactorySerialNumber.
                    alternative = true;
                }
                else
                {
                    alternative = false;
                }
                    
                // The lookup entry is used only for its Index; ci is replaced by what the device
                // returns, which may be null.
                ci = deviceIC.ReadData(ci.Index);

                // The name expected after the read depends on which item was found, so a response
                // for another item is rejected.
                if (alternative == false)
                {
                    if ((ci == null) || (ci.Name != factorySerialItemName) || (ci.ItemType != ConfigItemType.String))
                    {
                        Status = TaskStatus.Error;
                        return;
                    }
                }
                
                // Exactly one of these two checks runs, since alternative is always set to true or
                // false above.
                if (alternative == true) 
                {
                    if ((ci == null) || (ci.Name != factorySerialItemName_alternative) || (ci.ItemType != ConfigItemType.String))
                    {
                        Status = TaskStatus.Error;
                        return;
                    }
                }

                // This lookup happens after the factory read, so a missing displayed item ends in
                // Error with nothing written.
                ConfigItem displayedSerialItem = ConfigItems.GetItem(deviceIC, displayedSerialItemName);
                if (displayedSerialItem == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                // The displayed item is written with the factory value without being read first;
                // only its lookup entry is needed.
                displayedSerialItem.Value = ci.Value;
                // If WriteData returns false, the task ends in Error before Completed is set.
                if (!deviceIC.WriteData(displayedSerialItem))
                {
                    Status = TaskStatus.Error;
                    return;
                }
            }
            else
            {
                IConfigurationClass deviceIC = Env.Device as IConfigurationClass;
                if (deviceIC == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                // The headless branch has no fallback: without protectedSerialNumber in the item
                // list it ends in Error.
                ConfigItem ci = ConfigItems.GetItem(deviceIC, factorySerialItemName);
                if (ci == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                ci = deviceIC.ReadData(ci.Index);
                if ((ci == null) || (ci.Name != factorySerialItemName) || (ci.ItemType != ConfigItemType.String))
                {
                    Status = TaskStatus.Error;
                    return;
                }

                ConfigItem displayedSerialItem = ConfigItems.GetItem(deviceIC, displayedSerialItemName);
                if (displayedSerialItem == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                // The value comes from the read response, not from the lookup entry, so the
                // device's current factory serial is what gets copied.
                displayedSerialItem.Value = ci.Value;
                if (!deviceIC.WriteData(displayedSerialItem))
                {
                    Status = TaskStatus.Error;
                    return;
                }
            }

            // Reached only when the write succeeded in either path.
            Status = TaskStatus.Completed;
        }
    }
}

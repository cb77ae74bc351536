/*
 * Run, on a worker thread, checks that the device implements IRebootClass, waits rebootDelay
 * milliseconds if positive, then calls RebootInMode and sets Completed or Error from its result.
 */
using System.Threading;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;

namespace Norlebex.TelviTro.Platform.Tasks
{
    /// <summary>
    /// Reboots the device into the given mode, optionally after a delay in milliseconds.
    /// </summary>
    public class RebootDevice
        : Task
    {
        public RebootDevice(ITaskEnvironment env, RebootType rebootMode, int rebootDelay)
            : base("Reboot", env)
        {
            this.rebootMode = rebootMode;
            this.rebootDelay = rebootDelay;
        }

        /// <summary>
        /// Passes a delay of 0, so the reboot is requested without waiting.
        /// </summary>
        public RebootDevice(ITaskEnvironment env, RebootType rebootMode)
            : this(env, rebootMode, 0)
        {
        }

        public override string StatusString
        {
            get
            {
                switch (Status)
                {
                    case TaskStatus.Completed:
                        return "Rebooted";
                    case TaskStatus.Running:
                        return "Rebooting...";
                    case TaskStatus.Error:
                        return "Error while rebooting";
                    default:
                        return base.StatusString;
                }
            }
        }

        protected override void OnStart()
        {
            // The thread is not kept, so once started the wait and reboot run to their end.
            Thread t = new Thread(ErrorOnException(Run));
            t.Start();
        }

        private RebootType rebootMode;
        private int rebootDelay;

        private void Run()
        {
            // The capability check comes before the wait, so an unsupported device fails at once
            // rather than after the delay.
            IRebootClass deviceIC = Env.Device as IRebootClass;
            if (deviceIC == null)
            {
                Status = TaskStatus.Error;
                return;
            }

            // A delay of zero or below skips the wait.
            if (rebootDelay > 0)
            {
                // Blocks only the worker thread; for example, a delay of 1500 holds the reboot
                // call back by about 1.5 seconds.
                Thread.Sleep(rebootDelay);
            }

            // The step is Completed once the reboot call returns true.
            if (!deviceIC.RebootInMode(rebootMode))
            {
                Status = TaskStatus.Error;
                return;
            }

            Status = TaskStatus.Completed;
        }
    }
}

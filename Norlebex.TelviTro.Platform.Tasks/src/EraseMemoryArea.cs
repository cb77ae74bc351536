/*
 * Erases one memory area of the connected device on a worker thread and reports the outcome
 * through the task status. The device in Env must implement IFlashEraserClass, and the boolean
 * result of its EraseMemoryArea becomes Completed or Error.
 */
using System.Threading;
using System.Globalization;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;

namespace Norlebex.TelviTro.Platform.Tasks
{
    public class EraseMemoryArea
        : Task
    {
        public EraseMemoryArea(ITaskEnvironment env, string areaDescription, MemoryAreaType type)
            : base(string.Format(NameTemplate, areaDescription), env)
        {
            this.areaDescription = areaDescription;
            this.type = type;
        }

        private const string NameTemplate = "Erase {0}";

        private string areaDescription = "unknown";
        public override string StatusString
        {
            get
            {
                switch (Status)
                {
                    case TaskStatus.Completed:
                        // The description is title-cased for the completed text, so "boot area"
                        // becomes "Boot Area erased".
                        return string.Format("{0} erased", CultureInfo.InvariantCulture.TextInfo.ToTitleCase(areaDescription));
                    case TaskStatus.Running:
                        return string.Format(CultureInfo.InvariantCulture, "Erasing {0}...", areaDescription);
                    case TaskStatus.Error:
                        return string.Format(CultureInfo.InvariantCulture, "Error while erasing {0}", areaDescription);
                    default:
                        return base.StatusString;
                }
            }
        }

        protected override void OnStart()
        {
            // The erase runs off the calling thread, so OnStart returns at once. No reference to
            // the thread is kept.
            Thread t = new Thread(ErrorOnException(Run));
            t.Start();
        }

        private void Run()
        {
            IFlashEraserClass deviceFE = Env.Device as IFlashEraserClass;
            if (deviceFE == null)
            {
                Status = TaskStatus.Error;
                return;
            }

            // A false return from the device sets Error, and there is no retry.
            if (deviceFE.EraseMemoryArea(type))
                Status = TaskStatus.Completed;
            else
                Status = TaskStatus.Error;
        }

        private MemoryAreaType type;
    }
}

/*
 * Reports the firmware version of the device in the environment and then completes. With a GUI
 * environment it shows a modal message box owned by EnvWithGUI.Owner. Without one, it writes an
 * informational line to the console.
 */
using System.Windows.Forms;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Tasks.Infrastructure;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;

namespace Norlebex.TelviTro.Platform.Tasks
{
    public class Finished
        : Task
    {
        public Finished(ITaskEnvironment env)
            : base("Finish", env)
        {
        }

        public Finished(ITaskEnvironmentWithGUI env)
            : base("Finish", env)
        {
        }

        public override TaskMode Mode
        {
            get
            {
                return TaskMode.EmbeddedFirmware;
            }
        }

        public override string StatusString
        {
            get
            {
                switch (Status)
                {
                    // Running, Completed and Error all show the same text, so a failure is not
                    // distinguished here.
                    case TaskStatus.Running:
                    case TaskStatus.Completed:
                    case TaskStatus.Error:
                        return "Finished";
                    default:
                        return base.StatusString;
                }
            }
        }

        protected override void OnStart()
        {
            if (EnvWithGUI != null)
            {
                // The device is cast directly, so a device that is not IWAPlinkBaseClass throws
                // InvalidCastException. The last version part is padded to three digits, so 3, 1,
                // 9 gives v3.1.009.
                AccessoryInfo ai = ((IWAPlinkBaseClass)EnvWithGUI.Device).AccessoryInfo;
                string choice = string.Format("Finished installing firmware version: v{0}.{1}.{2:D3}", ai.VersionMajor, ai.VersionIntermediate, ai.VersionMinor);
                MessageBox.Show(EnvWithGUI.Owner, choice, "Finished", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
            }
            else
            {
                AccessoryInfo ai = ((IWAPlinkBaseClass)Env.Device).AccessoryInfo;
                // Argument {3} is the device type description. It comes last in the argument list
                // but appears first in the text.
                System.Console.WriteLine("*INF: Finished working on device {3} firmware version: v{0}.{1}.{2:D3}", ai.VersionMajor, ai.VersionIntermediate, ai.VersionMinor,Env.Device.TypeDescription);
            }
            // MessageBox.Show blocks until the box is closed, so in GUI mode the task completes
            // only after the user confirms.
            Status = TaskStatus.Completed;
        }
    }
}

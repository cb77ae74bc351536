using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.Platform.Device.Devices;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Tasks;
using Norlebex.TelviTro.Tests.Devices;
using Xunit;
using PlatformTask = Norlebex.TelviTro.Platform.Tasks.Task;
using TaskStatus = Norlebex.TelviTro.Platform.Tasks.Task.TaskStatus;

namespace Norlebex.TelviTro.Tests.Tasks
{
    /// <summary>
    /// The part of the production host the tasks see: the devices USBDeviceMonitor lists on the
    /// simulated bus (DevicesChanged raised when that list changes), the images, the parameters
    /// and, for the WinForms path, an owner window. Every test starts with an empty bus.
    /// </summary>
    internal sealed class TaskHost : ITaskEnvironmentWithGUI, IDisposable
    {
        private static readonly TimeSpan TaskTime = TimeSpan.FromSeconds(60);
        private readonly System.Threading.Timer watch;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tasks-" + Guid.NewGuid().ToString("N"));
        private string seen = string.Empty;

        public TaskHost()
        {
            SimulatedHidBus.UnplugAll();
            USBDeviceMonitor.Start();
            DeviceJobsHost.WaitFor(() => USBDeviceMonitor.Devices.Count == 0);
            Directory.CreateDirectory(folder);
            TParams = new TaskParameters();
            watch = new System.Threading.Timer(state => Watch(), null, 0, 100);
        }

        public event EventHandler DevicesChanged;

        public FileInfo FirmwareImage { get; set; }
        public FileInfo DFUImage { get; set; }
        public string DFUVersion { get; set; }
        public IElrotoDevice Device { get; set; }
        public uint Id { get; set; }
        public string SerialNumber { get; set; }
        public bool UseEmbeddedFirmwares { get; set; }
        public TaskParameters TParams { get; set; }
        public Control Owner
        {
            get { return null; }
        }

        public IList<IElrotoDevice> Devices
        {
            get { return USBDeviceMonitor.Devices; }
        }

        /// <summary>
        /// The host as a headless one, for the tasks' ITaskEnvironment constructors.
        /// </summary>
        public ITaskEnvironment Headless
        {
            get { return this; }
        }

        /// <summary>
        /// Plugs the accessory (in its bootloader if asked) and makes the device it shows the
        /// environment's device.
        /// </summary>
        public IElrotoDevice Connect(Arm9Accessory accessory, bool bootloader = false)
        {
            if (bootloader)
            {
                accessory.Reboot(true);
            }
            else
            {
                accessory.Plug();
            }
            DeviceJobsHost.WaitFor(() => (Device = Shown(accessory, bootloader)) != null);
            return Device;
        }

        /// <summary>
        /// The device the accessory shows in the mode asked for, null while it shows none.
        /// </summary>
        public IElrotoDevice Shown(Arm9Accessory accessory, bool bootloader)
        {
            return Devices.FirstOrDefault(d => d.Id == accessory.InternalId && (d is IBootloaderBaseClass) == bootloader);
        }

        /// <summary>
        /// Init and Start, then waits until the task leaves Running; its end status.
        /// </summary>
        public static TaskStatus Run(PlatformTask task)
        {
            Assert.True(task.Init());
            Assert.True(task.Start());
            Stopwatch time = Stopwatch.StartNew();
            while (task.Status == TaskStatus.Running)
            {
                Assert.True(time.Elapsed < TaskTime, "The task did not end in time.");
                Thread.Sleep(50);
            }
            return task.Status;
        }

        /// <summary>
        /// Plays the user: waits for a window with the given title and clicks its button with the
        /// given text, on the window's own thread.
        /// </summary>
        public static void Answer(string title, string button)
        {
            new Thread(() =>
            {
                Form form = null;
                DeviceJobsHost.WaitFor(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title && f.Visible)) != null);
                form.Invoke(new MethodInvoker(() => Buttons(form).First(b => b.Text == button).PerformClick()));
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// A firmware image file: the data, then their CRC as the last four bytes; a wrong CRC
        /// when broken.
        /// </summary>
        public FileInfo Image(string name, string content, bool broken = false)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes(content);
            uint crc = Crc.Calculate(data, 0, data.Length) ^ (broken ? 1u : 0u);
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, data.Concat(BitConverter.GetBytes(crc)).ToArray());
            return new FileInfo(path);
        }

        public FileInfo Text(string name, string content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            return new FileInfo(path);
        }

        public void Dispose()
        {
            watch.Dispose();
            SimulatedHidBus.UnplugAll();
            Directory.Delete(folder, true);
        }

        private static IEnumerable<Button> Buttons(Control control)
        {
            return control.Controls.OfType<Button>().Concat(control.Controls.Cast<Control>().SelectMany(Buttons));
        }

        private void Watch()
        {
            string now = string.Join(";", Devices.Select(d => d.UniqueKey).OrderBy(k => k));
            if (now != seen)
            {
                seen = now;
                DevicesChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

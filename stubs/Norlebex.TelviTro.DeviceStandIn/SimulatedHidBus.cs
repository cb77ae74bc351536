// Stand-in for the USB HID bus and its Windows driver stack (kernel32/hid.dll/setupapi): the HID access that
// NativeMethods uses when the config file names this type; the devices on it are simulated ones.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.DeviceStandIn
{
    /// <summary>
    /// The bus keeps its state in statics, so the instance NativeMethods creates from the config
    /// file and the tests that plug devices in see the same devices.
    /// </summary>
    public class SimulatedHidBus : IHidAccess
    {
        private const int StatusSuccess = 0;
        private const int StatusPending = 0x103;
        private const int StatusCancelled = unchecked((int)0xC0000120);
        private const int HidpStatusSuccess = 0x00110000;
        /// <summary>
        /// The longest a read waits for a report when the caller sets no time limit.
        /// </summary>
        private const int NoLimitWait = 3000;

        private static readonly object sync = new object();
        private static readonly IDictionary<string, SimulatedHidDevice> devices = new Dictionary<string, SimulatedHidDevice>();
        private static readonly IDictionary<IntPtr, OpenHandle> handles = new Dictionary<IntPtr, OpenHandle>();
        private static long nextHandle = 0x1000;

        private class OpenHandle
        {
            public SimulatedHidDevice Device;
            public readonly Queue<PendingRead> Pending = new Queue<PendingRead>();
        }

        private class PendingRead
        {
            public IntPtr Buffer;
            public uint Length;
            public IntPtr Overlapped;
        }

        #region Plugging

        /// <summary>
        /// Connects the device: from now on it is listed and can be opened.
        /// </summary>
        public static void Plug(SimulatedHidDevice device)
        {
            lock (sync)
            {
                devices[device.Path] = device;
            }
        }

        /// <summary>
        /// Disconnects the device: it is no longer listed, its handles fail and its pending reads
        /// are dropped.
        /// </summary>
        public static void Unplug(SimulatedHidDevice device)
        {
            lock (sync)
            {
                SimulatedHidDevice present;
                if (devices.TryGetValue(device.Path, out present) && present == device)
                {
                    devices.Remove(device.Path);
                }
                foreach (OpenHandle open in handles.Values.Where(h => h.Device == device))
                {
                    open.Pending.Clear();
                    open.Device = null;
                }
                device.ClearInput();
            }
        }

        public static bool IsPlugged(SimulatedHidDevice device)
        {
            lock (sync)
            {
                SimulatedHidDevice present;
                return devices.TryGetValue(device.Path, out present) && present == device;
            }
        }

        public static void UnplugAll()
        {
            lock (sync)
            {
                foreach (SimulatedHidDevice device in devices.Values.ToList())
                {
                    Unplug(device);
                }
            }
        }

        /// <summary>
        /// Called by a device when it has a report ready: it completes the oldest pending read on
        /// one of its handles, or waits in the device's queue for the next read.
        /// </summary>
        internal static void InputReady(SimulatedHidDevice device)
        {
            lock (sync)
            {
                foreach (OpenHandle open in handles.Values.Where(h => h.Device == device))
                {
                    while (open.Pending.Count > 0)
                    {
                        byte[] report = device.TakeInput();
                        if (report == null)
                        {
                            return;
                        }
                        Complete(open.Pending.Dequeue(), report);
                    }
                }
            }
        }

        #endregion

        #region IHidAccess

        public IDictionary<string, string> GetHidDevicePaths()
        {
            lock (sync)
            {
                return devices.Values.Where(d => d.Listed).ToDictionary(d => d.Path, d => d.Product);
            }
        }

        public IntPtr CreateFile(string lpFileName, NativeMethods.EFileAccess dwDesiredAccess, NativeMethods.EFileShare dwShareMode,
            ref NativeMethods.SECURITY_ATTRIBUTES lpSecurityAttributes, NativeMethods.ECreationDisposition dwCreationDisposition,
            NativeMethods.EFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile)
        {
            lock (sync)
            {
                SimulatedHidDevice device;
                if (lpFileName == null || !devices.TryGetValue(lpFileName, out device))
                {
                    // An unknown path gives INVALID_HANDLE_VALUE as in Windows, but this stub
                    // ignores the access, share, disposition and flag arguments and sets no last
                    // error code.
                    return new IntPtr(-1);
                }
                IntPtr handle = new IntPtr(nextHandle++);
                handles[handle] = new OpenHandle { Device = device };
                return handle;
            }
        }

        public bool CloseHandle(IntPtr hObject)
        {
            lock (sync)
            {
                return handles.Remove(hObject);
            }
        }

        public bool ReadFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToRead, IntPtr lpNumberOfBytesRead, IntPtr lpOverlapped)
        {
            lock (sync)
            {
                OpenHandle open = Get(hFile);
                if (open == null)
                {
                    return false;
                }
                PendingRead read = new PendingRead { Buffer = lpBuffer, Length = nNumberOfBytesToRead, Overlapped = lpOverlapped };
                byte[] report = open.Device.TakeInput();
                if (report != null)
                {
                    Complete(read, report);
                }
                else
                {
                    SetOverlapped(lpOverlapped, StatusPending, 0);
                    open.Pending.Enqueue(read);
                }
                // This stub returns true even when the read is only queued as pending, whereas
                // Windows ReadFile returns false with ERROR_IO_PENDING for an overlapped read that
                // has not completed yet.
                return true;
            }
        }

        public bool ReadFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, IntPtr lpOverlapped)
        {
            lpNumberOfBytesRead = 0;
            SimulatedHidDevice device = GetDevice(hFile);
            if (device == null)
            {
                return false;
            }
            // A blocking Windows ReadFile waits until a report arrives, but this stub waits at
            // most NoLimitWait (3000 ms) and then fails; it also ignores the lpOverlapped
            // argument.
            byte[] report = device.WaitInput(NoLimitWait);
            if (report == null)
            {
                return false;
            }
            lpNumberOfBytesRead = (uint)Math.Min(report.Length, nNumberOfBytesToRead);
            Array.Copy(report, lpBuffer, lpNumberOfBytesRead);
            return true;
        }

        public bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, IntPtr lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            uint written;
            if (!WriteFile(hFile, lpBuffer, nNumberOfBytesToWrite, out written, IntPtr.Zero))
            {
                return false;
            }
            SetOverlapped(lpOverlapped, StatusSuccess, written);
            return true;
        }

        public bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            lpNumberOfBytesWritten = 0;
            SimulatedHidDevice device = GetDevice(hFile);
            if (device == null)
            {
                return false;
            }
            byte[] report = new byte[Math.Min(nNumberOfBytesToWrite, (uint)lpBuffer.Length)];
            Array.Copy(lpBuffer, report, report.Length);
            device.Receive(report);
            lpNumberOfBytesWritten = (uint)report.Length;
            return true;
        }

        public bool GetOverlappedResult(IntPtr hFile, IntPtr lpOverlapped, out uint lpNumberOfBytesTransferred, bool bWait)
        {
            NativeMethods.OVERLAPPED overlapped = (NativeMethods.OVERLAPPED)Marshal.PtrToStructure(lpOverlapped, typeof(NativeMethods.OVERLAPPED));
            if ((int)overlapped.Internal.ToUInt32() == StatusPending && bWait)
            {
                using (EventWaitHandle waitHandle = OpenEvent(overlapped.EventHandle))
                {
                    // When bWait is true, Windows waits without limit; this stub waits at most
                    // NoLimitWait and then cancels the read, so the call returns false with the
                    // cancelled status.
                    waitHandle.WaitOne(NoLimitWait);
                }
                lock (sync)
                {
                    // a read still pending after the wait is given up
                    OpenHandle open = Get(hFile);
                    overlapped = (NativeMethods.OVERLAPPED)Marshal.PtrToStructure(lpOverlapped, typeof(NativeMethods.OVERLAPPED));
                    if ((int)overlapped.Internal.ToUInt32() == StatusPending && open != null)
                    {
                        Cancel(open);
                    }
                }
                overlapped = (NativeMethods.OVERLAPPED)Marshal.PtrToStructure(lpOverlapped, typeof(NativeMethods.OVERLAPPED));
            }
            lpNumberOfBytesTransferred = overlapped.InternalHigh.ToUInt32();
            return (int)overlapped.Internal.ToUInt32() == StatusSuccess;
        }

        public bool CancelIo(IntPtr hFile)
        {
            lock (sync)
            {
                OpenHandle open;
                if (!handles.TryGetValue(hFile, out open))
                {
                    return false;
                }
                // Windows CancelIo cancels only the I/O that the calling thread started on the
                // handle; this stub cancels every pending read on the handle, whichever thread
                // queued it.
                Cancel(open);
                return true;
            }
        }

        public bool HidD_GetAttributes(IntPtr hidDeviceObject, ref NativeMethods.HIDD_ATTRIBUTES attributes)
        {
            SimulatedHidDevice device = GetDevice(hidDeviceObject);
            if (device == null)
            {
                return false;
            }
            attributes.VendorID = device.VendorId;
            attributes.ProductID = device.ProductId;
            attributes.VersionNumber = device.VersionNumber;
            return true;
        }

        public bool HidD_GetPreparsedData(IntPtr hidDeviceObject, ref IntPtr preparsedData)
        {
            // the handle itself stands for the preparsed data
            preparsedData = hidDeviceObject;
            return GetDevice(hidDeviceObject) != null;
        }

        public bool HidD_FreePreparsedData(IntPtr preparsedData)
        {
            // This stub frees nothing and returns true for any argument, because its preparsed
            // data is only the handle.
            return true;
        }

        public int HidP_GetCaps(IntPtr preparsedData, ref NativeMethods.HIDP_CAPS capabilities)
        {
            SimulatedHidDevice device = GetDevice(preparsedData);
            if (device == null)
            {
                // Windows reports HIDP_STATUS_INVALID_PREPARSED_DATA for data that is not valid;
                // this stub returns 0 instead.
                return 0;
            }
            // In this stub every device reports the same usage page and usage, where Windows gives
            // each device's own top-level collection; all other capability fields keep the values
            // the caller passed in.
            capabilities.UsagePage = 0xFF00;
            capabilities.Usage = 0x01;
            capabilities.InputReportByteLength = device.ReportLength;
            capabilities.OutputReportByteLength = device.ReportLength;
            return HidpStatusSuccess;
        }

        public bool HidD_GetManufacturerString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength)
        {
            SimulatedHidDevice device = GetDevice(hidDeviceObject);
            return device != null && CopyString(device.Manufacturer, buffer, bufferLength);
        }

        public bool HidD_GetProductString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength)
        {
            SimulatedHidDevice device = GetDevice(hidDeviceObject);
            return device != null && CopyString(device.Product, buffer, bufferLength);
        }

        public bool HidD_GetSerialNumberString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength)
        {
            SimulatedHidDevice device = GetDevice(hidDeviceObject);
            return device != null && CopyString(device.SerialNumber, buffer, bufferLength);
        }

        #endregion

        #region Private methods

        private static OpenHandle Get(IntPtr handle)
        {
            OpenHandle open;
            return handles.TryGetValue(handle, out open) && open.Device != null ? open : null;
        }

        private static SimulatedHidDevice GetDevice(IntPtr handle)
        {
            lock (sync)
            {
                OpenHandle open = Get(handle);
                return open == null ? null : open.Device;
            }
        }

        private static void Cancel(OpenHandle open)
        {
            while (open.Pending.Count > 0)
            {
                PendingRead read = open.Pending.Dequeue();
                SetOverlapped(read.Overlapped, StatusCancelled, 0);
            }
        }

        /// <summary>
        /// Copies the report into the caller's buffer, stores status and byte count in its
        /// OVERLAPPED and signals the caller's event, as the driver does when a read completes.
        /// </summary>
        private static void Complete(PendingRead read, byte[] report)
        {
            uint count = (uint)Math.Min(report.Length, read.Length);
            Marshal.Copy(report, 0, read.Buffer, (int)count);
            SetOverlapped(read.Overlapped, StatusSuccess, count);
        }

        private static void SetOverlapped(IntPtr lpOverlapped, int status, uint count)
        {
            if (lpOverlapped == IntPtr.Zero)
            {
                return;
            }
            NativeMethods.OVERLAPPED overlapped = (NativeMethods.OVERLAPPED)Marshal.PtrToStructure(lpOverlapped, typeof(NativeMethods.OVERLAPPED));
            overlapped.Internal = new UIntPtr(unchecked((uint)status));
            overlapped.InternalHigh = new UIntPtr(count);
            Marshal.StructureToPtr(overlapped, lpOverlapped, false);
            if (status != StatusPending && overlapped.EventHandle != IntPtr.Zero)
            {
                using (EventWaitHandle waitHandle = OpenEvent(overlapped.EventHandle))
                {
                    waitHandle.Set();
                }
            }
        }

        /// <summary>
        /// The caller's event, reached through its raw handle without taking it over.
        /// </summary>
        private static EventWaitHandle OpenEvent(IntPtr rawHandle)
        {
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
            SafeWaitHandle own = waitHandle.SafeWaitHandle;
            waitHandle.SafeWaitHandle = new SafeWaitHandle(rawHandle, false);
            own.Dispose();
            return waitHandle;
        }

        private static bool CopyString(string value, byte[] buffer, int bufferLength)
        {
            byte[] text = Encoding.Unicode.GetBytes((value ?? string.Empty) + "\0");
            if (text.Length > bufferLength)
            {
                return false;
            }
            Array.Copy(text, buffer, text.Length);
            return true;
        }

        #endregion
    }
}

/*
 * Puts the HID and file calls listed in IHidAccess behind one interface, so the application config
 * can swap the Windows HID stack for another implementation. Win32HidAccess forwards each call to
 * a Win32-prefixed member of NativeMethods. The static NativeMethods members forward each call to
 * Access, which is created on first use and then kept for the life of the process. Callers keep
 * calling NativeMethods members and never pick an implementation themselves.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID
{
    /// <summary>
    /// The HID access behind NativeMethods: the calls HidDevice and the device monitor make, with
    /// the Win32 signatures and meaning (handles, OVERLAPPED with its event, last error).
    /// </summary>
    public interface IHidAccess
    {
        /// <summary>
        /// Device path and description of every HID interface present, keyed by path.
        /// </summary>
        IDictionary<string, string> GetHidDevicePaths();

        /// <summary>
        /// Returns the handle of the opened path; with the Win32 stack a failure returns
        /// INVALID_HANDLE_VALUE, and the reason is in the last error.
        /// </summary>
        IntPtr CreateFile(string lpFileName, NativeMethods.EFileAccess dwDesiredAccess, NativeMethods.EFileShare dwShareMode,
            ref NativeMethods.SECURITY_ATTRIBUTES lpSecurityAttributes, NativeMethods.ECreationDisposition dwCreationDisposition,
            NativeMethods.EFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

        bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Pointer form for overlapped reads: the buffer must stay in place until the read ends,
        /// and the count pointer may be IntPtr.Zero when lpOverlapped is set, the count then coming
        /// from GetOverlappedResult.
        /// </summary>
        bool ReadFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToRead, IntPtr lpNumberOfBytesRead, IntPtr lpOverlapped);

        /// <summary>
        /// Array form: the buffer is a managed array and the byte count comes back through the out
        /// parameter.
        /// </summary>
        bool ReadFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, IntPtr lpOverlapped);

        /// <summary>
        /// The written-count pointer may be IntPtr.Zero for an overlapped write, as with the
        /// pointer form of ReadFile.
        /// </summary>
        bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, IntPtr lpNumberOfBytesWritten, IntPtr lpOverlapped);

        bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped);

        /// <summary>
        /// Collects the result of an overlapped read or write. With bWait true it blocks until the
        /// operation ends; with false it returns false and sets the last error ERROR_IO_INCOMPLETE
        /// while the operation is still pending.
        /// </summary>
        bool GetOverlappedResult(IntPtr hFile, IntPtr lpOverlapped, out uint lpNumberOfBytesTransferred, bool bWait);

        /// <summary>
        /// Cancels the pending I/O that the calling thread started on hFile.
        /// </summary>
        bool CancelIo(IntPtr hFile);

        /// <summary>
        /// Fills VendorID, ProductID and VersionNumber, the fields HidDeviceAttributes reads.
        /// </summary>
        bool HidD_GetAttributes(IntPtr hidDeviceObject, ref NativeMethods.HIDD_ATTRIBUTES attributes);

        /// <summary>
        /// The block returned here is to be released through HidD_FreePreparsedData once
        /// HidP_GetCaps has used it.
        /// </summary>
        bool HidD_GetPreparsedData(IntPtr hidDeviceObject, ref IntPtr preparsedData);

        bool HidD_FreePreparsedData(IntPtr preparsedData);

        /// <summary>
        /// Returns a HID status code, not a bool; success is HIDP_STATUS_SUCCESS.
        /// </summary>
        int HidP_GetCaps(IntPtr preparsedData, ref NativeMethods.HIDP_CAPS capabilities);

        /// <summary>
        /// These string calls fill buffer with a null-terminated wide string; bufferLength is a
        /// count of bytes.
        /// </summary>
        bool HidD_GetManufacturerString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength);

        bool HidD_GetProductString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength);

        bool HidD_GetSerialNumberString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength);
    }

    /// <summary>
    /// The Windows HID stack: kernel32, hid.dll and setupapi.
    /// </summary>
    public class Win32HidAccess : IHidAccess
    {
        /// <summary>
        /// Each member hands its arguments unchanged to the Win32-prefixed NativeMethods member for
        /// the same call, so this class adds no behaviour of its own.
        /// </summary>
        public IDictionary<string, string> GetHidDevicePaths() { return NativeMethods.Win32GetHidDevicePaths(); }

        public IntPtr CreateFile(string lpFileName, NativeMethods.EFileAccess dwDesiredAccess, NativeMethods.EFileShare dwShareMode,
            ref NativeMethods.SECURITY_ATTRIBUTES lpSecurityAttributes, NativeMethods.ECreationDisposition dwCreationDisposition,
            NativeMethods.EFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile)
        {
            return NativeMethods.Win32CreateFile(lpFileName, dwDesiredAccess, dwShareMode, ref lpSecurityAttributes, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
        }

        public bool CloseHandle(IntPtr hObject) { return NativeMethods.Win32CloseHandle(hObject); }

        public bool ReadFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToRead, IntPtr lpNumberOfBytesRead, IntPtr lpOverlapped)
        {
            return NativeMethods.Win32ReadFile(hFile, lpBuffer, nNumberOfBytesToRead, lpNumberOfBytesRead, lpOverlapped);
        }

        public bool ReadFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, IntPtr lpOverlapped)
        {
            return NativeMethods.Win32ReadFile(hFile, lpBuffer, nNumberOfBytesToRead, out lpNumberOfBytesRead, lpOverlapped);
        }

        public bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, IntPtr lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            return NativeMethods.Win32WriteFile(hFile, lpBuffer, nNumberOfBytesToWrite, lpNumberOfBytesWritten, lpOverlapped);
        }

        public bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            return NativeMethods.Win32WriteFile(hFile, lpBuffer, nNumberOfBytesToWrite, out lpNumberOfBytesWritten, lpOverlapped);
        }

        public bool GetOverlappedResult(IntPtr hFile, IntPtr lpOverlapped, out uint lpNumberOfBytesTransferred, bool bWait)
        {
            return NativeMethods.Win32GetOverlappedResult(hFile, lpOverlapped, out lpNumberOfBytesTransferred, bWait);
        }

        public bool CancelIo(IntPtr hFile) { return NativeMethods.Win32CancelIo(hFile); }

        public bool HidD_GetAttributes(IntPtr hidDeviceObject, ref NativeMethods.HIDD_ATTRIBUTES attributes)
        {
            return NativeMethods.Win32HidD_GetAttributes(hidDeviceObject, ref attributes);
        }

        public bool HidD_GetPreparsedData(IntPtr hidDeviceObject, ref IntPtr preparsedData)
        {
            return NativeMethods.Win32HidD_GetPreparsedData(hidDeviceObject, ref preparsedData);
        }

        public bool HidD_FreePreparsedData(IntPtr preparsedData) { return NativeMethods.Win32HidD_FreePreparsedData(preparsedData); }

        public int HidP_GetCaps(IntPtr preparsedData, ref NativeMethods.HIDP_CAPS capabilities)
        {
            return NativeMethods.Win32HidP_GetCaps(preparsedData, ref capabilities);
        }

        public bool HidD_GetManufacturerString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength)
        {
            return NativeMethods.Win32HidD_GetManufacturerString(hidDeviceObject, buffer, bufferLength);
        }

        public bool HidD_GetProductString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength)
        {
            return NativeMethods.Win32HidD_GetProductString(hidDeviceObject, buffer, bufferLength);
        }

        public bool HidD_GetSerialNumberString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength)
        {
            return NativeMethods.Win32HidD_GetSerialNumberString(hidDeviceObject, buffer, bufferLength);
        }
    }

    /// <summary>
    /// The calls HidDevice and the device monitor make, forwarded to the HID access that the
    /// application's config file names in appSettings "HidAccess" (an assembly-qualified type
    /// name implementing IHidAccess); without that setting, the Windows HID stack.
    /// </summary>
    public static partial class NativeMethods
    {
        /// <summary>
        /// Key looked up in appSettings. Its value must name a type that implements IHidAccess and
        /// has a public parameterless constructor, since Activator.CreateInstance builds it that
        /// way.
        /// </summary>
        public const string HidAccessSettingName = "HidAccess";

        /// <summary>
        /// Lazy in its default thread-safety mode runs CreateAccess at most once, even when several
        /// threads reach Access together, and every later call gets the same instance. If
        /// CreateAccess throws, Lazy caches that exception and throws it again on each later
        /// access, so a bad setting breaks every HID call until the process restarts.
        /// </summary>
        private static readonly Lazy<IHidAccess> access = new Lazy<IHidAccess>(CreateAccess);

        public static IHidAccess Access
        {
            get { return access.Value; }
        }

        private static IHidAccess CreateAccess()
        {
            // A missing key gives null.
            string typeName = ConfigurationManager.AppSettings[HidAccessSettingName];
            // A missing or empty setting selects the Windows stack.
            if (string.IsNullOrEmpty(typeName))
            {
                return new Win32HidAccess();
            }
            // Type.GetType with true throws when the name cannot be resolved, so a misspelt
            // setting fails on the first use of Access rather than falling back to Win32. The cast
            // throws InvalidCastException if the type does not implement IHidAccess. A type
            // outside the calling assembly and mscorlib needs its assembly-qualified name.
            return (IHidAccess)Activator.CreateInstance(Type.GetType(typeName, true));
        }

        /// <summary>
        /// From here on, each static member hands its arguments unchanged to the same member of
        /// Access, so the first call of any of them triggers CreateAccess.
        /// </summary>
        public static IDictionary<string, string> GetHidDevicePaths() { return Access.GetHidDevicePaths(); }

        public static IntPtr CreateFile(string lpFileName, EFileAccess dwDesiredAccess, EFileShare dwShareMode,
            ref SECURITY_ATTRIBUTES lpSecurityAttributes, ECreationDisposition dwCreationDisposition,
            EFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile)
        {
            return Access.CreateFile(lpFileName, dwDesiredAccess, dwShareMode, ref lpSecurityAttributes, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
        }

        public static bool CloseHandle(IntPtr hObject) { return Access.CloseHandle(hObject); }

        public static bool ReadFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToRead, IntPtr lpNumberOfBytesRead, IntPtr lpOverlapped)
        {
            return Access.ReadFile(hFile, lpBuffer, nNumberOfBytesToRead, lpNumberOfBytesRead, lpOverlapped);
        }

        public static bool ReadFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, IntPtr lpOverlapped)
        {
            return Access.ReadFile(hFile, lpBuffer, nNumberOfBytesToRead, out lpNumberOfBytesRead, lpOverlapped);
        }

        public static bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, IntPtr lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            return Access.WriteFile(hFile, lpBuffer, nNumberOfBytesToWrite, lpNumberOfBytesWritten, lpOverlapped);
        }

        public static bool WriteFile(IntPtr hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            return Access.WriteFile(hFile, lpBuffer, nNumberOfBytesToWrite, out lpNumberOfBytesWritten, lpOverlapped);
        }

        public static bool GetOverlappedResult(IntPtr hFile, IntPtr lpOverlapped, out uint lpNumberOfBytesTransferred, bool bWait)
        {
            return Access.GetOverlappedResult(hFile, lpOverlapped, out lpNumberOfBytesTransferred, bWait);
        }

        public static bool CancelIo(IntPtr hFile) { return Access.CancelIo(hFile); }

        public static bool HidD_GetAttributes(IntPtr hidDeviceObject, ref HIDD_ATTRIBUTES attributes)
        {
            return Access.HidD_GetAttributes(hidDeviceObject, ref attributes);
        }

        public static bool HidD_GetPreparsedData(IntPtr hidDeviceObject, ref IntPtr preparsedData)
        {
            return Access.HidD_GetPreparsedData(hidDeviceObject, ref preparsedData);
        }

        public static bool HidD_FreePreparsedData(IntPtr preparsedData) { return Access.HidD_FreePreparsedData(preparsedData); }

        public static int HidP_GetCaps(IntPtr preparsedData, ref HIDP_CAPS capabilities)
        {
            return Access.HidP_GetCaps(preparsedData, ref capabilities);
        }

        public static bool HidD_GetManufacturerString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength)
        {
            return Access.HidD_GetManufacturerString(hidDeviceObject, buffer, bufferLength);
        }

        public static bool HidD_GetProductString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength)
        {
            return Access.HidD_GetProductString(hidDeviceObject, buffer, bufferLength);
        }

        public static bool HidD_GetSerialNumberString(IntPtr hidDeviceObject, byte[] buffer, int bufferLength)
        {
            return Access.HidD_GetSerialNumberString(hidDeviceObject, buffer, bufferLength);
        }
    }
}

/*
 * Wraps one Windows HID device path for report-sized reads and writes through CreateFile, ReadFile
 * and WriteFile. The constructor opens a query-only handle just long enough to load the
 * attributes, the capabilities and the manufacturer, product and serial strings, then closes it.
 * Read and Write open a read/write handle on demand and size every transfer from the loaded
 * capabilities. They report I/O failures as null or false. The two timeouts decide whether that
 * handle is opened overlapped: any positive timeout switches to overlapped I/O with an event wait,
 * and changing the mode closes the handle so the next call reopens it with the matching flag.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID
{
    public class HidDevice : IDisposable
    {
        /// <summary>
        /// Empty for the placeholder built by the constructor; the finalizer tests this to skip
        /// disposal.
        /// </summary>
        private string devicePath;
        private string description;

        private string manufacturer;
        private string product;
        private string serialNumber;

        private HidDeviceAttributes deviceAttributes;
        private HidDeviceCapabilities deviceCapabilities;

        /// <summary>
        /// Read/write handle set by Open; IntPtr.Zero means closed, which is what IsOpen tests. The
        /// constructor's query handle is a separate local and is never stored here.
        /// </summary>
        private IntPtr handle;

        private int readTimeout = 0;
        private int writeTimeout = 0;

        /// <summary>
        /// True when either timeout is positive. OpenDeviceIO reads it to add the overlapped flag,
        /// so it must agree with the mode the current handle was opened in.
        /// </summary>
        private bool asyncMode = false;

        /// <summary>
        /// Only stringCompleteDescription reads this; Read and Write do not put it into the report
        /// bytes.
        /// </summary>
        public byte ReportID { get; set; }

        public HidDevice(string devicePath, string description)
        {
            this.devicePath = devicePath;
            this.description = description;
            this.handle = IntPtr.Zero;

            // A path is queried only when its characters at index 4 to 6 are "hid", as after the
            // \\?\ prefix of a device interface path, and the description is non-empty. Any other
            // non-empty path leaves Attributes, Capabilities and the strings null, and
            // HidDeviceIdentifier.Match then rejects the device.
            if (devicePath != string.Empty && (string.Compare(devicePath, 4, "hid", 0, 3) == 0) && description.Length > 0)
            {
                // Access None asks for no read or write rights, which is enough for the HidD_ and
                // HidP_ queries below. asyncMode is still false here, so this handle is not
                // overlapped.
                IntPtr h = OpenDeviceIO(NativeMethods.EFileAccess.None);

                LoadDeviceAttributes(h);
                LoadDeviceCapabilities(h);
                LoadDeviceStrings(h);

                // The query handle is closed here, so a new device starts with IsOpen false until
                // Open, Read or Write.
                NativeMethods.CloseHandle(h);
            }
            else if (devicePath == string.Empty)
            {
                // An empty path builds a placeholder with zeroed attributes and capabilities. Both
                // report lengths are therefore 0, so Read returns null and Write returns false
                // without any transfer.
                NativeMethods.HIDD_ATTRIBUTES attributes = new NativeMethods.HIDD_ATTRIBUTES();
                attributes.Size = Marshal.SizeOf(attributes);

                deviceAttributes = new HidDeviceAttributes(ref attributes);

                NativeMethods.HIDP_CAPS capabilities = new NativeMethods.HIDP_CAPS();

                deviceCapabilities = new HidDeviceCapabilities(ref capabilities);

                manufacturer = string.Empty;
                product = "no device";
                serialNumber = string.Empty;
            }
        }

        /// <summary>
        /// Skips disposal for the empty-path placeholder.
        /// </summary>
        ~HidDevice()
        {
            if (devicePath != string.Empty)
            {
                Dispose(false);
            }
        }

        /// <summary>
        /// Multi-line dump of identity, report lengths and I/O settings. It dereferences Attributes
        /// and Capabilities, so it needs them loaded.
        /// </summary>
        public string stringCompleteDescription()
        {
            return
                "DevicePath='" + devicePath + "'\n" +
                "Manufacturer='" + manufacturer + "'\n" +
                "Product='" + product + "'\n" +
                "SerialNumber='" + serialNumber + "'\n" +
                "ProductId='" + deviceAttributes.ProductHexId + "'\n" +
                "VendorId='" + deviceAttributes.VendorHexId + "'\n" +
                "ProductVersion='" + deviceAttributes.Version + "'\n" +
                "FeaturesReportBytesLength='" + deviceCapabilities.FeatureReportByteLength + "'\n" +
                "InputReportBytesLength='" + deviceCapabilities.InputReportByteLength + "'\n" +
                "OutputReportBytesLength='" + deviceCapabilities.OutputReportByteLength + "'\n" +
                "ReportID value='" + this.ReportID + "'\n" +
                "Usage='" + deviceCapabilities.Usage + "'\n" +
                "readTimeOut='" + readTimeout + "'\n" +
                "writeTimeOut='" + writeTimeout + "'\n" +
                "asynchrounousMode (0/1)='" + asyncMode.ToString() + "'";
        }

        public bool IsOpen
        {
            get { return handle != IntPtr.Zero; }
        }

        public string Description
        {
            get { return description; }
        }

        public HidDeviceCapabilities Capabilities
        {
            get { return deviceCapabilities; }
        }

        public HidDeviceAttributes Attributes
        {
            get { return deviceAttributes; }
        }

        public string DevicePath
        {
            get { return devicePath; }
        }
        public string Manufacturer
        {
            get { return manufacturer; }
        }

        public string Product
        {
            get { return product; }
        }

        public string SerialNumber
        {
            get { return serialNumber; }
        }

        public int ReadTimeout
        {
            get
            {
                return readTimeout;
            }
            set
            {
                // Negative values are ignored. The mode is recomputed from both timeouts, and a
                // change closes the handle because its overlapped flag was fixed when it was
                // opened; the next Read or Write reopens it. Example: with both timeouts at 0,
                // setting ReadTimeout to 500 flips asyncMode to true and closes the handle, and
                // setting WriteTimeout to 200 afterwards keeps it true and closes nothing.
                if (value >= 0)
                {
                    bool prev = asyncMode;
                    readTimeout = value;
                    asyncMode = readTimeout > 0 ? true : writeTimeout > 0 ? true : false;
                    if (prev != asyncMode)
                    {
                        Close();
                    }
                }
            }
        }

        public int WriteTimeout
        {
            get
            {
                return writeTimeout;
            }
            set
            {
                // Same rule as ReadTimeout: setting WriteTimeout back to 0 while ReadTimeout is
                // still positive leaves overlapped mode on.
                if (value >= 0)
                {
                    bool prev = asyncMode;
                    writeTimeout = value;
                    asyncMode = readTimeout > 0 ? true : writeTimeout > 0 ? true : false;
                    if (prev != asyncMode)
                    {
                        Close();
                    }
                }
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}, {2}, {3})", this.description,
                                deviceAttributes.VendorHexId, deviceAttributes.ProductHexId, deviceAttributes.Version);
        }

        /// <summary>
        /// Does nothing if the device is already open. Failures, including an invalid handle, are
        /// caught here and not rethrown, so callers see them only as IsOpen staying false.
        /// </summary>
        public void Open()
        {
            if (IsOpen)
            {
                return;
            }

            try
            {
                // The overlapped flag comes from the current asyncMode; see OpenDeviceIO.
                handle = OpenDeviceIO(NativeMethods.EFileAccess.GenericRead | NativeMethods.EFileAccess.GenericWrite);

                if (NativeMethods.Is_INVALID_HANDLE_VALUE(handle))
                {
                    throw new Win32Exception();
                }
            }
            catch (Exception)
            {
                if (handle != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CloseHandle(handle);
                    }
                    catch (Exception) { }
                    handle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Returns at once when the device is closed. Errors from CloseHandle are ignored and the
        /// handle is cleared either way, so a second call does nothing.
        /// </summary>
        public void Close()
        {
            if (!IsOpen)
            {
                return;
            }

            if (handle != IntPtr.Zero)
            {
                try
                {
                    NativeMethods.CloseHandle(handle);
                }
                catch (Exception) { }

                handle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns one whole input report of Capabilities.InputReportByteLength bytes, or null on
        /// zero length, short transfer, error or timeout. A successful read and each error path
        /// close the handle, so a later call opens it again. In overlapped mode, a timeout or a
        /// short transfer returns without closing the handle.
        /// </summary>
        public byte[] Read()
        {
            if (!IsOpen)
            {
                // Open does not throw. A failed open leaves the handle zero, and the ReadFile call
                // below then fails.
                Open();
            }
            int inputReportByteLength = deviceCapabilities.InputReportByteLength;
            if (inputReportByteLength <= 0)
            {
                return null;
            }

            if (asyncMode)
            {
                // OVERLAPPED and the buffer live in unmanaged memory because the OS may fill them
                // after ReadFile returns, and the garbage collector could move a managed array in
                // the meantime. The finally block frees both on every exit.
                IntPtr nativeOverlapped = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeMethods.OVERLAPPED)));
                IntPtr nativeBuffer = Marshal.AllocHGlobal(inputReportByteLength);
                try
                {
                    uint bytesTransfered;
                    int lastError;

                    NativeMethods.OVERLAPPED overlapped = new NativeMethods.OVERLAPPED();

                    // asyncMode can be on with readTimeout 0 when only WriteTimeout is positive.
                    // The read then waits without limit in GetOverlappedResult with bWait true.
                    if (readTimeout == 0)
                    {
                        // The zeroed OVERLAPPED has no event handle, so GetOverlappedResult waits
                        // on the file handle itself.
                        Marshal.StructureToPtr(overlapped, nativeOverlapped, false);

                        if (!NativeMethods.ReadFile(handle, nativeBuffer, (uint)inputReportByteLength, IntPtr.Zero, nativeOverlapped))
                        {
                            // ERROR_IO_PENDING only means the read was queued. Any other error
                            // throws into the catch, which closes the handle and returns null.
                            if ((lastError = Marshal.GetLastWin32Error()) != (int)NativeMethods.EWin32Error.ERROR_IO_PENDING) // (0x3E5) Overlapped I/O event is in progress.
                            {
                                DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: READ file error (ASYNC,overlapped) win32err={2})!", DateTime.Now, this.SerialNumber, lastError), lastError);
                                throw new Win32Exception(lastError);
                            }
                        }
                        if (!NativeMethods.GetOverlappedResult(handle, nativeOverlapped, out bytesTransfered, true))
                        {
                            lastError = Marshal.GetLastWin32Error();
                            DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: READ buffer error (ASYNC,overlapped) win32err={2})!", DateTime.Now, this.SerialNumber, lastError), lastError);
                            throw new Win32Exception();
                        }
                    }
                    else
                    {
                        using (ManualResetEvent mre = new ManualResetEvent(false))
                        {
                            // The event handle must be set before StructureToPtr, because the
                            // native OVERLAPPED is a copy and later changes to the managed struct
                            // would not reach it.
                            overlapped.EventHandle = mre.SafeWaitHandle.DangerousGetHandle();

                            Marshal.StructureToPtr(overlapped, nativeOverlapped, false);

                            if (!NativeMethods.ReadFile(handle, nativeBuffer, (uint)inputReportByteLength, IntPtr.Zero, nativeOverlapped))
                            {
                                // On this path a failed start is only logged, not thrown; the wait
                                // below decides the outcome.
                                if ((lastError = Marshal.GetLastWin32Error()) != (int)NativeMethods.EWin32Error.ERROR_IO_PENDING) // (0x3E5) Overlapped I/O event is in progress.
                                {
                                    DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: READ file error (ASYNC,tmo={2}) win32err={3})!", DateTime.Now, this.SerialNumber, this.readTimeout, lastError), lastError);
                                }
                            }

                            // Waits at most readTimeout milliseconds; for example, with 500 an
                            // idle device gives null after about half a second.
                            if (mre.WaitOne(readTimeout, false))
                            {
                                // bWait false is enough here because the event is already
                                // signalled.
                                if (!NativeMethods.GetOverlappedResult(handle, nativeOverlapped, out bytesTransfered, false))
                                {
                                    lastError = Marshal.GetLastWin32Error();
                                    DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: READ buffer error (ASYNC,tmo={2}) win32err={3})!", DateTime.Now, this.SerialNumber, this.readTimeout, lastError), lastError);
                                    throw new Win32Exception();
                                }
                            }
                            else
                            {
                                lastError = Marshal.GetLastWin32Error();
                                DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: READ timed out. WaitOne() failed to synchronize with thread (ASYNC,tmo={2} win32err={3})!", DateTime.Now, this.SerialNumber, this.readTimeout, lastError), lastError);

                                // CancelIo asks the OS to drop the read pending on this handle. If
                                // it fails, the catch closes the handle and returns null.
                                if (!NativeMethods.CancelIo(handle))
                                {
                                    lastError = Marshal.GetLastWin32Error();
                                    DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: READ canceling error (ASYNC,tmo={2}) win32err={3}!", DateTime.Now, this.SerialNumber, this.readTimeout, lastError), lastError);
                                    throw new Win32Exception();
                                }
                                return null;
                            }
                        }
                    }
                    // Only a transfer of exactly the report length counts; for a 65-byte report, a
                    // 64-byte transfer returns null.
                    if (bytesTransfered != inputReportByteLength)
                    {
                        return null;
                    }

                    // The native buffer is copied into a new managed array before finally frees
                    // it.
                    byte[] result = new byte[inputReportByteLength];
                    Marshal.Copy(nativeBuffer, result, 0, inputReportByteLength);

                    // The handle is closed after each successful read, so the next Read or Write
                    // reopens it.
                    Close();

                    return result;
                }
                catch
                {
                    Close();
                    return null;
                }
                finally
                {
                    if (nativeOverlapped != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeOverlapped);
                        nativeOverlapped = IntPtr.Zero;
                    }
                    if (nativeBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeBuffer);
                        nativeBuffer = IntPtr.Zero;
                    }
                }
            }
            else
            {
                try
                {
                    // On the synchronous path a managed array is passed directly, and ReadFile
                    // blocks with no timeout.
                    byte[] result = new byte[inputReportByteLength];
                    uint bytesTransfered;
                    if (!NativeMethods.ReadFile(handle, result, (uint)inputReportByteLength, out bytesTransfered, IntPtr.Zero))
                    {
                        int lastError = Marshal.GetLastWin32Error();
                        DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: read error (SYNC) win32err={2}!", DateTime.Now, this.SerialNumber, lastError), lastError);
                        throw new Win32Exception();
                    }

                    if (bytesTransfered == inputReportByteLength)
                    {
                        Close();
                        return result;
                    }
                    else
                    {
                        Close();
                        return null;
                    }
                }
                catch
                {
                    Close();
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends one output report of Capabilities.OutputReportByteLength bytes and returns true
        /// only when all of them were written; zero length, error or timeout give false. Unlike
        /// Read, it never closes the handle, which stays open until a Read, Close or Dispose.
        /// </summary>
        public bool Write(byte[] data)
        {
            if (!IsOpen)
            {
                Open();
            }

            int outputReportByteLength = deviceCapabilities.OutputReportByteLength;

            if (outputReportByteLength <= 0)
            {
                return false;
            }

            byte[] buffer;
            uint bufferLen = deviceCapabilities.OutputReportByteLength;
            // Shorter data is zero-padded to the report length; for example, 10 bytes in a 65-byte
            // report leaves bytes 10 to 64 zero. Equal or longer data is passed as is, and only
            // its first bufferLen bytes are sent.
            if (data.Length < bufferLen)
            {
                buffer = new byte[bufferLen];
                Array.Copy(data, 0, buffer, 0, data.Length < buffer.Length ? data.Length : buffer.Length);
            }
            else
            {
                buffer = data;
            }

            if (asyncMode)
            {
                // The native OVERLAPPED is freed in finally on every exit.
                IntPtr nativeOverlapped = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeMethods.OVERLAPPED)));

                try
                {
                    uint bytesWritten;
                    int lastError;

                    NativeMethods.OVERLAPPED overlapped = new NativeMethods.OVERLAPPED();

                    // writeTimeout 0 in overlapped mode means only ReadTimeout is positive, so the
                    // write waits without limit.
                    if (writeTimeout == 0)
                    {
                        Marshal.StructureToPtr(overlapped, nativeOverlapped, false);

                        if (!NativeMethods.WriteFile(handle, buffer, bufferLen, IntPtr.Zero, nativeOverlapped))
                        {
                            if ((lastError = Marshal.GetLastWin32Error()) != (int)NativeMethods.EWin32Error.ERROR_IO_PENDING)
                            {
                                DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: WRITE Win32 write error ! (ASYNC,TMO=0) win32err={2}!", DateTime.Now, this.SerialNumber, lastError), lastError);
                                throw new Win32Exception(lastError);
                            }
                        }

                        if (!NativeMethods.GetOverlappedResult(handle, nativeOverlapped, out bytesWritten, true))
                        {
                            lastError = Marshal.GetLastWin32Error();
                            DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: WRITE Wait error on write (ASYNC, TMO=0) win32err={2}!", DateTime.Now, this.SerialNumber, lastError), lastError);
                            throw new Win32Exception();
                        }
                    }
                    else
                    {
                        using (ManualResetEvent mre = new ManualResetEvent(false))
                        {
                            // As in Read, the event handle goes into the struct before it is
                            // copied to native memory.
                            overlapped.EventHandle = mre.SafeWaitHandle.DangerousGetHandle();
                            Marshal.StructureToPtr(overlapped, nativeOverlapped, false);
                            if (!NativeMethods.WriteFile(handle, buffer, bufferLen, IntPtr.Zero, nativeOverlapped))
                            {
                                if ((lastError = Marshal.GetLastWin32Error()) != (int)NativeMethods.EWin32Error.ERROR_IO_PENDING)
                                {
                                    DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: WRITE Win32 write error ! (ASYNC,TMO={2}) win32err={3}!", DateTime.Now, this.SerialNumber, writeTimeout, lastError), lastError);
                                    throw new Win32Exception(lastError);
                                }
                            }

                            // On timeout the pending write is cancelled and false is returned; the
                            // handle stays open.
                            if (mre.WaitOne(writeTimeout, false))
                            {
                                if (!NativeMethods.GetOverlappedResult(handle, nativeOverlapped, out bytesWritten, false))
                                {
                                    lastError = Marshal.GetLastWin32Error();
                                    DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: WRITE write failed (ASYNC,TMO={2}) win32err={3}!", DateTime.Now, this.SerialNumber, writeTimeout, lastError), lastError);
                                    throw new Win32Exception();
                                }
                            }
                            else
                            {
                                if (!NativeMethods.CancelIo(handle))
                                {
                                    lastError = Marshal.GetLastWin32Error();
                                    DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: Canceling IO WRITE failed (ASYNC,TMO={2}) win32err={3}!", DateTime.Now, this.SerialNumber, writeTimeout, lastError), lastError);
                                    throw new Win32Exception();
                                }
                                return false;
                            }
                        }
                    }

                    // A partial write counts as failure.
                    return bytesWritten == bufferLen;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    if (nativeOverlapped != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeOverlapped);
                    }
                }
            }
            else
            {
                // On the synchronous path WriteFile blocks with no timeout.
                try
                {
                    uint bytesWritten;
                    if (!NativeMethods.WriteFile(handle, buffer, bufferLen, out bytesWritten, IntPtr.Zero))
                    {
                        int lastError = Marshal.GetLastWin32Error();
                        DebugWin32ErrorCode(string.Format(CultureInfo.InvariantCulture, "[{0}] / {1} HID: WRITE timeout! (SYNC) win32err={2}!", DateTime.Now, this.SerialNumber, lastError), lastError);
                        throw new Win32Exception();
                    }
                    return bytesWritten == bufferLen;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// disposing is not consulted: calls from Dispose and from the finalizer both just close
        /// the handle if it is open.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (handle != IntPtr.Zero)
            {
                DisposeAndClose();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Calls DisposeAndClose without the handle check in Dispose(bool), so an override of
        /// DisposeAndClose runs even when the device is closed. It also suppresses finalization.
        /// </summary>
        public void ForceClose()
        {
            DisposeAndClose();
            GC.SuppressFinalize(this);
        }

        protected virtual void DisposeAndClose()
        {
            if (IsOpen)
            {
                Close();
            }
        }

        #endregion

        /// <summary>
        /// Returns the byte length of a UTF-16LE string by scanning code-unit pairs for the first
        /// 00 00 at an even offset. Example: "AB" stored as 41 00 42 00 00 00 gives 4, which
        /// Encoding.Unicode decodes as 2 characters.
        /// </summary>
        private static int GetStrLen(byte[] buffer)
        {
            int i = 0;
            for (; i < buffer.Length; i += 2)
            {
                if (buffer[i] == 0 && buffer[i + 1] == 0)
                {
                    break;
                }
            }
            return i;
        }

        private void DebugWin32ErrorCode(string displayString, int errCode)
        {
            switch (errCode)
            {
                case  005: /* ERROR_ACCESS_DENIED       */
                case  029: /* ERROR_WRITE_FAULT         */
                case  030: /* ERROR_READ_FAULT          */
                case  031 :/* ERROR_GEN_FAILURE         */
                case  995: /* ERROR_OPERATION_ABORTED   */
                case  996: /* ERROR_IO_INCOMPLETE       */
                case  997: /* ERROR_IO_PENDING          */   
                case  1117:/*  ERROR_IO_DEVICE           */
                case 1167:/* ERROR_DEVICE_NOT_CONNECTED*/
                case 1168: /* ERROR_NOT_FOUND           */
                    break;
            }
        }

        /// <summary>
        /// Size is set before the call, as HidD_GetAttributes expects. The call's result is not
        /// checked, so a failure leaves the zeroed attributes in place.
        /// </summary>
        private void LoadDeviceAttributes(IntPtr h)
        {
            NativeMethods.HIDD_ATTRIBUTES attributes = new NativeMethods.HIDD_ATTRIBUTES();
            attributes.Size = Marshal.SizeOf(attributes);

            NativeMethods.HidD_GetAttributes(h, ref attributes);

            deviceAttributes = new HidDeviceAttributes(ref attributes);
        }

        /// <summary>
        /// The preparsed data is freed right after HidP_GetCaps reads it. If it cannot be obtained,
        /// the capabilities stay zeroed, so both report lengths are 0, Read returns null and Write
        /// returns false.
        /// </summary>
        private void LoadDeviceCapabilities(IntPtr h)
        {
            NativeMethods.HIDP_CAPS capabilities = new NativeMethods.HIDP_CAPS();
            IntPtr ptrToPreparsedData = IntPtr.Zero;

            if (NativeMethods.HidD_GetPreparsedData(h, ref ptrToPreparsedData))
            {
                NativeMethods.HidP_GetCaps(ptrToPreparsedData, ref capabilities);
                NativeMethods.HidD_FreePreparsedData(ptrToPreparsedData);
            }

            deviceCapabilities = new HidDeviceCapabilities(ref capabilities);
        }

        /// <summary>
        /// Each string gets up to 4 attempts through a reused 255-byte buffer and falls back to
        /// empty. All three strings are therefore non-null afterwards, which
        /// HidDeviceIdentifier.Match requires for Manufacturer and Product.
        /// </summary>
        private void LoadDeviceStrings(IntPtr h)
        {
            byte[] buffer = new byte[255];
            int i;
            int maxtry = 4;
            bool done = false;

            for (i = 0; i < maxtry && !done; i++)
            {
                if (NativeMethods.HidD_GetManufacturerString(h, buffer, buffer.Length))
                {
                    manufacturer = System.Text.Encoding.Unicode.GetString(buffer, 0, GetStrLen(buffer));
                    done = true;
                }
            }

            // The loop runs out only while done is false, so this is the fallback after all
            // attempts failed.
            if (i >= maxtry & !done)
            {
                manufacturer = string.Empty;
            }

            done = false;
            for (i = 0; i < maxtry && !done; i++)
            {
                if (NativeMethods.HidD_GetProductString(h, buffer, buffer.Length))
                {
                    product = System.Text.Encoding.Unicode.GetString(buffer, 0, GetStrLen(buffer));
                    done = true;
                }
                // The 150 ms pause runs after every attempt, including a successful one, so
                // loading the product string takes between 150 and 600 ms.
                Thread.Sleep(150);
            }

            if (i >= maxtry & !done)
            {
                product = string.Empty;
            }

            done = false;
            for (i = 0; i < maxtry && !done; i++)
            {
                if (NativeMethods.HidD_GetSerialNumberString(h, buffer, buffer.Length))
                {
                    serialNumber = System.Text.Encoding.Unicode.GetString(buffer, 0, GetStrLen(buffer));
                    done = true;
                }
            }

            if (i >= maxtry & !done)
            {
                serialNumber = string.Empty;
            }
        }

        /// <summary>
        /// Opens devicePath with shared read and write so other handles to the device can coexist,
        /// and makes the handle inheritable. The overlapped attribute follows asyncMode at call
        /// time, which is why the timeout setters close the handle when the mode flips.
        /// </summary>
        private IntPtr OpenDeviceIO(NativeMethods.EFileAccess deviceAccess)
        {
            NativeMethods.SECURITY_ATTRIBUTES security = new NativeMethods.SECURITY_ATTRIBUTES();
            security.lpSecurityDescriptor = IntPtr.Zero;
            security.bInheritHandle = 1;
            security.nLength = (uint)Marshal.SizeOf(security);

            return NativeMethods.CreateFile(devicePath, deviceAccess, NativeMethods.EFileShare.Read | NativeMethods.EFileShare.Write, ref security, NativeMethods.ECreationDisposition.OpenExisting, (NativeMethods.EFileAttributes)(asyncMode ? (uint)NativeMethods.EFileAttributes.Overlapped : 0), IntPtr.Zero);
        }
    }
}

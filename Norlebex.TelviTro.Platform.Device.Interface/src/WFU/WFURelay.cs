/*
 * Tunnels WFU requests to a remote receiver through a WAPLink HID device so that its firmware can
 * be read, written and replaced. Each WFU request frame is wrapped in a RelayWFUReq report, and
 * the RelayWFUCfm read back carries whatever WFU replies the relay holds. Relay(frames) first
 * drains stale replies, then sends up to three frames and polls until as many replies as frames
 * have arrived. The public operations each set the shared SleepingTime and PollingTimeout before
 * relaying, so those fields always hold the values of the last operation called. Upgrade chains
 * checksum, bug fix, unlock, erase, set address, pipelined write, lock, checksum and execute, and
 * the pipelined write shares the WriteReqs and NumberOfWrite state.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types;
using ControlCommand = Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol.ControlCommand;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU
{
    /// <summary>
    /// Handles the WFU protocol using WAPLink as relay.
    /// </summary>
    public class WFURelay
    {
        /// <summary>
        /// Batch limit for one relay exchange: Relay(frames) returns null above it, WFUTransport
        /// throws above it, and SendAllWriteReqs cuts the write list into batches of this size.
        /// </summary>
        private const Int32 MaxFramesToSend = 3; // Should max be 4, 5 frames to send seem to be a problem for WAPLink ?

        /// <summary>
        /// Attempt limit for each retried step of Upgrade, and the limit on consecutive failed
        /// chunks in the chunked WriteData.
        /// </summary>
        private const Int32 MaxAttempts = 10;
        /// <summary>
        /// Used three ways: as the number of extra start tries in StartWFURemote, as the depth at
        /// which SendWriteReqs stops resending, and as the polling timeout in milliseconds set by
        /// the single-chunk WriteData.
        /// </summary>
        private const Int32 MaxNumberOfTry = 50;
        /// <summary>
        /// Number of Poll(false) calls Relay makes after the first transport reply when the reply
        /// count does not yet match the frame count.
        /// </summary>
        private const Int32 MaxNumberOfPollingRetries = 5;

        /// <summary>
        /// Supplies HidDevice, Id and CrcCheck; every exchange here writes exactly one report and
        /// then reads exactly one report.
        /// </summary>
        private IWAPlinkBaseClass Device { get; set; }

        private Byte _readBufferSize = 20; // if bigger than 20, then fw in receiver crash and silicon lab have to be plugged out and replugged in
        private Byte ReadBufferSize
        {
            get
            {
                return _readBufferSize;
            }
            set
            {
                // Clamps to 20, so assigning 32 stores 20 while 12 is kept. ReadData uses this
                // value as its chunk size and maximum read length.
                _readBufferSize = (value > 20) ? (byte)20 : (byte)value;
            }
        }

        private Byte _writeBufferSize = 24;  // if bigger than 24, then fw in receiver crash and silicon lab have to be plugged out and replugged in
        private Byte WriteBufferSize
        {
            get
            {
                return _writeBufferSize;
            }
            set
            {
                // Clamps to 24 in the same way; the write paths use this value as their chunk size
                // and truncation limit.
                _writeBufferSize = (value > 24) ? (byte)24 : (byte)value;
            }
        }

        /// <summary>
        /// Milliseconds slept after each transport call inside Poll. Every public operation
        /// overwrites it before relaying.
        /// </summary>
        private Int32 _sleepingTime = 5;
        private Int32 SleepingTime
        {
            get
            {
                return _sleepingTime;
            }
            set
            {
                _sleepingTime = value;
            }
        }

        /// <summary>
        /// Milliseconds after which Poll(false) stops waiting for a reply; Poll(true) ignores it.
        /// </summary>
        private Int32 _pollingTimeout = 500;
        private Int32 PollingTimeout
        {
            get
            {
                return _pollingTimeout;
            }
            set
            {
                _pollingTimeout = value;
            }
        }

        /// <summary>
        /// Write requests built by WriteDataToList and consumed by SendAllWriteReqs. Each
        /// WriteDataPipelining call replaces the list, so WriteDataToList needs that call first.
        /// </summary>
        private IList<WriteReq> WriteReqs { get; set; }
        /// <summary>
        /// Resend depth of the current write batch. SendAllWriteReqs resets it to 0 per batch,
        /// SendWriteReqs increments it on each attempt, and it is passed to Relay as the retry
        /// level.
        /// </summary>
        private Int32 NumberOfWrite { get; set; }
        /// <summary>
        /// Only Start, StartWFURemote, Stop and ForcesRelayStatus assign this flag; the relay
        /// operations do not check it.
        /// </summary>
        private Boolean RelayStarted { get; set; }

        /// <summary>
        /// Overrides the flag locally without sending anything to the device.
        /// </summary>
        public void ForcesRelayStatus(Boolean started)
        {
            RelayStarted = started;
        }

        public WFURelay(IWAPlinkBaseClass dev)
        {
            Device = dev;
        }

        ~WFURelay()
        {
        }

        #region Private methods
        /// <summary>
        /// Returns null for null input or more than MaxFramesToSend frames; otherwise returns every
        /// reply collected, which may be empty or hold fewer or more replies than frames were sent.
        /// </summary>
        private Byte[][] Relay(Byte[][] frames, Int32 currentNbOfRetries)
        {
            List<Byte[]> temp = new List<Byte[]>();

            Int32 count = 0;
            if (frames == null || frames.Length > MaxFramesToSend) { return null; }

            // Drains replies left from earlier exchanges so they are not counted as answers to
            // these frames. Poll(true) keeps sending empty relay requests until one comes back
            // with no frames.
            Poll(true); // Flush the relay of any suspended WFU message
            foreach (Byte[] frame in frames)
            {
                DisplayFrame(frame, true, currentNbOfRetries);
            }

            try
            {
                // WFUTransport returns null on any write, read or confirmation failure.
                // AddRange(null) then throws ArgumentNullException, which is swallowed so a failed
                // send simply falls through to polling with nothing collected.
                temp.AddRange(WFUTransport(frames));
            }
            catch (ArgumentNullException) { }
            finally
            {
                // Polls until the reply count equals the frame count exactly, for at most five
                // polls. Example: three frames are sent and the transport returns one reply; a
                // first poll that adds two more gives three, and the loop stops.
                while (count < MaxNumberOfPollingRetries && temp.Count != frames.Length)
                {
                    try
                    {
                        // A timed-out poll returns null and throws inside AddRange. The finally
                        // block still counts that attempt, so a reply that never comes costs at
                        // most five polls.
                        temp.AddRange(Poll(false));
                    }
                    catch (ArgumentNullException) { }
                    finally
                    {
                        count++;
                    }
                }
            }

            foreach (Byte[] frame in temp)
            {
                DisplayFrame(frame, false, currentNbOfRetries);
            }

            // Callers must check the length themselves, because a short or long reply set is still
            // returned as a non-null array.
            return temp.ToArray();
        }

        /// <summary>
        /// Sends one frame and returns the first reply that confirms the request named by
        /// waitedConfirmation (its command code plus one), or null. For ExecuteReq no reply is looked for and null is always returned, because the
        /// receiver jumps to the new firmware.
        /// </summary>
        private Byte[] Relay(Byte[] frame, ControlCommand waitedConfirmation)
        {
            // Then we only accept responses that correspond to our request => else just check received frame and ignore it...

            Byte[][] frames = new Byte[][] { frame };
            // Single frames are always sent at retry level 0, which only affects the indentation
            // in DisplayFrame.
            Byte[][] recv = Relay(frames, 0);
            // An empty result means that neither the transport reply nor any of the polls brought
            // a frame back.
            if (recv == null || recv.Length == 0) { return null; } // Not a WFU frame...

            if (waitedConfirmation != ControlCommand.ExecuteReq)
            {
                foreach (Byte[] receivedFrame in recv)
                {
                    GenericCommandCfm cfm = new GenericCommandCfm(receivedFrame);
                    // Every reply is parsed as a generic confirmation, and the first whose command
                    // equals the request code plus one is returned. Any other replies in the same
                    // batch, such as late answers to earlier requests, are dropped.
                    if (cfm.Command == waitedConfirmation + 1) { return receivedFrame; }
                }
            }

            return null; // Frame not found...
        }

        /// <summary>
        /// Builds a trace line: "&gt;&gt;" for sent frames, "&lt;&lt;" for received ones, one space
        /// per retry level, then the frame bytes in hex. For example, a received frame at level 2
        /// begins "&lt;&lt;" followed by two spaces. The built string is kept in a local only.
        /// </summary>
        private static void DisplayFrame(Byte[] frameToDisplay, Boolean bSendingOp, Int32 levelOfRetry)
        {
            StringBuilder sb = new StringBuilder();
            if (bSendingOp) { sb.Append(">>"); }
            else { sb.Append("<<"); }

            // Append spaces (indentation) to format the display
            StringBuilder sb2;

            if (bSendingOp)
            {
                sb2 = new StringBuilder();
                for (Int32 count = 0; count < levelOfRetry; count++)
                {
                    sb2.Append(" ");
                }
                sb.Append(sb2);

                Int32 counter = 0;
                foreach (Byte b in frameToDisplay)
                {
                    counter++;
                    // For sent frames, the bytes from the ninth one onward are printed first;
                    // counter is 1-based, so the test starts at index 8.
                    if (counter >= 9) { sb.AppendFormat("{0:X2} ", b); }
                }
            }

            sb2 = new StringBuilder();
            for (Int32 count = 0; count < levelOfRetry; count++)
            {
                sb2.Append(" ");
            }
            sb.Append(sb2);

            Int32 counter2 = 0;
            foreach (Byte b in frameToDisplay)
            {
                counter2++;
                // Puts " : " before the ninth byte, which separates the first eight bytes from the
                // rest of the frame.
                if (counter2 == 9) { sb.Append(" : "); }
                sb.AppendFormat("{0:X2} ", b);
            }
        }

        /// <summary>
        /// An empty frame array makes a relay request with FrameCount 0, which only collects
        /// replies the relay is holding.
        /// </summary>
        private Byte[][] Poll(Boolean flush)
        {
            // Flush data in USB buffer...
            Byte[][] dataToSend = new Byte[][] { };
            Byte[][] frames = null;

            DateTime start = DateTime.Now;

            // Repeats until a non-empty reply set arrives or PollingTimeout elapses, then returns
            // the last result, which may be null or empty. With SleepingTime 5 and PollingTimeout
            // 500, there are about 100 calls at most, and fewer because each transport call takes
            // time too.
            if (flush == false) // Developper poll !
            {
                do
                {
                    frames = WFUTransport(dataToSend);
                    Thread.Sleep(SleepingTime);

                    if (frames != null && frames.Length != 0) { break; }

                    TimeSpan span = DateTime.Now - start;
                    // Elapsed time counts both transport time and sleeps. A timeout of 0, as set
                    // by Execute, allows exactly one transport call per poll.
                    if (span.TotalMilliseconds >= PollingTimeout) { break; }
                } while (true);

                return frames;
            }
            else // Device poll
            {
                // Flush mode has no timeout. It stops at the first null or empty reply and always
                // returns null, so a relay that keeps producing frames holds the caller here.
                do
                {
                    frames = WFUTransport(dataToSend);
                    Thread.Sleep(SleepingTime);
                } while (frames != null && frames.Length != 0);

                return null;
            }
        }

        /// <summary>
        /// One HID round trip: a relay request carrying up to three frames, then one confirmation
        /// read.
        /// </summary>
        private Byte[][] WFUTransport(Byte[][] framesToTransport)
        {
            // Rejects more than MaxFramesToSend frames by throwing instead of returning null.
            if (framesToTransport.Length > MaxFramesToSend)
            {
                throw new System.Exception(String.Format(CultureInfo.InvariantCulture, "Too many frames to send({})", framesToTransport.Length));
            }

            // FrameCount is the array length converted to a byte, from 0 to 3 here; 0 is the
            // polling case.
            RelayWFUReq req = new RelayWFUReq(Device.HidDevice, Device.Id)
            {
                FrameCount = Convert.ToByte(framesToTransport.Length),
                Frames = framesToTransport
            };

            // Failures return null rather than throwing, so callers cannot tell a failed exchange
            // from an exchange that carried no frames.
            if (Device.HidDevice.Write(req.GetReportData()) == false) { return null; }

            Byte[] recv = Device.HidDevice.Read();
            if (recv == null) { return null; }

            RelayWFUCfm cfm = new RelayWFUCfm(recv, false);

            // Only status 0x01 on a valid, non-error confirmation is accepted; each failing
            // condition is logged separately.
            if (cfm.IsError == true || cfm.IsValid == false || cfm.Status != 0x01)
            {
                if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                if (cfm.Status != 0x01) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.Status != 0x01)"); }
                return null;
            }

            System.Diagnostics.Debug.WriteLine("WFURelay.WFUTransport() previous frame GOOD END");

            // The WFU frames the relay carried back, possibly none.
            return cfm.Frames;
        }
        #endregion

        public Boolean IsRelayStarted()
        {
            return RelayStarted;
        }

        /// <summary>
        /// Throws when the request cannot be written or no confirmation is read. Otherwise it
        /// returns false for an invalid or error confirmation, and true only for status 1 or 5.
        /// </summary>
        public Boolean Start()
        {
            StartWFUReq req = new StartWFUReq(Device.HidDevice, Device.Id);
            if (Device.HidDevice.Write(req.GetReportData()) == false) { throw new System.Exception("Can't start the WFU relay ! The start request was not written."); }

            Byte[] recv = Device.HidDevice.Read();
            if (recv == null) { throw new System.Exception("Can't start the WFU relay ! The start confirmation was not read."); }

            StartWFUCfm cfm = new StartWFUCfm(recv, Device.CrcCheck);
            RelayStarted = (cfm != null && cfm.IsValid && !cfm.IsError && (cfm.Status == 1 || cfm.Status == 5));

            if (RelayStarted == false) { System.Diagnostics.Debug.WriteLine("Fonction FN RING*** WFURelay.Start() RelayStarted == false"); }

            System.Diagnostics.Debug.WriteLine("WFURelay.Start() GOOD END");

            return RelayStarted;
        }

        /// <summary>
        /// Makes one attempt, then up to MaxNumberOfTry more with a 500 ms pause before each read,
        /// accepting only status 1. The worst case is about 25 s of sleeping. A write or read
        /// failure on any try throws instead of retrying.
        /// </summary>
        public Boolean StartWFURemote()
        {
            StartRemoteWFUReq req = new StartRemoteWFUReq(Device.HidDevice, Device.Id);
            if (Device.HidDevice.Write(req.GetReportData()) == false) { throw new System.Exception("WFURelay.StartWFURemote() *ERR* can't start the WFU relay in remote ! The start request was not written."); }

            Byte[] recv = Device.HidDevice.Read();
            if (recv == null) { throw new System.Exception("Can't start the WFU relay ! The start confirmation was not read."); }

            StartRemoteWFUCfm cfm = new StartRemoteWFUCfm(recv, Device.CrcCheck);
            RelayStarted = (cfm != null && cfm.IsValid && !cfm.IsError && cfm.Status == 1);

            if (RelayStarted == false) // attempt again
            {
                for (Int32 times = 1; times <= MaxNumberOfTry && RelayStarted == false; times++)
                {
                    new StartRemoteWFUReq(Device.HidDevice, Device.Id);
                    // Every retry writes the report data of the first request object again.
                    if (Device.HidDevice.Write(req.GetReportData()) == false)
                    {
                        throw new System.Exception("WFURelay.StartWFURemote() *ERR* Can't start the WFU relay in remote ! The start request was not written.");
                    }

                    Thread.Sleep(500); // let's time to take effect

                    Byte[] recv2 = Device.HidDevice.Read();
                    if (recv2 == null) { throw new System.Exception("Can't start the WFU relay ! The start confirmation was not read."); }

                    StartRemoteWFUCfm cfm2 = new StartRemoteWFUCfm(recv2, Device.CrcCheck);
                    RelayStarted = (cfm2 != null && cfm2.IsValid && !cfm2.IsError && cfm2.Status == 1);

                    if (RelayStarted == false)
                    { 
                        // The status values are only logged, and the loop continues whatever the
                        // status.
                        if (cfm2.Status == 0)
                        {
                            System.Diagnostics.Debug.WriteLine("FN*ERR*: WFURelay.StartWFURemote() Cfm2.Status == 0");
                        }
                        else if (cfm2.Status == 1)
                        {
                            System.Diagnostics.Debug.WriteLine("FN*ERR*: WFURelay.StartWFURemote() Cfm2.Status == 1 non entendu sur board/programmer, what's up??!");
                        }
                        else if (cfm2.Status == 3)
                        {
                            System.Diagnostics.Debug.WriteLine("FN*ERR*: WFURelay.StartWFURemote() has received Error = undefined description do anything with this !?");
                        }

                    }
                } // for about 50 tries
            }

            if (RelayStarted == false) { System.Diagnostics.Debug.WriteLine("Fonction FN RING*** WFURelay.StartRemote() RelayStarted == false"); }

            System.Diagnostics.Debug.WriteLine("WFURelay.StartRemote() GOOD END");
            return RelayStarted;
        }

        /// <summary>
        /// RelayStarted stays true when the confirmation is invalid, is an error, or has a status
        /// other than 1 or 6. The method returns its negation, so true means stopped.
        /// </summary>
        public Boolean Stop()
        {
            StopWFUReq req = new StopWFUReq(Device.HidDevice, Device.Id);
            if (Device.HidDevice.Write(req.GetReportData()) == false) { throw new System.Exception("Can't stop the WFU relay ! The start request was not written."); }

            Byte[] recv = Device.HidDevice.Read();
            if (recv == null) { throw new System.Exception("Can't stop the WFU relay ! The stop confirmation was not read."); }

            StopWFUCfm cfm = new StopWFUCfm(recv, Device.CrcCheck);
            RelayStarted = (cfm == null || cfm.IsValid == false || cfm.IsError == true || (cfm.Status != 1 && cfm.Status != 6));

            if (RelayStarted == false) { System.Diagnostics.Debug.WriteLine("Fonction FN RING*** WFURelay.Stop() RelayStarted == false"); }

            System.Diagnostics.Debug.WriteLine("WFURelay.Stop() GOOD END");

            // The 3.5 s pause happens on both outcomes, before the result is returned.
            System.Threading.Thread.Sleep(3500);
            return !RelayStarted;
        }

        /// <summary>
        /// Returns null when no matching reply arrives, when the confirmation is invalid or has a
        /// nonzero result code, or when the reported unique ID is 0.
        /// </summary>
        public StatusInfo GetStatusInfo()
        {
            StatusInfoReq req = new StatusInfoReq();

            SleepingTime = 5;
            PollingTimeout = 500;

            Byte[] recv = Relay(req.GetReportData(), ControlCommand.StatusInfoReq);
            if (recv == null) { return null; }

            StatusInfoCfm cfm = new StatusInfoCfm(recv);
            if (cfm.IsError == true || cfm.IsValid == false || cfm.ResultOfLastStatusInfoRequest != 0)
            {
                if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                if (cfm.ResultOfLastStatusInfoRequest != 0) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.ResultOfLastStatusInfoRequest != 0)"); }
                if (cfm.ResultOfLastStatusInfoRequest == 0xFF) { System.Diagnostics.Debug.WriteLine("FN*ERR*: WFU length error"); }
                if (cfm.ResultOfLastStatusInfoRequest == 0xEE) { System.Diagnostics.Debug.WriteLine("FN*ERR*: WFU invalid frame error"); }
                if (cfm.ResultOfLastStatusInfoRequest == 0x80) { System.Diagnostics.Debug.WriteLine("FN*ERR*: WFU frame size too big for send queue"); }
                return null;
            }

            System.Diagnostics.Debug.WriteLine("WFURelay.GetStatusInfo() GOOD END");

            System.Diagnostics.Debug.WriteLine("WFURelay.GetStatusInfo() cfm.DeviceUniqueID = " + cfm.DeviceUniqueID);
            // An ID of 0 is treated the same as having no status.
            if (cfm.DeviceUniqueID == 0) { return null; }

            return cfm.GetStatusInfo();
        }

        /// <summary>
        /// The request carries a fixed magic number. The method returns true only for a valid
        /// confirmation whose result is 0, and false for no reply or any failure.
        /// </summary>
        public Boolean Unlock()
        {
            UnlockReq req = new UnlockReq
            {
                MagicNumber = 0x00C25E0A
            };

            SleepingTime = 5;
            PollingTimeout = 500;

            Byte[] recv = Relay(req.GetReportData(), ControlCommand.UnlockReq);
            if (recv == null) { return false; }

            UnlockCfm cfm = new UnlockCfm(recv);
            if (cfm.IsError == true || cfm.IsValid == false || cfm.ResultOfLastUnlockRequest != 0)
            {
                if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                if (cfm.ResultOfLastUnlockRequest != 0) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.ResultOfLastUnlockRequest != 0)"); }
                return false;
            }

            System.Diagnostics.Debug.WriteLine("WFURelay.Unlock() GOOD END");     // unlock of WA30 flash OK

            return true;
        }

        /// <summary>
        /// Same pattern as Unlock: true only for a valid confirmation with result 0.
        /// </summary>
        public Boolean Lock()
        {
            LockReq req = new LockReq();

            SleepingTime = 5;
            PollingTimeout = 500;

            Byte[] recv = Relay(req.GetReportData(), ControlCommand.LockReq);
            if (recv == null) { return false; }

            LockCfm cfm = new LockCfm(recv);
            if (cfm.IsError == true || cfm.IsValid == false || cfm.ResultOfLastLockReq != 0)
            {
                if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                if (cfm.ResultOfLastLockReq != 0) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.ResultOfLastLockReq != 0)"); }
                return false;
            }

            System.Diagnostics.Debug.WriteLine("WFURelay.Lock() GOOD END");

            return true;
        }

        /// <summary>
        /// Sends the address as given; true only for a valid confirmation with result 0.
        /// </summary>
        public Boolean SetFlashAddress(UInt32 startAddress)
        {
            SetFlashAddrReq req = new SetFlashAddrReq
            {
                Address = startAddress
            };

            SleepingTime = 5;
            PollingTimeout = 500;

            Byte[] recv = Relay(req.GetReportData(), ControlCommand.SetFlashAddrReq);
            if (recv == null) { return false; }

            SetFlashAddrCfm cfm = new SetFlashAddrCfm(recv);
            if (cfm.IsError == true || cfm.IsValid == false || cfm.ResultOfLastSetFlashAddrReq != 0)
            {
                if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                if (cfm.ResultOfLastSetFlashAddrReq != 0) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.ResultOfLastSetFlashAddrReq != 0)"); }
                return false;
            }

            System.Diagnostics.Debug.WriteLine("WFURelay.SetFlashAddress() GOOD END");

            return true;
        }

        /// <summary>
        /// Fix PML Clock In Receivers by writing a single byte 0x01 at the PML clock address.
        /// </summary>
        public Boolean FixPMLClockInWFU()
        {
            Byte[] forcingZeroToDisableClock = new Byte[] { 0x01 };
            UInt32 enablingPMLAddress = 0x02;
            // WriteData returns the confirmed byte count, so true here means that the one byte was
            // confirmed.
            return (WriteData(enablingPMLAddress, forcingZeroToDisableClock) != 0);
        }

        /// <summary>
        /// Returns true only for a valid confirmation with result 0, using a longer 8 ms poll sleep
        /// than most operations.
        /// </summary>
        public Boolean EraseFlash(UInt32 startAddress, UInt32 eraseLength = 0)
        {
            EraseReq req = new EraseReq
            {
                Address = startAddress
            };

            // The length is sent in 4-byte units with integer division: 100 becomes 25, 6 becomes
            // 1, and 3 becomes 0. A length of 0 is passed through unchanged, which is what Upgrade
            // sends.
            if (eraseLength != 0) { req.EraseLength = eraseLength / 4; }
            else { req.EraseLength = 0; }

            SleepingTime = 8;
            PollingTimeout = 500;

            Byte[] recv = Relay(req.GetReportData(), ControlCommand.EraseReq);
            if (recv == null) { return false; }

            EraseCfm cfm = new EraseCfm(recv);
            if (cfm.IsError == true || cfm.IsValid == false || cfm.ResultOfLastEraseReq != 0)
            {
                if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                if (cfm.ResultOfLastEraseReq != 0) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.ResultOfLastEraseReq != 0)"); }
                return false;
            }

            System.Diagnostics.Debug.WriteLine("WFURelay.EraseFlash() GOOD END");

            return true;
        }

        /// <summary>
        /// Single-chunk read. Returns null for a zero address or length, for no reply, or for a
        /// failed confirmation. Longer requests are cut to ReadBufferSize, so asking for 30 reads
        /// 20. Callers must check the returned length.
        /// </summary>
        public Byte[] ReadData(UInt32 startAddress, Byte readLength)
        {
            if (startAddress == 0 || readLength == 0) { return null; }

            ReadReq req = new ReadReq { Address = startAddress, ReadLength = (readLength > ReadBufferSize) ? ReadBufferSize : readLength };

            // Reads use a short 1 ms sleep and a 100 ms poll timeout.
            SleepingTime = 1;
            PollingTimeout = 100;

            Byte[] recv = Relay(req.GetReportData(), ControlCommand.ReadReq);
            if (recv == null) { return null; }

            ReadCfm cfm = new ReadCfm(recv);
            if (cfm.IsError == true || cfm.IsValid == false || cfm.ResultOfLastReadReq != 0)
            {
                if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                if (cfm.ResultOfLastReadReq != 0) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.ResultOfLastReadReq != 0)"); }
                return null;
            }
            System.Diagnostics.Debug.WriteLine("WFURelay.ReadData() GOOD END");

            return cfm.ReadData;
        }

        /// <summary>
        /// Reads in chunks of ReadBufferSize and advances the address by the byte count. Example: a
        /// length of 45 at address A reads 20 at A, 20 at A+20, then 5 at A+40. After two failures
        /// in a row it stops and still returns the buffer, with the unread tail left zero.
        /// </summary>
        public Byte[] ReadData(UInt32 startAddress, UInt32 readLength, WFUProgressCallback callbackProcedure)
        {
            if (startAddress == 0 || readLength == 0) { return null; }

            Byte[] output = new Byte[(Int32)readLength];
            UInt32 currentAddress = startAddress;
            UInt32 index = 0;

            Byte bsize = 0;   
            Int32 errorCount = 0;

            try
            {
                // errorCount is reset after each good chunk, so a chunk is tried at most twice
                // before the loop ends.
                while (index < readLength && errorCount < 2)  
                {
                    // read the binary by block of X length

                    if (readLength - index < ReadBufferSize)
                    { bsize = (Byte)(readLength - index); }
                    else
                    { bsize = ReadBufferSize; }

                    Byte[] recv = ReadData(currentAddress, bsize);
                    // A reply shorter than the chunk counts as a failure, and the same address is
                    // read again.
                    if (recv == null || recv.Length < 1 || recv.Length != bsize)
                    {
                        errorCount++;
                        System.Diagnostics.Debug.WriteLine("FN *ERR*: WFURelay.ReadData() errorCount++ !! ERROR !!");
                        continue;
                    }

                    // Append the data to the temporary buffer
                    Array.Copy(recv, 0, output, index, bsize);
                    currentAddress += (UInt32)bsize;
                    index += (UInt32)bsize;
                    errorCount = 0;

                    System.Diagnostics.Debug.WriteLine("FN*ERR*: WFU Nb Errors : "+ errorCount);

                    if (callbackProcedure != null)
                    {
                        UInt32 totalSize = readLength;
                        // Progress is a percentage of bytes read so far: 40 of 45 gives 4000/45,
                        // which is 88.
                        UInt32 pct = index * 100 / totalSize;
                        callbackProcedure(pct, String.Format(CultureInfo.InvariantCulture, "Reading address : 0x{0:X} ...", currentAddress));
                    }

                }
                System.Diagnostics.Debug.WriteLine("WFURelay.ReadData() G END");
                return (output);
            }
            catch
            {
                return (null); // should not come here... 
            }
        }

        /// <summary>
        /// Same loop as the chunked ReadData, but the failure limit is a parameter and the address
        /// advances by a quarter of the chunk. A 20-byte chunk moves the address by 5, matching the
        /// write paths.
        /// </summary>
        private Byte[] ReadDataWithMultipleRetries(UInt32 startAddress, UInt32 readLength, UInt32 maxNbOfRetries)
        {
            if (startAddress == 0 || readLength == 0) { return null; }
            
            Byte[] output = new Byte[(Int32)readLength];
            UInt32 currentAddress = startAddress;
            UInt32 index = 0;
            Byte bsize = 0;   
            Int64 errorCount = 0;

            try
            {
                // Also stops when maxNbOfRetries consecutive failures occur; a limit of 0 returns
                // the zeroed buffer without reading.
                while (index < readLength && errorCount < maxNbOfRetries )  
                {
                    // read the binary by block of X length

                    if (readLength - index < ReadBufferSize)
                    { bsize = (Byte)(readLength - index); }
                    else
                    { bsize = ReadBufferSize; }

                    Byte[] recv = ReadData(currentAddress, bsize);
                    if (recv == null || recv.Length < 1 || recv.Length != bsize)
                    {
                        errorCount++;
                        continue;
                    }

                    // Append the data to the temporary buffer
                    Array.Copy(recv, 0, output, index, bsize);
                    currentAddress += (UInt32)(bsize / 4);
                    index += (UInt32)bsize;
                    errorCount = 0;

                    System.Diagnostics.Debug.WriteLine("WFURelay.ReadData().. " + (100 * index / readLength) +" % read..");
                }

                return (output);
            }
            
            catch
            {
                return (null); // should not come here... 
            }
        }

        /// <summary>
        /// data must be non-null, since its Length is read before any check. Data longer than
        /// WriteBufferSize is cut to its first 24 bytes. The method returns the confirmed length,
        /// or 0 on any failure.
        /// </summary>
        public Byte WriteData(UInt32 startAddress, Byte[] data)
        {
            Byte[] localData;

            if (data.Length > WriteBufferSize)
            {
                localData = new Byte[WriteBufferSize];
                Array.Copy(data, 0, localData, 0, WriteBufferSize);
                System.Diagnostics.Debug.WriteLine("FN*ERR*:  WFURelay.WriteData() *WARN* data.Length > WriteBufferSize");
            }
            else
            {
                localData = new Byte[data.Length];
                Array.Copy(data, 0, localData, 0, data.Length);
            }

            WriteReq req = new WriteReq
            {
                Address = startAddress,
                SendLength = Convert.ToByte(localData.Length),
                DataToWrite = localData
            };

            SleepingTime = 1;
            // The write poll timeout reuses MaxNumberOfTry, which gives 50 ms.
            PollingTimeout = MaxNumberOfTry;

            Byte[] recv = Relay(req.GetReportData(), ControlCommand.WriteReq);
            if (recv == null) { return 0; }

            WriteCfm cfm = new WriteCfm(recv);
            // The confirmation must report exactly the number of bytes sent; a partial write
            // counts as a failure and returns 0.
            if (cfm.IsError == true || cfm.IsValid == false || cfm.WriteLength != req.SendLength || cfm.ResultOfLastWriteReq != 0)
            {
                if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                if (cfm.WriteLength != req.SendLength) { System.Diagnostics.Debug.WriteLine("FN*ERR*: FN..cfm.WriteLength != req.SendLength)"); }
                if (cfm.ResultOfLastWriteReq != 0) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.ResultOfLastWriteReq != 0)"); }
                return 0;
            }

            System.Diagnostics.Debug.WriteLine("WFURelay.WriteData() GOOD END");

            return cfm.WriteLength;
        }

        /// <summary>
        /// Writes in chunks of WriteBufferSize and returns the bytes confirmed. That count is below
        /// data.Length if ten failures in a row end the loop or an exception occurs. Returns 0 for
        /// a zero address or empty data.
        /// </summary>
        public UInt32 WriteData(UInt32 startAddress, Byte[] data, WFUProgressCallback callbackProcedure)
        {
            if (startAddress == 0 || data == null || data.Length == 0) { return 0; }

            UInt32 currentAddress = startAddress;
            UInt32 length = (UInt32)data.Length;
            UInt32 index = 0;
            Byte bsize = 0;
            Int32 errorCount = 0;
            UInt32 pct = 0;

            try
            {
                while (index < length && errorCount < MaxAttempts)
                {
                    // read the binary by block of X length
                    if (length - index < WriteBufferSize) { bsize = (Byte)(length - index); }
                    else { bsize = WriteBufferSize; }

                    Byte[] portionOfData = new Byte[bsize];
                    Array.Copy(data, index, portionOfData, 0, bsize);

                    // write and check written size
                    if (WriteData(currentAddress, portionOfData) < bsize) { errorCount++; } // error, do again
                    else
                    {
                        errorCount = 0;
                        // The address advances in 4-byte units: a 24-byte chunk moves it by 6, and
                        // a 5-byte tail by 1.
                        currentAddress = currentAddress + (UInt32)(bsize / 4);
                        index = index + bsize;
                    }

                    // Progress is reported after every attempt, including failed ones, so the same
                    // percentage can repeat.
                    if (callbackProcedure != null)
                    {
                        UInt32 totalSize = length;
                        pct = index * 100 / totalSize;
                        callbackProcedure(pct, String.Format(CultureInfo.InvariantCulture, "Writing address : 0x{0:X} ...", currentAddress));
                    }
                }

                System.Diagnostics.Debug.WriteLine("WFURelay.WriteData() GOOD END");

                return index;
            }
            catch
            {
                System.Diagnostics.Debug.WriteLine("FN*ERR*: WFURelay.WriteData() *WARN* Exception GOTO END");
                return index;
            }
        }

        /// <summary>
        /// Builds the whole write list, then sends it in batches of up to three frames. Returns the
        /// summed confirmed lengths, or 0 if any exception escapes. The two ref counters are added
        /// to, not reset.
        /// </summary>
        public UInt32 WriteDataPipelining(UInt32 startAddress, Byte[] data, WFUProgressCallback callbackProcedure,
                                          ref UInt32 allNbOfWriteRetries, ref UInt32 allNbOfRetriesOnCfm)
        {
            try
            {
                WriteReqs = new List<WriteReq>();

                WriteDataToList(startAddress, data);

                // Pipelined batches use a 15 ms sleep and a 300 ms poll timeout.
                SleepingTime = 15;
                PollingTimeout = 300;

                UInt32 ret;
                ret = SendAllWriteReqs(callbackProcedure, ref allNbOfWriteRetries, ref allNbOfRetriesOnCfm);
                return (ret);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("" + e);
                System.Diagnostics.Debug.WriteLine("FN * ERR* WFURelay.WriteDataPipelining() Exception GOTO END");
                return 0;
            }
        }

        /// <summary>
        /// No confirmation is looked for. Zero sleep and timeout keep polling down to one transport
        /// call per poll, and the 1250 ms pause follows before returning.
        /// </summary>
        public void Execute(UInt32 startAddress)
        {
            ExecuteReq req = new ExecuteReq { Address = startAddress, Length = 1 };

            SleepingTime = 0;
            PollingTimeout = 0;

            Relay(req.GetReportData(), ControlCommand.ExecuteReq);
            System.Threading.Thread.Sleep(1250);
        }

        /// <summary>
        /// The request is seeded with 0xFFFFFFFF, and the returned value is inverted bit by bit.
        /// Returns 0 on any failure, so callers cannot tell a failed request from a computed zero.
        /// </summary>
        public UInt32 CheckSum(UInt32 startAddress, UInt32 CheckLength)
        {
            CheckSumReq req = new CheckSumReq
            {
                Address = startAddress,
                CheckLength = CheckLength,
                CheckSum = 0xFFFFFFFF
            };

            SleepingTime = 40;
            PollingTimeout = 500;

            Byte[] recv = Relay(req.GetReportData(), ControlCommand.ChecksumReq);
            if (recv == null) { return 0; }

            CheckSumCfm cfm = new CheckSumCfm(recv);
            if (cfm.IsError == true || cfm.IsValid == false || cfm.ResultOfLastChecksumReq != 0)
            {
                if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                if (cfm.ResultOfLastChecksumReq != 0) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.ResultOfLastChecksumReq != 0)"); }
                return 0;
            }

            System.Diagnostics.Debug.WriteLine("WFURelay.CheckSum() GOOD END");

            // The XOR flips every bit: a device value of 0x0000FFFF is returned as 0xFFFF0000.
            return (cfm.CheckSum ^ 0xFFFFFFFF);
        }

        /// <summary>
        /// Changes flash only when ROMType is 1 and ROMVersion is 9. It reads three bytes at a
        /// fixed address, sets the two low bits of the first byte and writes the three bytes back.
        /// Returns false only when the status, the read or the write fails.
        /// </summary>
        public Boolean ApplyBugFix()
        {
            StatusInfo stats = GetStatusInfo();
            if (stats == null) { return false; }

            if (stats.ROMType == 0x01 && stats.ROMVersion == 0x09)
            {
                const UInt32 targeted = 0x140;

                // With a zero byte array and any other ROM the method returns true without
                // writing.
                Byte[] originalData = ReadData(targeted, 3);
                if (originalData == null) { System.Diagnostics.Debug.WriteLine("FN*ERR*:  WFURelay.ApplyBugFix() *WARN*  No if originalData == null"); return false; }

                // ORing with 0x03 sets bits 0 and 1 and keeps the others: 0x40 becomes 0x43.
                originalData[0] = (Byte)(originalData[0] | 0x03);
                if (WriteData(targeted, originalData) < 1) { System.Diagnostics.Debug.WriteLine("FN*ERR*: WFURelay.ApplyBugFix() *WARN* WriteData False"); return false;  }
            }

            System.Diagnostics.Debug.WriteLine("FN*ERR*:WFURelay.ApplyBugFix() GOOD END ");

            return true;
        }

        #region Developper stuffs

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void DisplayStats(UInt16[] allstats, UInt32 allretries, UInt32 nbTotalOfPipelinedWriteRetries, UInt32 nbTotalOfPipelinedRetriesOnCfm)
        {
        }

        #endregion

        /// <summary>
        /// Runs one step at a time and throws on the first step that exhausts its attempts. Only
        /// the bug-fix and unlock failures run Execute before throwing; the erase, address, write,
        /// lock and final checksum failures leave the receiver without an Execute call.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Upgrade(Byte[] binary, UInt32 startAddress, UInt32 targetedCheckSum, String targetedROM, WFUProgressCallback callbackProcedure)
        {
            Int32 index = 0;
            UInt32 allretries = 0;
            UInt16[] allstats = new UInt16[6];
            for (Int32 c = 0; c < 6; c++) { allstats[c] = 0; }
            UInt32 nbTotalOfPipelinedWriteRetries = 0;
            UInt32 nbTotalOfPipelinedRetriesOnCfm = 0;

            // A target checksum of 0 is rejected because CheckSum also returns 0 on failure.
            if (binary == null || binary.Length < 4 || startAddress <= 1 || targetedCheckSum == 0)
            {
                throw new Exception("Invalid parameters passed to the Upgrade fonction!");
            }

            // The checksum covers all but the last four bytes, so a 1000-byte binary is checked
            // over 996 bytes from startAddress.
            UInt32 size = (UInt32)binary.Length;

            // Check file checksum...
            if (CheckSum(startAddress, size - 4) == targetedCheckSum) // Check based on known checksum...
            {
                // The version in the receiver is the same of the one we want - we stop here !
                System.Diagnostics.Debug.WriteLine("No need to upgrade the receiver ! The binary file is the same !");
                // A match means the receiver already holds this binary, so it is started and no
                // flash is touched.
                Execute(startAddress);
                return;
            }

            // Apply bugfix...
            for (index = 0; index < MaxAttempts; index++)
            {
                // The bug fix is tried up to MaxAttempts times, and the loop leaves early on the
                // first success.
                if (ApplyBugFix() == true) { break; }
            } if (index >= MaxAttempts) { Execute(startAddress); throw new Exception("Can't apply the bug fix on the receiver !"); }

            // Unlock mechanism...
            index = 0;
            while (index < MaxAttempts)
            {
                if (Unlock() == true) break;
                index++;
                allretries++;
            } if (index >= MaxAttempts) { allstats[0] = (UInt16)index; Execute(startAddress); DisplayStats(allstats, allretries, nbTotalOfPipelinedWriteRetries, nbTotalOfPipelinedRetriesOnCfm); throw new Exception("Can't unlock the receiver flash memory !"); }
            allstats[0] = (UInt16)index;

            // Erase the flash memory...
            index = 0;
            while (index < MaxAttempts)
            {
                // The erase uses a fixed address and a length of 0, independent of startAddress
                // and size.
                if (EraseFlash(0xC0A000, 0) == true) break;
                index++;
                allretries++;
            } if (index >= MaxAttempts) { allstats[1] = (UInt16)index; DisplayStats(allstats, allretries, nbTotalOfPipelinedWriteRetries, nbTotalOfPipelinedRetriesOnCfm); throw new Exception("Can't erase the receiver flash memory!"); }
            allstats[1] = (UInt16)index;

            // Force pointer...
            index = 0;
            while (index < MaxAttempts)
            {
                // Sets the device write pointer before the pipelined write starts.
                if (SetFlashAddress(startAddress) == true) break;
                index++;
                allretries++;
            } if (index >= MaxAttempts) { allstats[2] = (UInt16)index; DisplayStats(allstats, allretries, nbTotalOfPipelinedWriteRetries, nbTotalOfPipelinedRetriesOnCfm); throw new Exception("Can't set the flash memory write pointer !"); }
            allstats[2] = (UInt16)index;

            // Send the actual software...
            index = 0;
            // Every byte must be confirmed; a short total aborts the upgrade without locking the
            // flash.
            if (WriteDataPipelining(startAddress, binary, callbackProcedure, ref nbTotalOfPipelinedWriteRetries, ref nbTotalOfPipelinedRetriesOnCfm) < size) { allstats[3] = (UInt16)index; DisplayStats(allstats, allretries, nbTotalOfPipelinedWriteRetries, nbTotalOfPipelinedRetriesOnCfm); throw new Exception("Can't write the data in the receiver flash memory !"); }

            System.Threading.Thread.Sleep(250);

            // Lock the flash memory...
            index = 0;
            while (index < MaxAttempts)
            {
                if (Lock() == true) { break; }
                index++;
                allretries++;
            } if (index >= MaxAttempts) { allstats[4] = (UInt16)index; DisplayStats(allstats, allretries, nbTotalOfPipelinedWriteRetries, nbTotalOfPipelinedRetriesOnCfm); throw new Exception("Can't lock the receiver flash memory !"); }
            allstats[4] = (UInt16)index;

            System.Threading.Thread.Sleep(250);

            // Compare the checksum...
            UInt32 chksm = 0;
            index = 0;

            // A nonzero mismatch fails at once, while a 0 (failed request) is retried. The sleep
            // grows 25, 50, ... 250 ms, about 1.4 s in total over ten tries.
            while (index < MaxAttempts)
            {
                chksm = CheckSum(startAddress, size - 4);
                if (chksm != targetedCheckSum && chksm != 0)
                {
                    allstats[5] = (UInt16)index; DisplayStats(allstats, allretries, nbTotalOfPipelinedWriteRetries, nbTotalOfPipelinedRetriesOnCfm); throw new Exception("Can't control the checksum after upgrading the receiver !");
                }

                if (chksm == targetedCheckSum) { break; }

                index++;
                allretries++;

                Thread.Sleep(25 * index); // the receiver may need some more time after the lock before the checksum can be read
            }

            // Reached only when all ten checksum requests failed to return a value.
            if (index >= MaxAttempts)
            {
                allstats[5] = (UInt16)index;
                DisplayStats(allstats, allretries, nbTotalOfPipelinedWriteRetries, nbTotalOfPipelinedRetriesOnCfm);
                throw new Exception("Can't control the checksum after upgrading the receiver !");
            }

            if (index < MaxAttempts) { allstats[5] = (UInt16)index; }

            // Programming succeeded !
            DisplayStats(allstats, allretries, nbTotalOfPipelinedWriteRetries, nbTotalOfPipelinedRetriesOnCfm);

            // Starts the new firmware at startAddress.
            Execute(startAddress);
        }

        /// <summary>
        /// Splits the binary into WriteBufferSize chunks with addresses in 4-byte units. Example:
        /// 50 bytes at A gives 24 at A, 24 at A+6 and 2 at A+12. A zero address or empty data adds
        /// nothing, so the pipelined send then returns 0.
        /// </summary>
        private void WriteDataToList(UInt32 startAddress, Byte[] binaryCode)
        {
            if (startAddress == 0 || binaryCode == null || binaryCode.Length == 0) { return; }

            UInt32 currentAddress = startAddress;
            UInt32 length = (UInt32)binaryCode.Length;

            UInt32 index = 0;
            Byte bsize = 0;

            while (index < length)
            {
                if (length - index < WriteBufferSize) { bsize = (Byte)(length - index); }
                else { bsize = WriteBufferSize; }

                Byte[] portionToSend = new Byte[bsize];
                Array.Copy(binaryCode, index, portionToSend, 0, bsize);

                WriteReq req = new WriteReq
                {
                    Address = currentAddress,
                    SendLength = Convert.ToByte(portionToSend.Length),
                    DataToWrite = portionToSend
                };

                WriteReqs.Add(req);

                currentAddress = currentAddress + (UInt32)(bsize / 4);
                index = index + bsize;
            }
        }

        /// <summary>
        /// Sends the list in batches of at most three and stops at the first batch that returns 0.
        /// Returns the total confirmed bytes, which Upgrade compares with the binary size.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private UInt32 SendAllWriteReqs(WFUProgressCallback callbackProcedure, ref UInt32 totalNbOfWRetries, ref UInt32 totalNbOfRetriesOnCFM)
        {
            System.Diagnostics.Debug.WriteLine("SendAllWriteReqs count: " + WriteReqs.Count);

            Int32 index = 0;
            UInt32 totalOfWriteSent = 0;

            while (index < WriteReqs.Count)
            {
                //pipelined frame size
                Int32 nb;
                if ((WriteReqs.Count - index) >= MaxFramesToSend) { nb = MaxFramesToSend; }
                else { nb = (Byte)(WriteReqs.Count - index); }

                Int32 n = nb;
                Byte[][] dataToSend = new Byte[n][];

                for (Int32 i = 0; i < n; i++)
                {
                    dataToSend[i] = WriteReqs[index + i].GetReportData();
                }

                // Each batch starts with a fresh resend budget of MaxNumberOfTry attempts.
                NumberOfWrite = 0;
                Byte nbWrittenForCurrentSlot = SendWriteReqs(dataToSend, ref totalNbOfWRetries, ref totalNbOfRetriesOnCFM);
                if (nbWrittenForCurrentSlot == 0) { break; }

                // Report the progress
                if (callbackProcedure != null)
                {
                    // The percentage uses the index before the batch is added: 10 requests report
                    // 0, 30, 60 and 90.
                    UInt32 pct = (UInt32)(100 * index / WriteReqs.Count);
                    callbackProcedure(pct, "Programming the receiver ...");
                }

                index += n;
                totalOfWriteSent += nbWrittenForCurrentSlot;
            }
            return (totalOfWriteSent);
        }

        /// <summary>
        /// Recurses for each resend, and each call adds one to NumberOfWrite. It returns 0 once
        /// that count reaches MaxNumberOfTry, so the recursion is at most 50 deep. The byte sum
        /// fits a Byte here, since three 24-byte frames total 72.
        /// </summary>
        private Byte SendWriteReqs(Byte[][] dataToSend, ref UInt32 totalOfWriteRetries, ref UInt32 totalNbOfBadCfm)
        {
            Byte nbWrittenInBuffer = 0;
            if (NumberOfWrite >= MaxNumberOfTry) { return (0); }

            Byte[][] recv = Relay(dataToSend, NumberOfWrite);
            Boolean resendingNecessary = false;
            NumberOfWrite++;

            // A missing reply or a reply count that differs from the frame count resends the whole
            // batch, after a pause of 5 ms times the attempt count: 5, 10, 15 ms and so on.
            if (recv == null || recv.Length == 0 || recv.Length != dataToSend.Length)
            {
                System.Diagnostics.Debug.WriteLine("FN *ERR*: WFURelay.SendWriteReqs No Frame - Resend");
                totalOfWriteRetries++;
                System.Threading.Thread.Sleep(NumberOfWrite * 5);
                return SendWriteReqs(dataToSend, ref totalOfWriteRetries, ref totalNbOfBadCfm);
            }

            for (Int32 i = 0; i < recv.Length; i++)
            {
                WriteCfm cfm = new WriteCfm(recv[i]);

                // One bad confirmation discards the sums for the whole batch and resends it at
                // once, with no pause.
                if (cfm.IsError == true || cfm.IsValid == false)
                {
                    System.Diagnostics.Debug.WriteLine("FN *ERR*: WFURelay.SendWriteReqs *WARN* Bad Frame - Resend required");
                    totalNbOfBadCfm++;
                    if (cfm.IsError == true) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsError == true)"); }
                    if (cfm.IsValid == false) { System.Diagnostics.Debug.WriteLine("FN*ERR*: cfm.IsValid == false)"); }
                    resendingNecessary = true;
                    break;
                }
                 
                // The lengths of the valid confirmations are summed as reported by the device.
                nbWrittenInBuffer += cfm.WriteLength;
            }

            if (resendingNecessary == true)
            {
                return SendWriteReqs(dataToSend, ref totalOfWriteRetries, ref totalNbOfBadCfm);
            }
            else
            {
                return nbWrittenInBuffer;
            }
        }

        public override String ToString()
        {
            // Identifies the relay by the text of the underlying device.
            return String.Format(CultureInfo.InvariantCulture, "Relay WFU [{0}]", Device.ToString());
        }
    }
}

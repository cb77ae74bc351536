// Stand-in for one USB HID interface of a device: its identity and report queue on the simulated bus.
using System;
using System.Collections.Generic;
using System.Threading;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public abstract class SimulatedHidDevice
    {
        /// <summary>
        /// Vendor id of the Elroto accessories (USBDeviceMonitor's table).
        /// </summary>
        public const ushort ElrotoVendorId = 0x1A2B;

        /// <summary>
        /// Report length of every simulated interface, report id byte included.
        /// </summary>
        public const ushort DefaultReportLength = 65;

        private static int nextPathNumber;
        private static readonly IDictionary<ushort, HidDevice> codecs = new Dictionary<ushort, HidDevice>();

        private readonly Queue<byte[]> input = new Queue<byte[]>();

        protected SimulatedHidDevice(ushort productId, string product, string serialNumber)
        {
            VendorId = ElrotoVendorId;
            ProductId = productId;
            Product = product;
            SerialNumber = serialNumber;
            Manufacturer = "Elroto";
            ReportLength = DefaultReportLength;
            Listed = true;
            Path = string.Format(@"\\?\hid#vid_{0:x4}&pid_{1:x4}#{2}", VendorId, ProductId, Interlocked.Increment(ref nextPathNumber));
        }

        public string Path { get; private set; }
        public ushort VendorId { get; private set; }
        public ushort ProductId { get; private set; }
        public ushort VersionNumber { get; protected set; }
        public string Manufacturer { get; private set; }
        public string Product { get; private set; }
        public string SerialNumber { get; private set; }
        public ushort ReportLength { get; protected set; }

        /// <summary>
        /// False for interfaces that can be opened by path but are not enumerated.
        /// </summary>
        internal bool Listed { get; set; }

        /// <summary>
        /// A HidDevice over a hidden interface of the standard report length: the project's request
        /// classes are built on it and then given the received bytes to read their fields.
        /// </summary>
        protected static HidDevice Codec
        {
            get { return CodecOf(DefaultReportLength); }
        }

        /// <summary>
        /// The same for interfaces with longer reports.
        /// </summary>
        protected static HidDevice CodecOf(ushort reportLength)
        {
            lock (codecs)
            {
                HidDevice codec;
                if (!codecs.TryGetValue(reportLength, out codec))
                {
                    CodecInterface hidden = new CodecInterface(reportLength);
                    SimulatedHidBus.Plug(hidden);
                    codec = new HidDevice(hidden.Path, hidden.Product);
                    codecs[reportLength] = codec;
                }
                return codec;
            }
        }

        /// <summary>
        /// Handles one output report (report id at index 0), on the writer's thread.
        /// </summary>
        protected internal abstract void Receive(byte[] report);

        /// <summary>
        /// Queues an input report for the host.
        /// </summary>
        protected void Answer(byte[] report)
        {
            lock (input)
            {
                input.Enqueue(report);
                Monitor.PulseAll(input);
            }
            SimulatedHidBus.InputReady(this);
        }

        internal byte[] TakeInput()
        {
            lock (input)
            {
                return input.Count > 0 ? input.Dequeue() : null;
            }
        }

        internal byte[] WaitInput(int timeout)
        {
            lock (input)
            {
                if (input.Count == 0)
                {
                    Monitor.Wait(input, timeout);
                }
                return input.Count > 0 ? input.Dequeue() : null;
            }
        }

        internal void ClearInput()
        {
            lock (input)
            {
                input.Clear();
            }
        }

        /// <summary>
        /// Copies a received report into a packet built on Codec, so the packet's own fields read it.
        /// </summary>
        protected static T Decode<T>(T packet, byte[] report, Func<T, byte[]> buffer)
        {
            byte[] target = buffer(packet);
            Array.Copy(report, target, Math.Min(report.Length, target.Length));
            return packet;
        }

        private class CodecInterface : SimulatedHidDevice
        {
            public CodecInterface(ushort reportLength)
                : base(0xFFFF, "codec", string.Empty)
            {
                Listed = false;
                ReportLength = reportLength;
            }

            protected internal override void Receive(byte[] report)
            {
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types
{
    /// <summary>
    /// Overlay function that takes no parameters and returns one 32 bit result.
    /// </summary>
    public class TestFunction : IOverlayFunction
    {
        private Overlay overlay;
        private string name;
        private byte overlayNum;
        private uint address;

        internal TestFunction(Overlay overlay, string name, byte overlayNum, uint address)
        {
            this.overlay = overlay;
            this.name = name;
            this.overlayNum = overlayNum;
            this.address = address;
        }

        /// <summary>
        /// Gets the type of the overlay function.
        /// </summary>
        public FunctionType Type
        {
            get { return FunctionType.Test; }
        }

        /// <summary>
        /// Gets the name of the overlay function.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Executes the test function.
        /// </summary>
        /// <returns>A 32 bit unsigned integer returned from the test function.</returns>
        public uint Execute()
        {
            // Makes sure this function's overlay code is on the device before the execute request
            // is sent.
            this.overlay.UploadOverlay(overlayNum);

            var req = new ExecuteTestReq(overlay.HidDevice);
            req.Address = address;

            if (!overlay.HidDevice.Write(req.GetReportData()))
            {
                throw new OverlayException("Error while executing test function.");                
            }

            // Read blocks according to the device ReadTimeout, which LoadFile leaves at 0.
            var cfm = new ExecuteTestCfm(overlay.HidDevice.Read());

            if (!cfm.IsValid)
            {
                throw new OverlayException("Error while reading test result.");
            }

            return cfm.Result;
        }

        /// <summary>
        /// Not supported by test functions.
        /// </summary>
        /// <param name="param">An enumerable instance providing the parameters.</param>
        public ResultData Execute(IList<uint> param)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Returns a string that represents the current test overlay function.
        /// </summary>
        /// <returns>A string that represents the current test overlay function.</returns>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "T: {0}", name);
        }
    }
}

using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types
{
    /// <summary>
    /// Represents manufacturing functions contained in an overlay file.
    /// </summary>
    public class MnfFunction : IOverlayFunction
    {
        private Overlay overlay;
        private string name;
        private byte overlayNum;
        private uint address;

        internal MnfFunction(Overlay overlay, string name, byte overlayNum, uint address)
        {
            this.overlay = overlay;
            this.name = name;
            this.overlayNum = overlayNum;
            this.address = address;
        }

        /// <summary>
        /// Gets the type of the overlay function.
        /// </summary>
        public virtual FunctionType Type
        {
            get { return FunctionType.Manufacturing; }
        }

        /// <summary>
        /// Gets the name of the overlay function.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Executes the manufacturing function with the specified parameters.
        /// </summary>
        /// <param name="param">An enumerable instance providing the parameters.</param>
        /// <returns>An instance of <see cref="ResultData"/> containing the result data.</returns>
        public ResultData Execute(IList<uint> param)
        {
            // Uploads the function's overlay first; the upload is skipped when that overlay is
            // already the last one uploaded.
            overlay.UploadOverlay(overlayNum);

            var req = new ExecuteMnfReq(overlay.HidDevice);
            req.Address = address;

            // A null or short list sends zero for every missing parameter, and any values after
            // the fourth are ignored.
            if(param == null)
            {
                req.P1 = req.P2 = req.P3 = req.P4 = 0;
            }
            else
            {
                req.P1 = (uint)(param.Count > 0 ? param[0] : 0);
                req.P2 = (uint)(param.Count > 1 ? param[1] : 0);
                req.P3 = (uint)(param.Count > 2 ? param[2] : 0);
                req.P4 = (uint)(param.Count > 3 ? param[3] : 0);
            }

            // One request is followed by one read. A failed write or an invalid reply throws
            // OverlayException, and nothing is retried.
            if(!overlay.HidDevice.Write(req.GetReportData()))
            {
                throw new OverlayException("Error while executing MNF function.");
            }

            var cfm = new ExecuteMnfCfm(overlay.HidDevice.Read());

            if(!cfm.IsValid)
            {
                throw new OverlayException("Error while reading MNF result.");
            }

            return new ResultData(cfm.R1, cfm.R2, cfm.R3, cfm.R4);
        }
        /// <summary>
        /// Not supported by manufacturing functions.
        /// </summary>
        public uint Execute()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a string that represents the current manufacturing overlay function.
        /// </summary>
        /// <returns>A string that represents the current manufacturing overlay function.</returns>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "M: {0}", name);
        }
    }
}

/*
 * Declares an overlay function with a type and a name, which runs either on a list of uint
 * parameters, returning ResultData, or with no input, returning a uint.
 */
using System;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types
{
    public  interface IOverlayFunction
    {
        FunctionType Type { get; }
        string Name { get; }
        ResultData Execute(IList<uint> param);
        uint Execute();
    }
}

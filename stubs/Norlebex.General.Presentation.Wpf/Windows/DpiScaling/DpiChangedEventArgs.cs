// Stand-in for the maker's shared Norlebex.General.Presentation library: the new scaling of a window after a DPI change.
using System;
using Norlebex.General.Presentation.Interop;

namespace Norlebex.General.Presentation.Windows.DpiScaling
{
    public class DpiChangedEventArgs : EventArgs
    {
        public DpiChangedEventArgs(IHwndSource hwndSource, ScalingFactor scaling)
        {
            HwndSource = hwndSource;
            Scaling = scaling;
        }

        public IHwndSource HwndSource { get; }

        public ScalingFactor Scaling { get; }
    }

    /// <summary>
    /// Monitor DPI divided by the DPI WPF renders with; 1.0 means no extra scaling.
    /// </summary>
    public class ScalingFactor
    {
        public ScalingFactor(double factorX, double factorY)
        {
            FactorX = factorX;
            FactorY = factorY;
        }

        public double FactorX { get; }

        public double FactorY { get; }
    }
}

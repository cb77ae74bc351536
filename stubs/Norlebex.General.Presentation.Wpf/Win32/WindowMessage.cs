// Stand-in for the maker's shared Norlebex.General.Presentation library: window message ids.
namespace Norlebex.General.Presentation.Win32
{
    /// <summary>
    /// Any message id can be cast to this type; only the ones handled here are named.
    /// </summary>
    public enum WindowMessage
    {
        DpiChanged = 0x02E0
    }
}

/*
 * Function kinds with fixed values: Test 0, Manufacturing 1, Debugging 2.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types
{
    public enum FunctionType
    {
        Test = 0,
        Manufacturing = 1,
        Debugging = 2,
    }
}

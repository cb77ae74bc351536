/*
 * Lists read-data modes; ReadData and OneShotAndReturnResult are aliases of EditCustomer and
 * FetchData.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
    public enum ReadDataWorkflowMode
    {
        EditCustomer,
        FetchData,
        ReadData = EditCustomer,
        OneShotAndReturnResult = FetchData
    }
}

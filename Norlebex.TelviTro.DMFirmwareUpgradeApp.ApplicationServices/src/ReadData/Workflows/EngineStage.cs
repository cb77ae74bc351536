/*
 * Names the read-data wizard engine stages, from preparing and detecting to showing data or a
 * failure and editing the client name.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
    public enum EngineStage
    {
        Prepare,
        Detect,
        ReadData,
        DisplayData,
        DisplayFailure,
        EditUserName,
        EditUserNameProgress
    }
}

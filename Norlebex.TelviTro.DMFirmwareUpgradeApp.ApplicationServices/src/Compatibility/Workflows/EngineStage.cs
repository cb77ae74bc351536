/*
 * Names the compatibility wizard engine stages in declared order, from the introduction through
 * programming to finish or failure.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public enum EngineStage
    {
        RogerUpgraderIntroduction,
        Connection,
        SelectProducts,
        Programming,
        Finish,
        Failure
    }
}

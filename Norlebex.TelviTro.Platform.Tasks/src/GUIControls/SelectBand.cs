namespace Norlebex.TelviTro.Platform.Tasks.GUIControls
{
    /// <summary>
    /// Asks for the channel band: Yes selects the N channels, No the H channels.
    /// </summary>
    internal class SelectBand : YesNoForm
    {
        public SelectBand()
            : base("Select band", "Which channel band shall be written to the device?", "&N band", "&H band")
        {
        }
    }
}

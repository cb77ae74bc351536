/*
 * Groups the parameter objects for individual tasks. CheckSerialNumber reads its fallback serial
 * number from checkserialnumber_params.
 */
namespace Norlebex.TelviTro.Platform.Tasks
{
    public class TaskParameters
    {
        public SetFMDM_params setfmdm_params { get; set; }
        public SetChannels_params setchannels_params { get; set; }
        public CheckSerialNumber_params checkserialnumber_params { get; set; }
    }
}

/*
 * Pairs a machine name with a folder name, which machines may share.
 */
namespace Ralnotec.Profiler.DAL
{
    public class DeviceMachine
    {
        public string MachineName;
        public string FolderName;
    }
}

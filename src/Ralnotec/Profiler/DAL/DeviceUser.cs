/*
 * A device user; ToString returns Name, so it displays as the name.
 */
namespace Ralnotec.Profiler.DAL
{
    public class DeviceUser
    {
        public int DeviceUserID = -1;
        public string Name = "";
        public int DisplaySequence;

        public override string ToString()
        {
            return Name;
        }
    }
}

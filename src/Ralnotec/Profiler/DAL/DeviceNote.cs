/*
 * A note's ID, initially -1, its text and display position.
 */
namespace Ralnotec.Profiler.DAL
{
    public class DeviceNote
    {
        public int NoteID = -1;
        public string Note = "";
        public int DisplaySequence;
    }
}

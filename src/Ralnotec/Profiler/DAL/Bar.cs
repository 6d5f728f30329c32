namespace Ralnotec.Profiler.DAL
{
    /// <summary>
    /// One bar of a recording as the device stores it: its 0-based place around the
    /// circumference and the lowest and highest displacement read on it.
    /// </summary>
    public class Bar
    {
        public int Sequence { get; set; }
        public double MinDispl { get; set; }
        public double MaxDispl { get; set; }
    }
}

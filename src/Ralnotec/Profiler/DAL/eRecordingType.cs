namespace Ralnotec.Profiler.DAL
{
    /// <summary>
    /// What a recording holds; stored in Recordings.RecordingType as an int. The parts of the
    /// program name the same two kinds differently: 1 is a bar-data recording (one reading per
    /// bar), 0 a shape recording (continuous samples).
    /// </summary>
    public enum eRecordingType
    {
        Unknown = -1,
        Error = Unknown,

        Continuous = 0,
        Shape = Continuous,
        ShapeOnly = Continuous,
        Onboard = Continuous,
        MASS = Continuous,

        Bars = 1,
        Bar = Bars,
        BarOnly = Bars,
        Offboard = Bars,
        DIMENSION = Bars,

        TPIAndShape = 2
    }
}

namespace Ralnotec.Desktop
{
    /// <summary>
    /// The units positions are shown in, stored as an int in Settings.PositionUnits.
    /// </summary>
    public enum EPositionUnits
    {
        Millimetres = 0,
        Mm = Millimetres,
        Inches = 1,
        Degrees = 2,
        Seconds = 3
    }
}

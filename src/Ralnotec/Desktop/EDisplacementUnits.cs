namespace Ralnotec.Desktop
{
    /// <summary>
    /// The units displacements are shown in, stored as an int in Settings.DisplacementUnits.
    /// </summary>
    public enum EDisplacementUnits
    {
        Millimetres = 0,
        Mm = Millimetres,
        Micrometres = 1,
        Microns = Micrometres,
        Mils = 2
    }
}

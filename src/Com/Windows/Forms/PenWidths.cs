namespace Com.Windows.Forms
{
    using System.ComponentModel;

    /// <summary>
    /// Each value equals its width number, so a cast to int gives the thickness directly. The
    /// Description text is what a picker shows, so keep it matching the value.
    /// </summary>
    public enum PenWidths
    {
        /// <summary>
        /// Very thin (1)
        /// </summary>
        [Description("Very Thin (1)")]
        VeryThin = 1,

        /// <summary>
        /// Thin (2)
        /// </summary>
        [Description("Thin (2)")]
        Thin = 2,

        /// <summary>
        /// Medium (3)
        /// </summary>
        [Description("Medium (3)")]
        Medium = 3,

        /// <summary>
        /// Wide (4)
        /// </summary>
        [Description("Wide (4)")]
        Wide = 4,

        /// <summary>
        /// Very wide (5)
        /// </summary>
        [Description("Very Wide (5)")]
        VeryWide = 5
    }
}

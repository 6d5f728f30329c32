namespace Ralnotec.Profiler.DAL
{
    /// <summary>
    /// One recorded point of a profile: the sensor position around the circumference and the
    /// displacement measured there, both in millimetres.
    /// </summary>
    public class Sample
    {
        public double Position { get; set; }
        public double Displacement { get; set; }

        public Sample()
        {
        }

        public Sample(double position, double displacement)
        {
            Position = position;
            Displacement = displacement;
        }

        /// <summary>
        /// Change in displacement per unit of position from start to end.
        /// </summary>
        public static double CalculateSlope(Sample start, Sample end)
        {
            return (end.Displacement - start.Displacement) / (end.Position - start.Position);
        }
    }
}

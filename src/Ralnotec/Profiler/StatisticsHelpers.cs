/*
 * Summary statistics over lists of doubles, used for gap displacements and bar widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralnotec.Profiler
{
    public static class StatisticsHelpers
    {
        public static double Range(List<double> values)
        {
            // LINQ Max and Min throw InvalidOperationException on an empty list.
            return values.Max() - values.Min();
        }
        public static double Mean(List<double> values)
        {
            double sumOfValues = 0;
            int numValues = 0;
            foreach (double value in values)
            {
                sumOfValues += value;
                numValues++;
            }
            if (numValues > 0)
            {
                return (sumOfValues / numValues);
            }
            else
            {
                // An empty list yields NaN instead of dividing by zero.
                return Double.NaN;
            }
        }
        public static double Median(List<double> values)
        {
            if (values.Count > 0)
            {
                List<double> orderedValues = values.OrderBy(x => x).ToList<double>();
                // For 4 values halfPoint is 1.5, averaging indices 1 and 2; for 3 values it is
                // 1.0, so index 1 is used twice.
                double halfPoint = ((float)orderedValues.Count - 1) / 2.0f;

                return ((orderedValues[(int)halfPoint]) + (orderedValues[(int)(halfPoint + 0.5f)])) / 2.0f;
            }
            else
            {
                return Double.NaN;
            }
        }
        public static double StandardDeviation(List<double> values)
        {
            double sumOfValues = 0;
            double sumOfValuesSquared = 0;
            foreach (double value in values)
            {
                sumOfValues += value;
                sumOfValuesSquared += (value * value);
            }

            // Sample deviation with an n-1 divisor, taken from running sums: for 2, 4, 6 the sums
            // are 12 and 56, giving (56-48)/2 = 4 and a root of 2.
            return Math.Sqrt ((sumOfValuesSquared - (sumOfValues* sumOfValues) / values.Count)* (1d/(values.Count-1)));

        }
    }
}

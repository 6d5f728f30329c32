/*
 * Groups RecordingData samples into a numbered bar and derives its span and displacement range
 * from the list on every read, since nothing is cached.
 */
using System;
using System.Collections.Generic;
using Ralnotec.Desktop.DAL.Compact;

namespace Ralnotec.Desktop
{
    public class Bar
    {
        public int ID;
        public List<RecordingData> SampleList;
       
        public Bar()
        {
            // The list starts empty, so the position properties return 0 and the range properties
            // return their sentinel extremes until samples are added.
            SampleList = new List<RecordingData>();
        }

        public double StartPosition
        {
            get
            {
                if (SampleList.Count > 0)
                {
                    // Uses list order, so this is the first entry's Position, not the smallest.
                    return SampleList[0].Position;
                }

                return 0;
            }
        }

        public double EndPosition
        {
            get
            {
                if (SampleList.Count > 0)
                {
                    return SampleList[SampleList.Count - 1].Position;
                }

                return 0;
            }
        }

        public double MinDisplacement
        {
            get
            {
                // Compares each sample's MaxDisplacement field; with no samples, Double.MaxValue
                // comes back.
                double min = Double.MaxValue;
                foreach (RecordingData data in SampleList)
                {
                    if (data.MaxDisplacement < min)
                    {
                        min = data.MaxDisplacement;
                    }
                }

                return min;
            }
        }

        public double MaxDisplacement
        {
            get
            {
                // With no samples this returns Double.MinValue, the most negative double, not
                // zero.
                double max = Double.MinValue;
                foreach (RecordingData data in SampleList)
                {
                    if (data.MaxDisplacement > max)
                    {
                        max = data.MaxDisplacement;
                    }
                }

                return max;
            }
        }

        public double Displacement
        {
            get
            {
                return this.MaxDisplacement;
            }
        }
    }
}

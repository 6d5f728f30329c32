/*
 * Holds the state shared by bar detectors: the per-sample states, the list of bars and the current
 * bar state. Subclasses supply AddSample to turn incoming samples into bars, and the helpers here
 * read the last bar as the current one. Reset reinitialises all of this state and runs from the
 * constructor. Width and height summaries are taken across bars, and the first and last bars are
 * left out where only complete bars are wanted.
 */
using System.Linq;
using Ralnotec.Profiler.DAL;
using System.Collections.Generic;

namespace Ralnotec.Profiler
{
    public abstract class BarDetectorBase
    {
        public const double KSensorPositionResolutionInMillimetres = 0.5;
        
        protected const double KMaxRotorDiamterInMillmetres = 2000;  
        /// <summary>
        /// Used only as the initial capacity of the sample state list in Reset.
        /// </summary>
        protected const int KNumberOfDistinctPositionValues = 12566;// KMaxRotorDiamterInMillmetres / KSensorPositionResolutionInMillimetres * PI; // to calculate total points 


        protected List<BarDetectorSampleState> _sampleStateList;
        public List<BarDetectorSampleState> SampleStateList
        {
            get
            {
                return _sampleStateList;
            }
        }
        protected List<Bar> _barList = new List<Bar>();
        protected bool reachedEndOfFirstPartialBar;
        protected double _barStartPosition;
        private EBarState _currentBarState;

        public BarDetectorBase()
        {
            // Reset is virtual, so a subclass override runs here before the subclass constructor
            // body.
            Reset();
        }

        public virtual List<Bar> BarList
        {
            get
            {
                return _barList;
            }
        }

        public virtual List<Bar> BarListCompletedOnly
        {
            get
            {
                // Returns the same list as BarList, partial first and last bars included.
                return _barList;
            }
        }

        public abstract BarDetectorSampleState AddSample(Sample sample);

        protected EBarState CurrentBarState
        {
            get
            {
                return _currentBarState;
            }
            set
            {
                _currentBarState = value;
            }
        }
        protected Bar CurrentBar
        {
            get
            {
                // The last bar in BarList. Last throws InvalidOperationException when the list is
                // empty.
                return BarList.Last();
            }
        }

        protected Bar PreviousBar
        {
            get
            {
                if (BarList.Count > 1)
                {
                    // The second-to-last bar, or null when there are fewer than two.
                    return BarList[_barList.Count - 2];
                }

                return null;
            }
        }

        protected BarDetectorSampleState PreviousSample
        {
            get
            {
                // The most recent sample state. Last throws on an empty list.
                return _sampleStateList.Last();

            }
        }

        public double GetMinimumBarHeight()
        {
            // Each bar's height is its maximum displacement. Min throws on an empty BarList.
            return (from bar in BarList select bar.Displacement).Min();
        }


        public double GetMaximumBarHeight()
        {
            return (from bar in BarList select bar.Displacement).Max();
        }

        public virtual int BarCount
        {
            get
            {
                return BarList.Count;
            }
        }

        public virtual int CompleteBarCount
        {
            get
            {
                // Leaves out the first and last bars, so 5 bars give 3 and 2 or fewer give 0.
                if (BarCount <= 2)
                {
                    return 0;
                }

                return BarCount - 2;
            }

        }

        /// <summary>
        /// This value is in millemetres.
        /// </summary>
        public double CompleteBarWidthMean
        {
            get
            {
                // Copies BarList so the removals do not touch the real list. Widths 3, 10, 12, 11,
                // 4 give (10 + 12 + 11) / 3 = 11.
                var barList = new List<Bar>(BarList);
                if (barList.Count > 0)
                {
                    barList.RemoveAt(0);    // remove start bar because its not a complete bar
                }
                if (barList.Count > 0)
                {
                    barList.RemoveAt(barList.Count - 1);    // remove last bar because its not a complete bar
                }
                double width = 0;
                var barCount = 0;

                foreach (var bar in barList)
                {
                    width += bar.Width;
                    barCount++;
                }
                if (barCount > 0)
                {
                    return width / barCount;
                }
                return 0.0;
            }
        }

        public virtual void Reset()
        {
            // Replaces the lists rather than clearing them, so a list returned earlier keeps its
            // old contents.
            _sampleStateList = new List<BarDetectorSampleState>(KNumberOfDistinctPositionValues);
            _barList = new List<Bar>();

            _barStartPosition = 0;
            _currentBarState = EBarState.OnABar;
            reachedEndOfFirstPartialBar = false;
        }

    }
}

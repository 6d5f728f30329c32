/*
 * States of the slope-based detector's cycle from bar, through gap, and back.
 */
namespace Ralnotec.Profiler
{
    public enum EBarState
    {
        OnABar = 0, OnAGapDownslope = 1, OnAGapUpslope = 2, MaxStateCount = 3
    }
}

/*
 * Keeps a growable list of ChartEvent references in a backing array whose capacity is at least 8
 * and at least Length. Appends and length changes go through SetLength, which doubles capacity
 * when needed and reallocates through ResizeCapacity. Shrinking only lowers Length and leaves the
 * slots in place until TrimToSize or ResizeCapacity reallocates. Indexed reads and writes check
 * bounds and ignore or substitute for out-of-range indices instead of throwing, and DataBuffer
 * exposes the backing array itself, including slots past Length.
 */
using System;

namespace com.ixnerel.chart2dnet
{
public class EventArray
{

public EventArray()
{
}

internal const int minimumMaxCapacity = 8;
private int length;
/// <summary>
/// Copies raw buffer slots without checking either array's Length, so count must fit both backing
/// arrays; a null on either side does nothing.
/// </summary>
public static void CopyArray(EventArray source, int sourceoffset, EventArray dest, int destoffset, int count)
{
    if ((source != null) && (dest != null))
        Array.Copy(source.DataBuffer, sourceoffset, dest.DataBuffer, destoffset, count);
}

private ChartEvent[] dataBuffer = new ChartEvent[16];
private int maxCapacity = 16;

/// <summary>
/// Each of the first length slots gets its own clone of value, so the slots do not share one
/// instance.
/// </summary>
private void InitializeArray(ChartEvent value)
{
    for (int j = 0; j < length; j++)
        dataBuffer[j] = (ChartEvent)value.Clone();
}

/// <summary>
/// Negative n is treated as 0, and capacity is at least 8: EventArray(3) has Length 3, capacity 8
/// and three fresh events.
/// </summary>
public EventArray(int n)
{
    n = Math.Max(n, 0);
    maxCapacity = Math.Max(n, minimumMaxCapacity);
    length = n;
    dataBuffer = new ChartEvent[maxCapacity];
    InitializeArray(new ChartEvent());
}

/// <summary>
/// maxcap is raised to 8 and limits the element count, while capacity still covers all of x: x of
/// 20 with maxcap 10 gives capacity 20 and Length 10. Elements are shared by reference, not cloned.
/// </summary>
public EventArray(ChartEvent[] x, int maxcap)
{
    maxcap = Math.Max(maxcap, minimumMaxCapacity);
    maxCapacity = Math.Max(x.Length, maxcap);
    length = Math.Min(x.Length, maxcap);
    dataBuffer = new ChartEvent[maxCapacity];
    Array.Copy(x, 0, dataBuffer, 0, length);
}

public EventArray(ChartEvent[] x)
{
    maxCapacity = Math.Max(x.Length, minimumMaxCapacity);
    length = x.Length;
    dataBuffer = new ChartEvent[maxCapacity];
    Array.Copy(x, 0, dataBuffer, 0, length);
}

/// <summary>
/// Replaces this array with a new buffer of the source's capacity holding references to the
/// source's first Length elements.
/// </summary>
public void Copy(EventArray source)
{
    if (source != null)
    {
        maxCapacity = source.maxCapacity;
        length = source.length;
        dataBuffer = new ChartEvent[maxCapacity];
        Array.Copy(source.dataBuffer, 0, dataBuffer, 0, length);
    }
}

/* non-destructive copy, copies as many points as possible with minimal memory
reallocation */
public void NDCopy(EventArray source)
{
    if (source != null)
    {
        // Keeps this array's Length and buffer and overwrites only as many leading slots as both
        // arrays hold.
        int count = Math.Min(Length, source.Length);
        Array.Copy(source.DataBuffer, 0, dataBuffer, 0, count);
    }
}

public void CopyTo(Array dest, int index)
{
    if (index >= 0)
    {
        // Copies at most Length elements, and fewer if dest has less room after index.
        int count = Math.Min(Length, (dest.Length - index));
        if (dest != null)
        {
            Array.Copy(dataBuffer, 0, dest, index, count);
        }
    }
}

public object Clone()
{
    EventArray tmp = new EventArray();
    tmp.Copy(this);
    return tmp;
}

/// <summary>
/// Capacity is clamped to at least 8; if it falls below Length, Length is cut to it and the later
/// elements are dropped.
/// </summary>
public void ResizeCapacity(int newcapacity)
{
    newcapacity = Math.Max(newcapacity, minimumMaxCapacity);
    maxCapacity = newcapacity;
    ChartEvent[] tmpArray = new ChartEvent[maxCapacity];
    if (maxCapacity <= length)
        length = maxCapacity;
    Array.Copy(dataBuffer, 0, tmpArray, 0, length);
    dataBuffer = tmpArray;
}

public void Reset()
{
    Clear();
}

/// <summary>
/// Returns to an empty list with a fresh 8-slot buffer; Reset does the same.
/// </summary>
public void Clear()
{
    maxCapacity = EventArray.minimumMaxCapacity;
    length = 0;
    dataBuffer = new ChartEvent[maxCapacity];
}

/// <summary>
/// Moves elements down by shiftcount within Length. The last shiftcount slots keep their old
/// references unless fillzero puts new events there, and a shiftcount of at least Length changes
/// nothing.
/// </summary>
public void ShiftLeft(int shiftcount, bool fillzero)
{
    if ((shiftcount >= 0) && (shiftcount < length))
    {
        for (int i = 0; i < (length - shiftcount); i++)
            dataBuffer[i] = dataBuffer[shiftcount + i];
        if (fillzero)
        {
            for (int i = (length - shiftcount); i < length; i++)
                dataBuffer[i] = new ChartEvent();
        }
    }
}

public void ShiftRight(int shiftcount, bool fillzero)
{
    if ((shiftcount >= 0) && (shiftcount < length))
    {
        // Walking from the top moves each slot before it can be overwritten; with fillzero the
        // first shiftcount slots get new events.
        for (int i = (length - 1); i >= shiftcount; i--)
            dataBuffer[i] = dataBuffer[i - shiftcount];
        if (fillzero)
        {
            for (int i = 0; i < shiftcount; i++)
                dataBuffer[i] = new ChartEvent();
        }
    }
}

/// <summary>
/// Drops the first shiftcount elements: with Length 10 and shiftcount 3, the remaining 7 move to
/// the front and Length becomes 7. With trim, capacity is then reallocated to 7, raised to 8.
/// </summary>
public int ShiftLeftThenResize(int shiftcount, bool trim)
{
    if ((shiftcount >= 0) && (shiftcount < length))
    {
        ShiftLeft(shiftcount, false);
        Resize(length - shiftcount);
        if (trim)
        {
            TrimToSize();
        }
    }
    return length;
}

public int Length
{
    get
    {
        return length;
    }
}

public int MaxCapacity
{
    get
    {
        return maxCapacity;
    }
}

/// <summary>
/// Accepts only an index already inside the list, so an index equal to Length changes nothing.
/// Growth happens first so the shift loop has room.
/// </summary>
public int Insert(int index, ChartEvent r)
{
    if ((index >= 0) && (index < length))
    {
        SetLength(length + 1);
        for (int i = length - 1; i > index; i--)
        {
            dataBuffer[i] = dataBuffer[i - 1];
        }
        dataBuffer[index] = r;
    }
    return length;
}

public int RemoveAt(int index)
{
    if ((index >= 0) && (index < length))
    {
        // Closes the gap by moving later elements down and then shortens Length by one; the
        // vacated last slot keeps its reference.
        for (int i = index; i < (length - 1); i++)
        {
            dataBuffer[i] = dataBuffer[i + 1];
        }
        SetLength(length - 1);
    }
    return length;
}

public int Delete(int index)
{
    return RemoveAt(index);
}

/// <summary>
/// Negative lengths are ignored. Growth doubles capacity until it fits: capacity 16 with a new
/// length of 40 goes to 32, then 64, and is reallocated at 64. Shrinking changes only Length.
/// </summary>
public int SetLength(int newlength)
{
    if (newlength >= 0)
    {
        if (newlength > maxCapacity)
        {
            do
            {
                maxCapacity = 2 * maxCapacity;
            }
            while (maxCapacity < newlength);
            ResizeCapacity(maxCapacity);
        }
        length = newlength;
    }
    return length;
}

public void TrimToSize()
{
    ResizeCapacity(length);
}

public int Resize(int newlength)
{
    return SetLength(newlength);
}

public int Add(ChartEvent r)
{
    SetLength(length + 1);
    dataBuffer[length - 1] = r;
    return length;
}

public int AddRange(ChartEvent[] x)
{
    int s = length;
    SetLength(length + x.Length);
    Array.Copy(x, 0, dataBuffer, s, x.Length);
    return length;
}

public int SetElements(ChartEvent[] source)
{
    int l = source.Length;
    // Grows only when source is longer; Length is then set to the source count, so a shorter
    // source also shortens the list.
    if (l > Length) SetLength(l);
    Array.Copy(source, 0, dataBuffer, 0, l);
    length = l;
    return (length);
}

public int SetElements(ChartEvent[] source, int count)
{
    // A count above source.Length is limited to source.Length.
    int l = Math.Min(count, source.Length);
    if (l > Length) SetLength(l);
    Array.Copy(source, 0, dataBuffer, 0, l);
    length = l;
    return (length);
}

public int SetElements(EventArray source, int count)
{
    return SetElements(source.DataBuffer, count);
}

public int SetElements(EventArray source)
{
    return SetElements(source.DataBuffer, source.Length);
}

public void SetElement(int index, ChartEvent r)
{
    // Writing at index Length appends; other out-of-range indices are ignored.
    if (index == length)
    {
        Add(r);
        return;
    }
    if ((index >= 0) && (index < length))
        dataBuffer[index] = r;
}

public ChartEvent GetElement(int index)
{
    // Out-of-range reads return a new default ChartEvent rather than throwing.
    ChartEvent getvalue = new ChartEvent();
    if ((index >= 0) && (index < length))
        getvalue = dataBuffer[index];
    return getvalue;
}

public ChartEvent this[int index]
{
    get
    {
        return GetElement(index);
    }
    set
    {
        SetElement(index, value);
    }
}

/// <summary>
/// Returns the backing array itself, so writes through it change this list.
/// </summary>
public ChartEvent[] GetDataBuffer()
{
    return dataBuffer;
}

public ChartEvent[] DataBuffer
{
    get
    {
        return dataBuffer;
    }
}

public ChartEvent[] GetElements()
{
    // Returns a new array of exactly Length references, unlike DataBuffer.
    ChartEvent[] data = new ChartEvent[length];
    Array.Copy(dataBuffer, 0, data, 0, length);
    return data;
}

}
}

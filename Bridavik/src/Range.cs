/*
 * Inclusive integer span that can be shifted and checked against an index range or a single value.
 */
using System;

public class Range
{
	public int min;
	public int max;

	public Range (int min, int max)
	{
		this.min = min;
		this.max = max;
	}

	public void Shift(int delta)
	{
		min += delta;
		max += delta;
	}

	public bool IsOut(int size)
	{
		// With size 5, Range(3,5) is out because 5 >= 5.
		return min < 0 || max >= size;
	}

	public bool Contains(int i)
	{
		return i >= min && i <= max;
	}

	public bool Equals(Range r)
	{
		return r.max == max && r.min == min;
	}

	public override string ToString ()
	{
		return min + "-" + max;
	}
}

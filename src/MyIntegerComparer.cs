/*
 * Orders two integers by returning their difference as the comparison result.
 */
using System.Collections.Generic;

internal class MyIntegerComparer : Comparer<int>
{
	public override int Compare(int x, int y)
	{
		return x - y;
	}
}

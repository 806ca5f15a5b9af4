/*
 * Wraps one page of items with its page number, page size and page count, plus a string-keyed
 * attribute dictionary. The constructor takes the three numbers and the list as given.
 */
using System.Collections.Generic;

public class PageList<T>
{
	private int pageNo;
	private int pageSize;
	private int pageCount;
	private List<T> itemList;
	private Dictionary<string, object> attr = new Dictionary<string, object>();

	public PageList(int pageno, int size, int pagecount, List<T> list)
	{
		PageNo = pageno;
		pageCount = pagecount;
		pageSize = size;
		itemList = list;
	}

	public int PageNo
	{
		get
		{
			return pageNo;
		}
		set
		{
			pageNo = value;
		}
	}

	public int PageSize
	{
		get
		{
			return pageSize;
		}
		set
		{
			pageSize = value;
		}
	}

	public int PageCount
	{
		get
		{
			return pageCount;
		}
		set
		{
			pageCount = value;
		}
	}

	public List<T> ItemList
	{
		get
		{
			return itemList;
		}
		set
		{
			itemList = value;
		}
	}

	/// <summary>
	/// Returns -1 when no list is set, so callers can tell a missing list from an empty one, which
	/// gives 0.
	/// </summary>
	public int Count()
	{
		if (itemList == null)
		{
			return -1;
		}
		return itemList.Count;
	}

	public Dictionary<string, object> Attr
	{
		get
		{
			return attr;
		}
	}
}

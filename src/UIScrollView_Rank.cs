/*
 * Feeds ranking rows to a reusable scroller and passes page requests back to its owner.
 * SetRankInfo stores the rows as the base controller's cell data, and UpdateRankInfo then asks the
 * base to redraw. The two empty-item hooks call the previous-page and next-page callbacks given to
 * SetPageCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollView_Rank : ReuseScroller.BaseController<HighscoreRankUserInfo>
{
	private System.Action requestPrevPage;
	private System.Action requestNextPage;

	protected override void Start()
	{
		base.Start();
	}

	public void InitList()
	{

	}

	public void SetPageCallback(System.Action prev, System.Action next)
	{
		requestPrevPage = prev;
		requestNextPage = next;
	}

	public void SetRankInfo(List<HighscoreRankUserInfo> rankUserList)
	{
		CellData = rankUserList;
	}

	public void UpdateRankInfo()
	{
		UpdateData();
	}

	/// <summary>
	/// Does nothing until SetPageCallback has supplied a callback; the same holds for the next-page
	/// hook below.
	/// </summary>
	protected override void SetEmptyItemPrev()
	{
		if (requestPrevPage != null)
		{
			requestPrevPage();
		}
	}

	protected override void SetEmptyItemNext()
	{
		if (requestNextPage != null)
		{
			requestNextPage();
		}
	}
}

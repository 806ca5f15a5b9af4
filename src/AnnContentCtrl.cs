/*
 * Shows one announcement as a header of title and formatted publish time, plus a body split into
 * separate text rows stacked from top to bottom. InitNotice fills the header and then calls
 * SplitText. LoadFromUJObject only copies the fields from the data object and sets no text.
 */
using System;
using UnityEngine;
using SelveLix.Data;

//公告内容控制器
public class AnnContentCtrl : AbstractCommonListItemCtrl
{
    public long nid;
    public string title;
    public string content;
    public long ctime;
    public SpriteText titleText;
	public SpriteText timeText;//发布时间
	const int CONTENT_LINE_HEIGHT = 25;

    public SpriteText[] contentLinesText;//公告的行数不固定
	private string [] textContent;
    public AnnContentCtrl()
    {
    }

    #region implemented abstract members of AbstractCommonListItemCtrl

    protected override void UpdateItem (object sender, ChangeUIEventArgs args)
    {

    }

    protected override void Init (object sender, ChangeUIEventArgs args)
    {
    }
    #endregion

    public void LoadFromUJObject(UJObject param)
    {
        nid = param.GetLong("nid");
        title = param.GetUtfString("subject");
        content = param.GetUtfString("content");
        ctime = param.GetLong("ctime");
    }

    public void InitNotice(AnnNotice annNotice)
	{
		titleText.Text =  "[#000000]" + annNotice.title;
		timeText.Text =   "[#000000]" + DateTimeUtil.GetTimeStr(annNotice.ctime,DateTimeUtil.TIME_FORMAT_STYLE.yyyy_MM_dd_HH_mm);
		SplitText(annNotice.content);//分割内容
	}
	
	//将得到的公告分割成每行显示
	public void SplitText(string content)
	{
		// Each '&' in the content starts a new row. For example, "a&b&c" gives three rows.
		textContent = content.Split ('&');
		// Every row is blanked and moved back to the origin first, so a shorter notice leaves no
		// text from the previous one.
		for (int i = 0; i < contentLinesText.Length; i++)
		{
			contentLinesText[i].Text = string.Empty;
			contentLinesText[i].transform.localPosition = Vector3.zero;
		}
		
		int height = 0;//向下排偏移（从上到下排 ）
		for (int i = 0; i < textContent.Length; i++)
		{
			// Only segments 0 to 9 are placed. Any segment after the tenth is dropped.
			if(i > 9)
			{
				return ;
			}
			contentLinesText[i].Text = "[#000000]" + textContent[i];
			int count = contentLinesText[i].GetDisplayLineCount();
			contentLinesText[i].transform.localPosition = new Vector3(0,height,0);
			// Each row is pushed down by its wrapped line count times 25. For example, if the
			// first segment wraps to 2 lines, the second row sits at y = -50.
			height -= count * CONTENT_LINE_HEIGHT;
		}
	}
	
	
	
}

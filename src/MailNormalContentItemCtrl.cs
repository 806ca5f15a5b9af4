/*
 * Renders one plain mail: the sender, time and title fields, the body text, and one line prefab
 * for each displayed text line. The lines are placed under lineInsertPoint at the text's line
 * spacing. Each update destroys the lines from the previous update before creating new ones, then
 * rescans the list item's container.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailNormalContentItemCtrl : AbstractCommonListItemCtrl
{
    public SpriteText mailContext;
    public AttributeCompCtrl mailPersonText;
    public AttributeCompCtrl mailTimeText;
    public AttributeCompCtrl mailTitleText;
    
    public Transform lineInsertPoint;
    public GameObject linePrefab;
    
    private MailContentData mailContentData;
    /// <summary>
    /// Tracks the lines made by the last update so the next update can remove them.
    /// </summary>
    private List<GameObject> createdLines = new List<GameObject>();
    
    protected override void Init(object sender, ChangeUIEventArgs args)
    {
        
    }
    
    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
        mailContentData = args.Data as MailContentData;
        
        mailPersonText.LoadContent(I18NManager.Instance.GetProp("mail.content.mailperson"),"[#000000]" + mailContentData.FromCityName);
        mailTimeText.LoadContent(I18NManager.Instance.GetProp("mail.content.mailtime"),"[#000000]" + DateTimeUtil.GetTimeStr(mailContentData.CreateTime, DateTimeUtil.TIME_FORMAT_STYLE.yyyy_MM_dd_HH_mm));
        mailTitleText.LoadContent(I18NManager.Instance.GetProp("mail.content.mailtitle"), "[#000000]" + mailContentData.MailTitle);
        
        mailContext.Text = "[#000000]" + mailContentData.Content;
        float nowLineSpan = mailContext.LineSpan;
        int lineCount = mailContext.GetDisplayLineCount();
        foreach (GameObject oldLine in createdLines)
        {
            if (oldLine != null)
            {
                // Unity's Destroy only takes effect at the end of the frame, so the line is
                // detached first to keep it out of the ScanChildren call below.
                oldLine.transform.parent = null;
                GameObject.Destroy(oldLine);
            }
        }
        createdLines.Clear();
        for (int i = 0; i < lineCount; i++)
        {
            GameObject lineObj = CreateLine();
            lineObj.name = i + " line";
            createdLines.Add(lineObj);
            lineObj.transform.parent = lineInsertPoint;
            lineObj.transform.localPosition = new Vector3(0,-nowLineSpan * i,0);
        }
        // Rescans the container after the lines are replaced.
        GetCustomUIListItemContainer().ScanChildren();
    }
    private GameObject CreateLine()
    {
        return GameObject.Instantiate(linePrefab) as GameObject;
    }
}

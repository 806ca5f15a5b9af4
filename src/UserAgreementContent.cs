/*
 * Lays out agreement text as stacked lines, one label for each '&'-separated piece.
 */
using System;
using UnityEngine;

public class UserAgreementContent : AbstractCommonListItemCtrl
{
    public SpriteText[] contentLinesText;
    private string[] textContent;
    public GameObject contentLine;
    protected override void UpdateItem(object sender, ChangeUIEventArgs args)
    {
    }

    protected override void Init(object sender, ChangeUIEventArgs args)
    {

    }


    public void SplitText(string content)
    {
        textContent = content.Split('&');
        int offsetPosY = 0;
        for (int i = 0; i < textContent.Length; i++)
        {
            // Only indices 0 to 72 are filled, so at most 73 pieces are shown.
            if (i > 72)
            {
                return;
            }
            contentLinesText[i].Text = textContent[i];
            int preHeight = contentLinesText[i].GetDisplayLineCount();
            contentLinesText[i].transform.localPosition = new Vector3(0.0f, offsetPosY, 0.0f);

            // Each line moves the next one down 25 units per displayed line, so a first piece
            // wrapping to 3 lines puts the second at y = -75.
            offsetPosY -= (preHeight * 25);
        }
    }
}

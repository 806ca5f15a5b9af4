/*
 * Shows a pair of text labels, left and right, which callers fill together through LoadContent or
 * one side at a time, and blank together with ClearContent.
 */
using UnityEngine;

public class AttributeCompCtrl : MonoBehaviour
{
    public SpriteText leftContent;
    public SpriteText rightContent;

    void Start()
    {

    }

    public void SetLeftText(string text)
    {
        leftContent.Text = text;
    }

    public void SetRightText(string text)
    {
        rightContent.Text = text;
    }


    public void LoadContent(string left, string right)
    {
        leftContent.Text = left;
        rightContent.Text = right;
    }


    public void ClearContent()
    {
        leftContent.Text = string.Empty;
        rightContent.Text = string.Empty;
    }
}

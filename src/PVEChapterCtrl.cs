/*
 * Fills a scroll list with one button per chapter, styling each by the chapter's state. A press on
 * an open chapter asks the map manager to load that chapter's map for the player's city. Each
 * button stores its chapter in Data so the press handler can read it back. The running flag is set
 * only at the end of Init, and presses are ignored until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVEChapterCtrl : MonoBehaviour
{
    public GameObject chapterPrefab;
    public UIScrollList scrollList;
    public UIPanelBase contentPanel;
    public SpriteText title;
    public bool running = false;

    private PVEMapManager pveMapManager;

    private void Awake()
    {
        pveMapManager = FindObjectOfType(typeof(PVEMapManager)) as PVEMapManager;
    }

    public void Init(List<PVEChapter> chaptList)
    {
        scrollList.ClearList(true);
        foreach (PVEChapter chapter in chaptList)
        {
            GameObject chapterGo = Instantiate (chapterPrefab) as GameObject;
            UIButton btn = chapterGo.transform.FindChild ("btn").GetComponent<UIButton> ();
            btn.Data = chapter;
            btn.Text = chapter.name;
            // A chapter matching none of the three states keeps its plain name, has no press
            // handler and leaves the prefab's own "active" marker scale.
            if(chapter.state == PVEChapter.ST_LOCK){
                btn.Text = "[#9C9C9C]"+chapter.name;
                btn.controlIsEnabled = false;
                btn.transform.FindChild("active").localScale = Vector3.zero;
            }else if(chapter.state == PVEChapter.ST_OPEN){
                btn.Text = "[#D6F048]"+chapter.name;
                btn.SetValueChangedDelegate(OnPressChapter);
                btn.transform.FindChild("active").localScale = Vector3.zero;
            }else if(chapter.state == PVEChapter.ST_ACTIVE){
                title.Text = chapter.title;
                btn.Text = "[#000000]"+chapter.name;
                btn.transform.FindChild("active").localScale = Vector3.one;
            }
            scrollList.AddItem(chapterGo);
        }
        running = true;
    }

    private void OnPressChapter(IUIObject obj)
    {
        if(running == false){
            return;
        }
        // The cast reads back the chapter that Init stored in btn.Data.
        PVEChapter chapter = (PVEChapter)((IEZDragDrop)obj).Data;
        pveMapManager.LoadPVEMap (chapter.id, UserManager.Instance.playerInfo.CityId);
    }
}

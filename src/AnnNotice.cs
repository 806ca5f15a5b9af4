/*
 * Holds a notice in one of two shapes. LoadFromUJObject fills the detail fields from a content
 * reply: the unread count at the top level and the rest under "data". LoadFromUjObjectList fills
 * the list-row fields from one entry of a list reply. Fields of the shape that was not loaded keep
 * their defaults.
 */
using SelveLix.Data;

public class AnnNotice {
	public int        unrea;
	public long        nid;//nid
    public string    title;
    public string    content;//content
    public long       ctime;//create time
    
    public  long cnid;//普通notice的id
    public  int  newState;
    public  int  readState;
    public  long ctimeList;
    public  string titleList;
    
    public AnnNotice() {}
	public void LoadFromUJObject (UJObject param) {
		unrea = param.GetInt("unrea");
		UJObject annObj = UJObject.NewInstance();
		// The detail fields come from the nested "data" object, not from the top level.
		annObj = param.GetUJObject("data");
		nid = annObj.GetLong("nid");
		title = annObj.GetUtfString("subject");
		content = annObj.GetUtfString("content");
		ctime = annObj.GetLong("ctime");
	}
	
	public void LoadFromUjObjectList (UJObject param) {
		cnid = param.GetLong("cnid");
		newState = param.GetInt("nstate");
		readState = param.GetInt("rstate");
		ctimeList = param.GetLong("ctime");
		titleList = param.GetUtfString("subject");
	}
}

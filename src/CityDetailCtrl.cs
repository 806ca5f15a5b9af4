/*
 * Abstract base for city detail panels: subclasses open themselves for a CityInfo and report MINE
 * or OTHER, and the held info is released on destroy.
 */
using UnityEngine;

public abstract class CityDetailCtrl : AbstractBasePanelCtrl
{
    public enum DETAIL_TYPE
    {
        MINE = 1,
        OTHER=2,
    }

    public UIButton maskBtn, closeBtn;

    protected CityInfo cityInfo;
    /// <summary>
    /// 返回打开类型
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public abstract DETAIL_TYPE OpenSelf(CityInfo info);
    public abstract DETAIL_TYPE GetDetailType();

    protected override void OnDestroy()
    {
        base.OnDestroy();
        cityInfo = null;
    }
}

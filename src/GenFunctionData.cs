/*
 * Describes one office held in a city: its function type, its daily experience gain and, when
 * someone holds it, that general's attributes. LoadFromUJObject reads the top-level ids and the
 * nested "cgdata" object. A nonzero general id in that object creates a GeneralAttributeData and
 * marks the office as held. IsGenNull and IsTakeOffice then let callers tell an empty office from
 * a filled one.
 */
using UnityEngine;
using SelveLix.Data;

/// <summary>
/// 对应武将职能对象
/// </summary>
public class GenFunctionData
{
    private long ciaid; //CityAttributeData唯一标识
    private long cid; //对应City唯一标识
    private int funcType; //对应的职能类型
    private int expUpAmount; //每天经验增加量
    private GeneralAttributeData attData; //当前职能对应武将属性对象
    private float affect;
    /// <summary>
    /// These three affect values are never filled by LoadFromUJObject and change only through their
    /// setters.
    /// </summary>
    private float affectma;
    private float affectmd;
    private float affectmh;

    private string desc;
    
    private bool isTakeOffice;

    public GenFunctionData()
    {
    }

    public void LoadFromUJObject(UJObject param)
    {
        funcType = param.GetInt("fun");
        UJObject genAttObj = param.GetUJObject("cgdata");
        // With no "cgdata" object, attData, isTakeOffice, affect and desc keep their current
        // values, which for a new instance are null, false, 0 and null.
        if(genAttObj != null)
        {
            // An id of 0 means nobody holds the office, so attData is not created and IsGenNull
            // stays true for a fresh instance.
            if (genAttObj.GetInt("id") != 0)
            {
                attData = new GeneralAttributeData();
                attData.LoadFromUJObject(genAttObj);
                isTakeOffice = true;
            }
            else
            {
                isTakeOffice = false;
            }
            // affect and desc are read whether or not a general is assigned.
            affect = genAttObj.GetFloat("affect");
            desc = genAttObj.GetUtfString("desc");
        }
        
        ciaid = param.GetLong("ciaid");
        cid = param.GetLong("cid");
    
        expUpAmount = param.GetInt("exp");
    }

    public bool IsGenNull()
    {
        return attData == null;
    }

    public GeneralAttributeData AttData
    {
        get
        {
            return this.attData;
        }
    }

    public long Ciaid
    {
        get
        {
            return this.ciaid;
        }
    }
    
    public long Cid
    {
        get
        {
            return this.cid;
        }
    }
    
    public int ExpUpAmount
    {
        get
        {
            return this.expUpAmount;
        }
    }

    public int FuncType
    {
        get
        {
            return this.funcType;
        }
    }

    public float Affect
    {
        get
        {
            return affect;
        }
    }

    public float Affectma
    {
        get
        {
            return affectma;
        }
        set
        {
            affectma = value;
        }
    }
    
    public float Affectmd
    {
        get
        {
            return affectmd;
        }
        set
        {
            affectmd = value;
        }
    }

    public float Affectmh
    {
        get
        {
            return affectmh;
        }
        set
        {
            affectmh = value;
        }
    }

    public string Desc
    {
        get
        {
            return desc;
        }
    }

    public bool IsTakeOffice
    {
        get
        {
            return isTakeOffice;
        }
    }
}

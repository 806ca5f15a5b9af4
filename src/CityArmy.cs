/*
 * Read-only record of one army entry in a city, filled once from a message object by
 * LoadFromUJObject and then exposed through getters; nothing here changes it after loading.
 */
using UnityEngine;
using System;
using SelveLix.Data;

public class CityArmy {

    //attribute
    private long id;
    private int type;
    private string name;
    private int count;
    private int prototypeId;
    private float expCostFood;
    private float rationCostFood;
    private int aid;
    private string descr;
	private int costPopulation; //军队消耗人口

    //method
    public CityArmy() { }

    public void LoadFromUJObject(UJObject param){
        // Id comes from the key 'caid', while Aid and PrototypeId are separate integers read from
        // 'aid' and 'prototype'.
        this.id = param.GetLong("caid");
        this.prototypeId	= param.GetInt("prototype");
        this.aid	= param.GetInt("aid");
        this.name = param.GetUtfString("name");
        this.type = param.GetInt("type");
        this.count = param.GetInt("count");
        this.descr = param.GetUtfString("descr");
        // ExpCostFood and RationCostFood are floats taken from 'burden' and 'ration', so they can
        // carry fractions.
        this.expCostFood = param.GetFloat("burden");
        this.rationCostFood = param.GetFloat("ration");
		this.costPopulation = param.GetInt("cospop");
    }

    public int Type { get { return type; } }
    public long Id { get { return id; } }
    public string Name { get { return name; } }
    public int Count { get { return count; } }
    public int PrototypeId { get { return prototypeId;}}
    public float ExpCostFood {get { return expCostFood;}}
    public string Descr {get{ return descr;}}
    public float RationCostFood {get{ return rationCostFood; } }
    public int Aid{ get{ return aid;}}
	public int CostPopulation{get{ return costPopulation; }}
}

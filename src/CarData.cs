/*
 * Fills a car record from one JSON object: scalar fields, six parts each read from a nested object
 * holding name, id and lv, and career statistics read from top-level keys of the same object.
 * Engine, frame, nitrogen, hang and tire go into moutingList in that order, and CarMoutingByID
 * searches that list. MoutingBase.GetValue turns a part's ID and level into a value from
 * DataManager's cost table. SetJsonData must run before any lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarData:Data {

    public int index;
    public int CarId;
    public int state;
    public float CarColor;

    public MoutingBase engine;
    public MoutingBase nitrogen;
    public MoutingBase frame;
    public MoutingBase hang;
    public MoutingBase tire;
    public MoutingBase Weapon;

    /// <summary>
    /// Rebuilt on each SetJsonData call; it holds five parts, and the weapon is not among them.
    /// </summary>
    public List<MoutingBase> moutingList;
    public Career career = new Career();

    public override void SetJsonData(LitJson.JsonData jData)
    {

        // A new list per call keeps a second parse from adding parts on top of the first.
        moutingList = new List<MoutingBase>();
        moutingList.Clear();
        index = int.Parse(jData["index"].ToString());
        // CarId comes from the "job" key, and CarColor below is parsed as a float from "color".
        CarId = int.Parse(jData["job"].ToString());
        state = int.Parse(jData["state"].ToString());
        CarColor = float.Parse(jData["color"].ToString());

        engine = new MoutingBase();
        engine.name = jData["engine"]["name"].ToString();
        engine.ID = int.Parse(jData["engine"]["id"].ToString());
        engine.lv = int.Parse(jData["engine"]["lv"].ToString());
        moutingList.Add(engine);

        frame = new MoutingBase();
        frame.name = jData["frame"]["name"].ToString();
        frame.ID = int.Parse(jData["frame"]["id"].ToString());
        frame.lv = int.Parse(jData["frame"]["lv"].ToString());
        moutingList.Add(frame);

        nitrogen = new MoutingBase();
        nitrogen.name = jData["nitrogen"]["name"].ToString();
        nitrogen.ID = int.Parse(jData["nitrogen"]["id"].ToString());
        nitrogen.lv = int.Parse(jData["nitrogen"]["lv"].ToString());
        moutingList.Add(nitrogen);

        hang = new MoutingBase();
        hang.name = jData["hang"]["name"].ToString();
        hang.ID = int.Parse(jData["hang"]["id"].ToString());
        hang.lv = int.Parse(jData["hang"]["lv"].ToString());
        moutingList.Add(hang);

        tire = new MoutingBase();
        tire.name = jData["tire"]["name"].ToString();
        tire.ID = int.Parse(jData["tire"]["id"].ToString());
        tire.lv = int.Parse(jData["tire"]["lv"].ToString());
        moutingList.Add(tire);

        // The weapon is parsed like the other parts but is not added to moutingList, so
        // CarMoutingByID never returns it.
        Weapon = new MoutingBase();
        Weapon.name = jData["weapon"]["name"].ToString();
        Weapon.ID = int.Parse(jData["weapon"]["id"].ToString());
        Weapon.lv = int.Parse(jData["weapon"]["lv"].ToString());

        // Career values are read from the same top-level object, not from a nested one.
        setCareerJson(jData);

    }
    /// <summary>
    /// Linear scan in list order; if two parts share an ID, the earlier one wins.
    /// </summary>
    public MoutingBase CarMoutingByID(int id)
    {
        for (int i = 0; i < moutingList.Count; i++)
        {
            if (id == moutingList[i].ID)
            {
                return moutingList[i];
            }
        }
       //出错处理
        Debug.LogError("Not Find MoutingID ==" + id);
        // On a miss the error is logged and the first entry, the engine, is returned, so callers
        // get a part rather than null; for example, id 999 with no match yields the engine.
        return moutingList[0];
    }

    void setCareerJson(LitJson.JsonData jData)
    {
        career.AllMileage = int.Parse(jData["AllMileage"].ToString());
        career.ArenaMileage = int.Parse(jData["ArenaMileage"].ToString());
        career.PropMileage = int.Parse(jData["PropMileage"].ToString());
        career.SingleArenaHighScore = int.Parse(jData["SingleArenaHighScore"].ToString());
        career.SinglePropHighScore = int.Parse(jData["SinglePropHighScore"].ToString());

        career.PassStar = int.Parse(jData["PassStar"].ToString());
        career.GetDollars = int.Parse(jData["GetDollars"].ToString());
        career.ChangeDressCount = int.Parse(jData["ChangeDressCount"].ToString());
        career.ChangeColorCount = int.Parse(jData["ChangeColorCount"].ToString());
        career.GetChampionCount = int.Parse(jData["GetChampionCount"].ToString());

        career.ArenaHighIntegral = int.Parse(jData["ArenaHighIntegral"].ToString());
        career.MaxSeasonRank = int.Parse(jData["MaxSeasonRank"].ToString());
        career.ArenaCount = int.Parse(jData["ArenaCount"].ToString());
        career.ArenaChampionCount = int.Parse(jData["ArenaChampionCount"].ToString());

        career.PropCount = int.Parse(jData["PropCount"].ToString());
        career.UsePropCount = int.Parse(jData["UsePropCount"].ToString());
        career.PropChampionCount = int.Parse(jData["PropChampionCount"].ToString());

        career.DamageCount = int.Parse(jData["DamageCount"].ToString());
    }
}


public class MoutingBase
{
    public string name;
    public int ID;
    public int lv;
    /// <summary>
    /// Not set by SetJsonData.
    /// </summary>
    public int state;

    public float GetValue()
    {
        // lv is used directly as the index, so it must lie within CostValue's range.
        return CInstance<DataManager>.GetInstance().read.GetMoutigCostByID(ID).CostValue[lv].attValue;
    }

    
}

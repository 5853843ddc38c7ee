/*
 * Holds the player's one stored skill as a singleton. AddSkill takes a config and charge count
 * from NativeDataOfBattle and updates the battle UI, and UseSkill spends one charge on the effect
 * that matches the skill id. Effects reuse objects from PrefabRetrieveManager when it returns one;
 * otherwise they instantiate the prefabs cached by LoadSkillPrefabs, which must run first. Skill04
 * is fired separately through UseSkillForce from its own config, without touching the stored skill
 * or its charges.
 */
using System.Collections;
using System.Collections.Generic;
using DefineEnum;
using DG.Tweening;
using UnityEngine;

public class BattleSkillManager : CInstance<BattleSkillManager> {
    SkillConfig CurrentSkill;
    /// <summary>
    /// HasSkill and NumberOfSkills move together; CurrentSkill stays assigned after the charges run
    /// out.
    /// </summary>
    bool HasSkill = false;
    int NumberOfSkills = 0;

    GameObject FollowBullet;
    GameObject PlaneEffect;
    GameObject PlaneByParticipantEffect;
    GameObject InvincibleEffect;
    AudioClip InvincibleAudio;


    public void LoadSkillPrefabs() {
        FollowBullet = Resources.Load("Prefabs/Players/Weapon/Bullet/FollowBullet01") as GameObject;

        PlaneEffect = Resources.Load("Prefabs/Item/Item_Plane") as GameObject;

        PlaneByParticipantEffect = Resources.Load("Prefabs/Item/Item_PlaneByParticipant") as GameObject;
        InvincibleEffect = Resources.Load("Effect/animation/car/effect_chaofuhe") as GameObject;
        InvincibleAudio = Resources.Load("Prefabs/Audio/Sound/Invincible(Chaofuhe)") as AudioClip;

        // Clears any skill held over from a previous battle.
        HasSkill = false;
        NumberOfSkills = 0;
    }


    //基础配置
    public void AddSkill(string id, int number = 1) {
        // While a skill is held, every pickup is ignored, even one with a different id, so charges
        // never stack.
        if (HasSkill) {
            return;
        }

        // An unknown id is only logged, and the current state is left unchanged.
        SkillConfig skilldata = CInstance<NativeDataOfBattle>.GetInstance().Skilldata.GetSkillById(id);

        if (skilldata != null) {
            CInstance<BattleFieldManager>.GetInstance().MainUI.SetSkillIcon(skilldata.Icon);
            CurrentSkill = skilldata;
            HasSkill = true;
            NumberOfSkills = number;
            CInstance<BattleFieldManager>.GetInstance().MainUI.SetSkillNumber(NumberOfSkills);
        }
        else {
            Debug.Log(" no skill:" + id);
        }
    }


    /// <summary>
    /// Returns false with no skill. Otherwise it returns true and spends a charge even when the id
    /// matches none of the three branches.
    /// </summary>
    public bool UseSkill() {
        if (!HasSkill) {
            return false;
        }

        CarBase SelfCar = CInstance<BattleFieldManager>.GetInstance().PlayerCar;

        if (CurrentSkill.Id == "Skill01") {
            _AddPlane(SelfCar);
        }
        else if (CurrentSkill.Id == "Skill02") {
            _AddInvincibleBuff(SelfCar);
        }
        else if (CurrentSkill.Id == "Skill03") {
            _AddFollowBullet(SelfCar);
        }

        // Example: after AddSkill("Skill02", 2), the first use leaves 1 charge; the second leaves
        // 0, clears HasSkill and blanks the icon.
        NumberOfSkills--;
        CInstance<BattleFieldManager>.GetInstance().MainUI.SetSkillNumber(NumberOfSkills);
        print(NumberOfSkills);
        if (NumberOfSkills <= 0) {
            print(NumberOfSkills);
            HasSkill = false;
            CInstance<BattleFieldManager>.GetInstance().MainUI.SetSkillIcon(string.Empty);
        }

        return true;
    }

    public void UseSkillForce(string SkillName) {
        if (SkillName == "Skill04") {
            CarBase SelfCar = CInstance<BattleFieldManager>.GetInstance().PlayerCar;
            _AddPlaneByParticipant(SelfCar);
        }
    }

    /// <summary>
    /// Spawns 10 units left of and 7 above the car at z 0, then slides 40 units right over
    /// InfluenceDuration while its weapon fires at a -45 degree z rotation.
    /// </summary>
    void _AddPlane(CarBase SelfCar) {
        var obj = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(PlaneEffect.name);
        if (obj == null)
        {
            obj = GameObject.Instantiate(PlaneEffect);
            // Only a new instance is parented here; a pooled one keeps its current parent.
            obj.transform.parent = CInstance<BattleFieldManager>.GetInstance().GetFollowCameraLayer();
        }
        
        obj.transform.position = new Vector3(SelfCar.transform.position.x - 10, SelfCar.transform.position.y + 7, 0);
        obj.transform.DOBlendableMoveBy(new Vector3(40, 0, 0), CurrentSkill.InfluenceDuration);
        obj.GetComponent<DestroyByTime>().Play();

        WeaponBase weapon = obj.GetComponentInChildren<WeaponBase>();
        weapon.SetConfigAndPlay(CurrentSkill.InfluenceValue, CurrentSkill.InfluenceFrequency,
            CurrentSkill.InfluenceTimes, new Vector3(0, 0, -45));
    }


    void _AddInvincibleBuff(CarBase SelfCar) {
        // The invincible buff lasts InfluenceDuration; the sound plays only if the clip loaded.
        SelfCar.AddBuff(DefineEnum.AdditionTypeOfCar.Invincible, 0, CurrentSkill.InfluenceDuration);

        if (InvincibleAudio) {
            CInstance<BattleFieldManager>.GetInstance().PlaySound(InvincibleAudio, false);
        }

        var obj = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(InvincibleEffect.name);
        if (obj == null)
        {
            // Only a new instance is attached under the car's effect control and given a
            // DestroyByTime set to the skill duration; a pooled object is reused with the parent
            // and Duration it already has.
            obj = GameObject.Instantiate(InvincibleEffect);
            obj.transform.parent = SelfCar.GetEffectControl().transform;
            obj.transform.localPosition = InvincibleEffect.transform.localPosition;
            obj.transform.localRotation = InvincibleEffect.transform.localRotation;

            DestroyByTime destroyByTime = obj.AddComponent<DestroyByTime>();
            destroyByTime.Duration = CurrentSkill.InfluenceDuration;
        }
        
        obj.GetComponent<DestroyByTime>().Play();
    }

    void _AddFollowBullet(CarBase SelfCar) {
        // Starts only if the prefab loaded and its BulletBase reports the Follow type.
        if (this.FollowBullet != null && this.FollowBullet.GetComponent<BulletBase>().GetBulletType() ==
            DefineEnum.BulletType.Follow) {
            StartCoroutine(_FollowBulletStart(SelfCar));
        }
    }

    /// <summary>
    /// Fires InfluenceTimes bullets, one every InfluenceFrequency seconds of realtime, until the car
    /// is destroyed.
    /// </summary>
    IEnumerator _FollowBulletStart(CarBase SelfCar) {
        // CurrentSkill is re-read on every pass, so a skill added mid-loop changes later shots.
        // Example: Times 3 and Frequency 0.5 fire at 0, 0.5 and 1.0 s, and the loop ends at 1.5 s.
        int CurrentTimesCount = 0;
        while (SelfCar != null && CurrentTimesCount < CurrentSkill.InfluenceTimes) {
            _CreateFollowBullet(SelfCar);
            yield return new WaitForSecondsRealtime(CurrentSkill.InfluenceFrequency);
            CurrentTimesCount++;
        }

        yield break;
    }

    void _CreateFollowBullet(CarBase SelfCar) {
        var obj = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(FollowBullet.name);
        if (obj == null)
        {
            obj = GameObject.Instantiate(FollowBullet);
            obj.transform.parent = CInstance<BattleFieldManager>.GetInstance().GetEffectLayer();
        }
        
        // The bullet spawns 1.5 units above the car with zero rotation.
        obj.transform.position = SelfCar.transform.position + new Vector3(0, 1.5f, 0);
        obj.transform.rotation = Quaternion.Euler(Vector3.zero);

        if (SelfCar == null) {
            // Player cars get the player bullet layer and participants get the participant bullet
            // layer; other control types keep the layer the object already had.
            obj.layer = LayerMask.NameToLayer(DefineLayerName.PlayerBulletName);
        }
        else if (SelfCar.GetCarControlType() == DefineEnum.CarControlType.Player) {
            obj.layer = LayerMask.NameToLayer(DefineLayerName.PlayerBulletName);
        }
        else if (SelfCar.GetCarControlType() == DefineEnum.CarControlType.Participant) {
            obj.layer = LayerMask.NameToLayer(DefineLayerName.ParticipantBulletName);
        }


        BulletBase follow = obj.GetComponent<BulletBase>();
        // Targeting uses the car's own layer, so a player-fired bullet chases the robot nearest to
        // the player car, and any other bullet chases the player car.
        CarBase target = CInstance<BattleFieldManager>.GetInstance().GetClosestTarget(SelfCar.gameObject.layer);

        follow.ResetData(new Vector3(0.5f, 0.5f, 0), CurrentSkill.InfluenceValue, 1.0f, target);
    }


    void _AddPlaneByParticipant(CarBase SelfCar) {
        // Skill04's config is looked up on every call, and nothing happens if it is missing. The
        // motion matches _AddPlane, but the spawn uses this config instead of CurrentSkill.
        SkillConfig skilldata = CInstance<NativeDataOfBattle>.GetInstance().Skilldata.GetSkillById("Skill04");
        if (skilldata != null) {
            var obj = CInstance<PrefabRetrieveManager>.GetInstance().GetGameObject(PlaneByParticipantEffect.name);
            if (obj == null)
            {
                obj = GameObject.Instantiate(PlaneByParticipantEffect);
                obj.transform.parent = CInstance<BattleFieldManager>.GetInstance().GetFollowCameraLayer();
            }
            obj.transform.position = new Vector3(SelfCar.transform.position.x - 10, SelfCar.transform.position.y + 7,
                0);
            obj.transform.DOBlendableMoveBy(new Vector3(40, 0, 0), skilldata.InfluenceDuration);
            obj.GetComponent<DestroyByTime>().Play();

            WeaponBase weapon = obj.GetComponentInChildren<WeaponBase>();
            weapon.SetConfigAndPlay(skilldata.InfluenceValue, skilldata.InfluenceFrequency, skilldata.InfluenceTimes,
                new Vector3(0, 0, -45));
        }
    }
}

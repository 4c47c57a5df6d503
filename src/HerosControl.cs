/*
 * Creates map entities from config rows, tracks each with its name label, and rewrites the whole
 * saved list in PlayerPrefs after every creation or removal. Instance makes its own GameObject on
 * first use. Init must run with the avatar before any random placement, and it loads the saved
 * list or builds a starting map only on its first call. Update moves each name label to its
 * entity's screen point every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// The map's entities (dinosaurs, trainers, lure boxes) round the avatar, their name labels and the
// day's trainer challenge count. Entities are saved per player as "<PlayName>_entities".
public class HerosControl : MonoBehaviour
{
    private static HerosControl _instance = null;

    public int challengeTimes;
    // Label offset above an entity's position.
    public Vector3 nameOffset = new Vector3(0, 6f, 0);

    private GameObject avatar;
    /// <summary>
    /// Once set, later Init calls only swap the avatar, so changing heroes keeps the entities
    /// already on the map.
    /// </summary>
    private bool isLoaded;
    private List<Entity> entityList = new List<Entity>();
    private Dictionary<Entity, GameObject> nameDic = new Dictionary<Entity, GameObject>();

    public static HerosControl Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new GameObject("HerosControl").AddComponent<HerosControl>();
            }
            return _instance;
        }
    }

    string EntitiesKey
    {
        get
        {
            return PlayInfo.Instance.PlayName + "_entities";
        }
    }

    public void Init(GameObject avatar)
    {
        this.avatar = avatar;
        if (isLoaded)
        {
            return;
        }
        isLoaded = true;

        // The count only holds for the day it was saved.
        string today = DateTime.Now.ToString("yyyyMMdd");
        // The saved yyyyMMdd string is compared with today's in local time; any other day, or
        // nothing saved, restarts the count at 0.
        challengeTimes = PlayerPrefs.GetString(PlayInfo.Instance.PlayName + "_challengeDate") == today
            ? PlayerPrefs.GetInt(PlayInfo.Instance.PlayName + "_challengeTimes") : 0;

        string entities = PlayerPrefs.GetString(EntitiesKey);
        // Removing every entity saves an empty string, so the next first Init builds a fresh start
        // map, which CreateModel saves in turn.
        if (string.IsNullOrEmpty(entities))
        {
            CreateStartModels();
            return;
        }
        foreach (string info in entities.Split('|'))
        {
            // Each piece is what one entity's ParseEntity wrote in SaveEntities, in the order the
            // entities were created.
            Entity.LoadEntity(info);
        }
    }

    // A new map: 3 dinosaurs in reach, 1 out of reach, a trainer and a lure box.
    void CreateStartModels()
    {
        for (int i = 0; i < 3; i++)
        {
            CreateSpriteModel(RandomPos(15f, 30f));
        }
        // With min and max equal, this dinosaur lands exactly 60 units from the avatar.
        CreateSpriteModel(RandomPos(60f, 60f));
        CfgMonsters trainer = GetCfgMonstersByRandom();
        CreateModel(trainer.preName, RandomPos(15f, 30f), RayType.Monster, trainer);
        CfgMonsters box = ConfigMgr.Instance.GetCfgMonstersDic(1);
        CreateModel(box.preName, RandomPos(15f, 30f), RayType.Player, box);
    }

    public void CreateAroundSpriteModel()
    {
        for (int i = 0; i < 3; i++)
        {
            CreateSpriteModel(RandomPos(10f, 35f));
        }
    }

    Entity CreateSpriteModel(Vector3 pos)
    {
        List<CfgSprites> sprites = ConfigMgr.Instance.GetCfgSprites();
        // Range with ints excludes the upper bound, so any row from 0 to Count-1 can be picked; an
        // empty table makes the indexing throw.
        CfgSprites cfg = sprites[UnityEngine.Random.Range(0, sprites.Count)];
        return CreateModel(cfg.preName, pos, RayType.Pet, cfg);
    }

    // A point on the avatar's ground plane between min and max away from it.
    Vector3 RandomPos(float min, float max)
    {
        // A random yaw turns forward into a flat unit direction, so the point keeps the avatar's
        // height; yaw 90 gives (1,0,0), and RandomPos(15f, 30f) then lies 15 to 30 units along +x.
        Vector3 dir = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0) * Vector3.forward;
        return avatar.transform.position + dir * UnityEngine.Random.Range(min, max);
    }

    public CfgMonsters GetCfgMonstersByRandom()
    {
        // Id 1 is the lure box, so it is left out; a table holding only id 1 leaves an empty list
        // and the indexing throws.
        List<CfgMonsters> trainers = ConfigMgr.Instance.GetCfgMonsters().FindAll(cfg => cfg.id != 1);
        return trainers[UnityEngine.Random.Range(0, trainers.Count)];
    }

    public Entity CreateModel(string preName, Vector3 pos, RayType type, Config cfg)
    {
        GameObject model = Instantiate(ConfigMgr.Instance.GetModel(preName));
        model.transform.position = pos;
        model.transform.localScale = Vector3.one * 10;

        Entity entity;
        if (type == RayType.Monster)
        {
            entity = model.AddComponent<Monster>();
        }
        else if (type == RayType.Pet)
        {
            entity = model.AddComponent<Pet>();
        }
        else
        {
            entity = model.AddComponent<Player>();
        }
        entity.SetData(cfg, type);

        // PlayerControl picks map taps on layer Player and needs the Entity beside the collider.
        NGUITools.SetLayer(model, LayerMask.NameToLayer("Player"));
        if (model.GetComponent<Collider>() == null)
        {
            model.AddComponent<BoxCollider>();
        }

        // The names' parent may be hidden, so inactive labels are searched too.
        GameObject nameObj = PnlMgr.Instance.CreateMonsterName();
        UILabel[] labels = nameObj.GetComponentsInChildren<UILabel>(true);
        if (labels.Length > 0)
        {
            // Any cfg that is not CfgSprites is cast to CfgMonsters, so passing another Config
            // type throws InvalidCastException.
            labels[0].text = cfg is CfgSprites ? ((CfgSprites)cfg).name : ((CfgMonsters)cfg).name;
        }

        entityList.Add(entity);
        nameDic[entity] = nameObj;
        // Every creation rewrites the full list, so CreateStartModels saves six times.
        SaveEntities();
        return entity;
    }

    public void RemoveModel(Entity entity)
    {
        entityList.Remove(entity);
        GameObject nameObj;
        if (nameDic.TryGetValue(entity, out nameObj))
        {
            Destroy(nameObj);
            nameDic.Remove(entity);
        }
        // Destroy is deferred to the end of the frame, but the entity is already out of
        // entityList, so the save below leaves it out.
        Destroy(entity.gameObject);
        SaveEntities();
    }

    void SaveEntities()
    {
        List<string> infos = new List<string>();
        for (int i = 0; i < entityList.Count; i++)
        {
            infos.Add(entityList[i].ParseEntity());
        }
        PlayerPrefs.SetString(EntitiesKey, string.Join("|", infos.ToArray()));
    }

    public void SaveChallengeTimes()
    {
        PlayerPrefs.SetInt(PlayInfo.Instance.PlayName + "_challengeTimes", challengeTimes);
        // The count is written with today's date, and Init accepts it only on that same day.
        PlayerPrefs.SetString(PlayInfo.Instance.PlayName + "_challengeDate", DateTime.Now.ToString("yyyyMMdd"));
    }

    void Update()
    {
        if (PlayerControl.Instance == null || PnlMgr.Instance.uiCamera == null)
        {
            return;
        }
        // Each label follows its entity on screen, in the plane of the names' parent.
        foreach (KeyValuePair<Entity, GameObject> pair in nameDic)
        {
            // Entries whose entity or label has been destroyed compare equal to null and are
            // skipped.
            if (pair.Key == null || pair.Value == null)
            {
                continue;
            }
            Vector3 screenPos = PlayerControl.Instance.mainCamera.WorldToScreenPoint(pair.Key.transform.position + nameOffset);
            Transform label = pair.Value.transform;
            label.position = PnlMgr.Instance.uiCamera.ScreenToWorldPoint(screenPos);
            // The main camera's depth in screenPos.z becomes the UI camera's distance, so local z
            // is zeroed afterwards to put the label back in its parent's plane.
            label.localPosition = new Vector3(label.localPosition.x, label.localPosition.y, 0);
        }
    }
}

/*
 * Gives scene objects a ray type and config entry, and turns them to and from a text form.
 * ParseEntity writes type, config id and position joined by underscores. LoadEntity splits that
 * text back, looks up the config by id and asks HerosControl to build the model. SetData must run
 * before ParseEntity, since that reads cfg.id. Subclasses override OnTop for their tap response.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
///模型抽象类
///=================================
///此类写模型与逻辑相关操作 
/// </summary>
public class Entity: MonoBehaviour
{
    public RayType rayType;
    public Config cfg;
    public Vector3 startPos = Vector3.zero;

    public virtual void SetData(Config cfg, RayType rType)
    {
        this.cfg = cfg;
        this.rayType = rType;
    }

    public virtual string  ParseEntity()
    {
        // Gives a string such as "Monster_5_(1.25, 0, 2)", with every digit kept.
        return rayType.ToString() + "_" + cfg.id + "_" +  transform.position.ToString("R");
    }

    /// <summary>
    /// Takes the text from ParseEntity. The third part must hold three comma-separated numbers,
    /// parsed with the invariant culture so a dot is the decimal mark. A type name that matches
    /// none of the branches returns null.
    /// </summary>
    public static Entity LoadEntity(string entityInfo, bool isCreateModel = true)
    {
        string[] entityStr = entityInfo.Split('_');
        string[] posStr = entityStr[2].Replace("(", string.Empty).Replace(")", string.Empty).Split(',');
        Vector3 pos = new Vector3(float.Parse(posStr[0], CultureInfo.InvariantCulture), float.Parse(posStr[1], CultureInfo.InvariantCulture), float.Parse(posStr[2], CultureInfo.InvariantCulture));

        Entity entity = null;
        if (entityStr[0] == (RayType.Monster).ToString())
        {
            CfgMonsters m_cfg = ConfigMgr.Instance.GetCfgMonstersDic(int.Parse(entityStr[1]));
            entity = HerosControl.Instance.CreateModel(m_cfg.preName, pos, RayType.Monster, m_cfg);
        }
        else if (entityStr[0] == (RayType.Pet).ToString())
        {
            CfgSprites m_cfg = ConfigMgr.Instance.GetcfgSprite(int.Parse(entityStr[1]));
            entity = HerosControl.Instance.CreateModel(m_cfg.preName, pos, RayType.Pet, m_cfg);
        }
        else if (entityStr[0] == (RayType.Player).ToString())
        {
            CfgMonsters m_cfg = ConfigMgr.Instance.GetCfgMonstersDic(int.Parse(entityStr[1]));
            entity = HerosControl.Instance.CreateModel(m_cfg.preName, pos, RayType.Player, m_cfg);
        }

        return entity;
    }

    public virtual void OnTop()
    {
        
    }

}

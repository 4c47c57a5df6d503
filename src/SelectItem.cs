/*
 * Fills one row of up to three hero choices on the skin selection screen. Each filled slot gets
 * its own copy of the hero model, which is handed to UIModelDisplayMgr under the hero's preName
 * and shown through the slot's UIFBXDisplaySprite. Clicking a slot passes that hero and the
 * clicked object to SelectSkinPnl.Instance.
 */
using UnityEngine;

public class SelectItem : MonoBehaviour
{
    public UIFBXDisplaySprite[] items;
    CfgHeros[] cfgHeros;
    GameObject[] models;
    int index;
    /// <summary>
    /// datas[0] is the row index and datas[1..3] are the heroes, null for an empty slot; items must
    /// hold at least three entries.
    /// </summary>
    public void SetData(params object[] datas)
    {
        index = (int)datas[0];

        cfgHeros = new CfgHeros[items.Length];
        models = new GameObject[items.Length];

        cfgHeros[0] = (CfgHeros)datas[1];
        cfgHeros[1] = (CfgHeros)datas[2];
        cfgHeros[2] = (CfgHeros)datas[3];

        // The arrays are as long as items, but only the first three entries are filled, so any
        // later slots stay null and are skipped.
        for (int i = 0; i < cfgHeros.Length; i++)
        {
            if (cfgHeros[i] != null)
            {
                models[i] = CreateModel(cfgHeros[i], items[i].gameObject);

                // Each display gets its own x offset, rowOffset × row + slot × 10. For example,
                // row 2, slot 1 gives 20 × 2 + 10 = 50.
                UIModelDisplayMgr.Instance.CreateUIModelDisplay(cfgHeros[i].preName, 304, 406, LayerMask.NameToLayer("UI_Model"), LayerMask.NameToLayer("UI_Model"), new Vector3(rowOffset * index + i * 10, 0, 0));
                UIModelDisplayMgr.Instance.AttachObject(cfgHeros[i].preName, cfgHeros[i].preName, models[i], new Vector3(0, -1.8f, 0));
                UIModelDisplayMgr.Instance.BindUIFBXSprite(cfgHeros[i].preName, items[i]);
                items[i].Bind(cfgHeros[i].preName);
            }
        }
        // Set for all three slots, even empty ones; clicking an empty slot passes a null hero to
        // SetSelectModel.
        UIEventListener.Get(items[0].gameObject).onClick = OnClickSelect1;
        UIEventListener.Get(items[1].gameObject).onClick = OnClickSelect2;
        UIEventListener.Get(items[2].gameObject).onClick = OnClickSelect3;
    }

    /// <summary>
    /// The step in x between rows of displays. It is a field initializer, so it is already set when
    /// SetData runs.
    /// </summary>
    int rowOffset = 20;
    public void OnClickSelect1(GameObject go)
    {
        OnClickSelect(go, 0);
    }
    public void OnClickSelect2(GameObject go)
    {
        OnClickSelect(go, 1);
    }
    public void OnClickSelect3(GameObject go)
    {
        OnClickSelect(go, 2);
    }

    public void OnClickSelect(GameObject go,int index)
    {
        SoundMgr.Instance.PlayBtnSound();
        SelectSkinPnl.Instance.SetSelectModel(cfgHeros[index], go);
    }

    GameObject CreateModel(CfgHeros hero, GameObject parentObj)
    {

        GameObject goInstance = UnityEngine.Object.Instantiate(ConfigMgr.Instance.GetModel(hero.preName));
        // The display copy has its Animator and CharacterController removed, and it is named after
        // the hero rather than the prefab.
        GameMgr.ChangeShader(goInstance,new Color(0.7058824f,0.7058824f,0.7058824f), "Glow 11/Unity/Self-Illumin/Diffuse", "FenneRoShader/Characters/CharactersTemplateWithNormal");
        if (goInstance.GetComponent<Animator>() != null)
        {
            UnityEngine.Object.Destroy(goInstance.GetComponent<Animator>());
        }
        if (goInstance.GetComponent<CharacterController>() != null)
        {
            UnityEngine.Object.Destroy(goInstance.GetComponent<CharacterController>());
        }
        goInstance.name = hero.name;
        return goInstance;
    }
}

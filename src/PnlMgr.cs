/*
 * A lazily created singleton that loads every UI prefab from the UI resource folder. It creates
 * each panel on its first Open, caches it by name and parents it under the UI camera at a depth
 * set by its layer. pnlList records opened names newest first, so OnClose can reopen the panel
 * opened before the one being closed. lastUIName tracks the latest non-dialog panel, so OnOpen can
 * close it before switching. Init must run before any Open, since it fills uiDic and finds the UI
 * camera.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

public class PnlMgr
{
    private static PnlMgr _instance = null;
    /// <summary>
    /// uiDic maps prefab names to prefabs; cacheUIDic maps the same names to panel instances
    /// already created.
    /// </summary>
    private Dictionary<string, GameObject> uiDic = new Dictionary<string, GameObject>();
    private Dictionary<string, Pnl> cacheUIDic = new Dictionary<string, Pnl>();

    public UIPnlName parentUIPnlName = UIPnlName.MainUI;
    public Camera uiCamera;
    public GameObject monsterNamesObj;

    int layer = 1;
    List<string> pnlList = new List<string>();
    string lastUIName = string.Empty;

    #region 创建UI的单利管理器
    public PnlMgr()
    {
    }

    public static PnlMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PnlMgr();
            }
            return _instance;
        }
    }
    #endregion

    public void Init()
    {
        #region 加载Resources/UI文件夹下所有prefab
        GameObject[] objs = AssetsManager.LoadResources<GameObject>("UI");
        for (int i = 0; i < objs.Length; ++i)
        {
            // Dictionary.Add throws on a duplicate key, so two prefabs with the same name stop
            // Init.
            uiDic.Add(objs[i].name, objs[i]);
        }
        #endregion

        uiCamera = GameObject.Find("UI Root/UICamera").GetComponent<Camera>();

        monsterNamesObj = GameObject.Find("UI Root/UICamera/MonsterNames");
        Open(UIPnlName.LoadingUI);
    }

    public void OnOpen(UIPnlName name, params object[] datas)
    {
        // Closes the current full-screen panel before opening the next, so only dialogs stack on
        // top of it.
        if (!string.IsNullOrEmpty(lastUIName) && cacheUIDic.ContainsKey(lastUIName))
        {
            cacheUIDic[lastUIName].Close();
        }
        Open(name, datas);
    }

    public void Open(UIPnlName name, params object[] datas)
    {
        // The enum member's name is the prefab key, so each UIPnlName member must match a prefab's
        // name.
        Pnl pnl = this.Open(name.ToString(), false);
        pnl.SetData(datas);
    }

    public void Close(string name, bool isDestory = false)
    {
        if(cacheUIDic.ContainsKey(name))
        {
            // Without isDestory the cached instance is only closed and reused by the next Open;
            // with it the instance is destroyed and removed, so the next Open creates a fresh
            // copy.
            if (isDestory == false)
            {
                this.cacheUIDic[name].Close();
            }
            else
            {
                //释放资源
                GameObject.Destroy(cacheUIDic[name].gameObject);
                cacheUIDic.Remove(name);
            }
        }
    }

    public Pnl Open(string name, bool isNext = false)
    {
        if (uiDic.ContainsKey(name))
        {
            if (!cacheUIDic.ContainsKey(name))
            {
                cacheUIDic.Add(name, GameObject.Instantiate<GameObject>(uiDic[name]).GetComponent<Pnl>());
            }
            Pnl pnl = cacheUIDic[name];

            Vector3 localPos = Vector3.zero;
            if (pnl.layer == UILayerEnum.Default)
            {
                localPos = new Vector3(0, 0, 0);
            }
            else if (pnl.layer == UILayerEnum.Dialog)
            {
                // Dialog panels are placed at local z -2000; Default panels, and any other layer,
                // stay at z 0.
                localPos = new Vector3(0, 0, -2000);
            }
            pnl.transform.parent = uiCamera.transform;
            pnl.transform.localPosition = localPos;
            pnl.transform.localScale = Vector3.one;
            // isNext only activates the GameObject instead of calling the panel's own Open.
            if (!isNext)
                pnl.Open();
            else
                pnl.gameObject.SetActive(true);

            // Names are pushed to the front on every open, so opening A then B gives [B, A], and a
            // panel opened twice appears twice.
            pnlList.Insert(0, name);

            if (pnl.layer != UILayerEnum.Dialog)
            {
                lastUIName = name;
            }

            return pnl;
        }
        else
        {
            Debug.Log(name + "UI resource does not exist");
        }

        return null;
    }

    public void OnClose(string name, bool isNext = false)
    {
        // Reopens the entry just after name, which is the panel opened before it. That entry is
        // removed because Open pushes it to the front again, and name is removed as it closes.
        int index = pnlList.IndexOf(name);
        // Does nothing when name is absent or is the oldest entry; with [B, A], OnClose(B) removes
        // both, closes B and reopens A, leaving [A].
        if (index > -1 && index + 1 < pnlList.Count)
        {
            string uiName = pnlList[index + 1];
            pnlList.RemoveAt(index + 1);
            pnlList.RemoveAt(index);
            this.Close(name);
            this.Open(uiName, isNext);
        }
    }

    public GameObject CreateMonsterName()
    {
        // Needs a prefab named MonsterName among those loaded by Init, or the lookup throws.
        GameObject temp = GameObject.Instantiate<GameObject>(uiDic["MonsterName"]);
        temp.transform.parent = monsterNamesObj.transform;
        temp.transform.localPosition = Vector3.zero;
        temp.transform.localScale = Vector3.one;
        return temp;
    }
}

/*
 * Shows the creature that was just caught. SetData receives a CfgSprites, replaces any previous
 * model with a fresh clone under mModle and shows the name. OK returns to MainUI.
 */
using UnityEngine;

public class CongratsPnl : Pnl
{
    [SerializeField]
    UILabel name;
    [SerializeField]
    UILabel yaoshuiNum;
    [SerializeField]
    UIButton okbtn;
    [SerializeField]
    private GameObject mModle;
    private CfgSprites cfgSprites;
    GameObject modelObj;
    public override string GetPnlName()
    {
        return UIPnlName.CongratsUI.ToString();
    }
    public override void Open()
    {
        base.Open();
        UIEventListener.Get(okbtn.gameObject).onClick = OnClickOkBtn;
    }
    public override void SetData(params object[] data)
    {
        cfgSprites = (CfgSprites)data[0];
        // The panel object is reused between opens, so the model from the last catch is destroyed
        // first.
        if (modelObj != null)
            GameObject.Destroy(modelObj);

        modelObj = CreateModel(cfgSprites.preName, mModle);
        name.text = cfgSprites.name;
    }
    void OnClickOkBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        PnlMgr.Instance.Open(UIPnlName.MainUI);
        Close();
    }
    /// <summary>
    /// Clones the model, removes its CharacterController and moves the whole hierarchy to the "UI"
    /// layer.
    /// </summary>
    GameObject CreateModel(string name, GameObject parentObj)
    {
        GameObject spriteModelObj = ConfigMgr.Instance.GetModel(name);

        spriteModelObj = GameObject.Instantiate(spriteModelObj);
        if (spriteModelObj.GetComponent<CharacterController>() != null)
            GameObject.Destroy(spriteModelObj.GetComponent<CharacterController>());
       
        spriteModelObj.transform.parent = parentObj.transform;
        spriteModelObj.transform.localPosition = Vector3.zero;
        // This sets a world rotation, not a local one, so the parent's rotation does not add to
        // it.
        spriteModelObj.transform.rotation = Quaternion.Euler(new Vector3(0,-155,0));
        spriteModelObj.transform.localScale = Vector3.one * 2;
        // Each call adds 20 to PlayInfo.cup, so each SetData awards 20 medals; for example, 10
        // becomes 30.
        PlayInfo.Instance.cup += 20;
        Transform[] objs = spriteModelObj.GetComponentsInChildren<Transform>();
        foreach (var item in objs)
        {
            item.gameObject.layer = LayerMask.NameToLayer("UI");
        }
        return spriteModelObj;
    }
}

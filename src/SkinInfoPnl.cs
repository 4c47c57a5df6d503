/*
 * Player profile screen: SetData fills the name, medal counts and collection progress from
 * PlayInfo and builds a rotatable preview of the owned hero. Both buttons first copy the name
 * label into PlayInfo and save; one then opens hero selection and the other returns to the main
 * screen.
 */
using UnityEngine;

public class SkinInfoPnl : Pnl
{
    public GameObject exitBtn;
    public UILabel name;
    public UIInput edit;
    public UILabel gold;

    public GameObject skinBtn;

    public UILabel spritetxt;

    public GameObject mbj;
    public UILabel cuptxt;
    private GameObject modelObj;

    public override string GetPnlName()
    {
        return UIPnlName.SkinInfoUI.ToString();
    }
    public override void Open()
    {
        base.Open();
        UIEventListener.Get(exitBtn.gameObject).onClick = OnClickExitBtn;
        UIEventListener.Get(skinBtn.gameObject).onClick = OnClickSkin;
    }
    void OnClickSkin(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        SaveInfo();
        PnlMgr.Instance.Open(UIPnlName.SelectSkinUI);
        Close();
    }
    void SaveInfo()
    {
        // Reads the label rather than edit.value, so the saved name is whatever name.text shows.
        PlayInfo.Instance.PlayName = name.text;
        PlayInfo.Instance.SaveInfo();
    }
    void OnClickExitBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        SaveInfo();
        GameMgr.Instance.OpenMain(GetPnlName());
    }

    public override void SetData(params object[] data)
    {
        edit.value = PlayInfo.Instance.PlayName;
        name.text = PlayInfo.Instance.PlayName;
        // Requires PlayInfo.heros to be set; SelectSkinPnl's exit button will not leave without
        // one.
        gold.text = PlayInfo.Instance.heros.cup.ToString();
        cuptxt.text = PlayInfo.Instance.cup.ToString();

        // With 12 collected out of 40 this shows "12/40".
        spritetxt.text = PlayInfo.Instance.numsprites + "/" + PlayInfo.Instance.maxSprites;

        // The old preview is destroyed so repeated SetData calls keep a single model under mbj.
        if (modelObj != null)
        {
            GameObject.Destroy(modelObj);
        }
        CreateModel(PlayInfo.Instance.heros, mbj);


    }
    void CreateModel(CfgHeros hero, GameObject parentObj)
    {
        modelObj = GameObject.Instantiate(ConfigMgr.Instance.GetModel(hero.preName));
        // Tints the copy grey at 103/255 per channel (about 0.4) and passes two shader names to
        // ChangeShader.
        GameMgr.ChangeShader(modelObj, new Color(103f / 255f, 103f / 255f, 103f / 255f), "Glow 11/Unity/Self-Illumin/Diffuse", "FenneRoShader/Characters/CharactersTemplateWithNormal");
        modelObj.transform.parent = parentObj.transform;
        // The model sits at local z -500 under mbj, scaled 300 times and turned to the hero's
        // configured angle.
        modelObj.transform.localPosition = new Vector3(0, 0, -500);
        modelObj.transform.localScale = Vector3.one * 300;
        modelObj.transform.rotation = Quaternion.Euler(0, hero.angle, 0);
        // The Animator and CharacterController are stripped so that only the added SpinWithMouse
        // turns the preview.
        if (modelObj.GetComponent<Animator>() != null)
        {
            GameObject.Destroy(modelObj.GetComponent<Animator>());
        }
        if (modelObj.GetComponent<CharacterController>() != null)
        {
            GameObject.Destroy(modelObj.GetComponent<CharacterController>());
        }
        modelObj.layer = LayerMask.NameToLayer("UI");
        // GetComponentsInChildren includes the root and all descendants, so every part ends up on
        // the UI layer.
        Transform[] trans = modelObj.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            trans[i].gameObject.layer = LayerMask.NameToLayer("UI");
        }
        modelObj.AddComponent<SpinWithMouse>();
        modelObj.name = hero.name;

    }

}

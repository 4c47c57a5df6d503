/*
 * Runs the catch screen. Open wires the buttons, creates the Collect scene object from the
 * "Models/Collect" resource if none exists, and applies the stored AR mode. SetData then passes
 * the pet to Collect with two callbacks: ThrowBall runs on each throw and Caught runs on success.
 * Until a catch, Update copies Collect's throwing state into the UI each frame and keeps the name
 * label and ring on Collect's screen point. Caught schedules timed steps in waitDos, and Close
 * stops them before it destroys the model and the Collect object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectPnl : Pnl
{
    [SerializeField]
    GameObject exitBtn;
    [SerializeField]
    private UILabel name;
    [SerializeField]
    private GameObject CaptureBtn;
    [SerializeField]
    private UITexture captureImg;
    [SerializeField]
    private GameObject mRingObj;
    [SerializeField]
    private GameObject mring1Obj;


    [SerializeField]
    private UILabel boxNum;
    [SerializeField]
    private UILabel CaughtLable;
    GameObject spModel;
    [SerializeField]
    GameObject watchObj;
    [SerializeField]
    GameObject effectObj;
    [SerializeField]
    GameObject webCameraBtn;
    [SerializeField]
    GameObject bg;
    [SerializeField]
    WebcamManager webcamManager;

    [SerializeField]
    GameObject mModel;
    [SerializeField]
    GameObject collectObj;
    /// <summary>
    /// Holds the handles returned by GameMgr.WaitDo in Caught. Close stops each one and clears the
    /// list, so a delayed reveal or panel switch can't run after this panel has closed.
    /// </summary>
    List<Coroutine> waitDos = new List<Coroutine>();
    Collect collect;
    BallTriggerEnter ballTriggerEnter;
    /// <summary>
    /// The current AR mode. Open replays it rather than resetting it, so the choice carries over
    /// when the panel is closed and opened again.
    /// </summary>
    bool isWebCamera;
    /// <summary>
    /// Set when a toggle starts and cleared only by Collect's completion callback. While it is set,
    /// another click shows a loading dialog and does not toggle.
    /// </summary>
    bool isClickWebCamera;
    /// <summary>
    /// World-space offset added to Collect's screen point so the name label sits above the ring.
    /// </summary>
    public Vector3 nameoffset = new Vector3(0, 0.6f, 0);
    bool IsCapture;
    Pet pet;
    CfgSprites cfgSprites;
    GameObject spriteModelObj;
    /// <summary>
    /// Set by Caught and cleared by Open. Once it is true, Update stops calling Pokeball, so the
    /// ring and hidden controls stay as Caught left them.
    /// </summary>
    bool isCaughtSuccess;

    public override string GetPnlName()
    {
        return UIPnlName.CollectUI.ToString();
    }

    /// <summary>
    /// 丢精灵球
    /// </summary>
    void Pokeball(bool isBall)
    {
        // When isBall is true (a ball is in flight), this hides the exit button, name, ball count,
        // capture button and preview and shows the ring. When it is false it does the reverse.
        // Update calls it every frame.
        exitBtn.gameObject.SetActive(!isBall);
        name.gameObject.SetActive(!isBall);
        boxNum.gameObject.SetActive(!isBall);
        CaptureBtn.gameObject.SetActive(!isBall);
        captureImg.gameObject.SetActive(!isBall);
        mRingObj.SetActive(isBall);
    }
    public override void Open()
    {
        base.Open();
        
        UIEventListener.Get(exitBtn.gameObject).onClick = OnClickExitBtn;
        UIEventListener.Get(CaptureBtn.gameObject).onClick = OnClickCapture;
        UIEventListener.Get(watchObj.gameObject).onClick = OnClickWatch;
        UIEventListener.Get(webCameraBtn.gameObject).onClick = OnClickWebCamera;
        // collectObj stays hidden until Collect reports that the camera mode has been applied.
        collectObj.SetActive(false);
        IsCapture = false;
        isCaughtSuccess = false;
        effectObj.SetActive(false);
        // The Collect scene object is created whenever it is missing, as Close destroys it; SetData
        // needs it in place before it runs.
        if (collect == null)
        {
            CreateCollect();
        }
        mModel.gameObject.SetActive(false);
        // The watch-ad button is shown only when the ball count is zero or below.
        watchObj.SetActive(PlayInfo.Instance.boxNum <= 0);
        // Reapplies isWebCamera without flipping it, unlike the click handler.
        OnClickWebCamera(isWebCamera);
    }
    public override void Close()
    {
        // The pending WaitDo calls are stopped first so that Caught's delayed Close and CongratsUI
        // switch don't fire after this Close.
        foreach (Coroutine item in waitDos)
        {
            GameMgr.Instance.StopWaitDo(item);
        }
        waitDos.Clear();
        if (spModel != null)
            GameObject.Destroy(spModel);
        // A destroyed collect compares equal to null, so the next Open creates a fresh one.
        if (collect != null)
        {
            GameObject.Destroy(collect.gameObject);
        }
        base.Close();
    }
    void CreateCollect()
    {
        // Called from Open whenever collect is null. The gyro camera starts off and is switched on
        // by OnClickWebCamera(bool).
        GameObject go = GameObject.Instantiate(AssetsManager.LoadResource<GameObject>("Models/Collect"));
        collect = go.GetComponent<Collect>();
        collect.ShowGyroCamera(false);
    }

    void OnClickWebCamera(GameObject go)
    {
        // Guards against a second toggle before Collect has invoked the previous callback.
        if (isClickWebCamera)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "AR is Loading...");
            return;
        }
        isClickWebCamera = true;
        isWebCamera = !isWebCamera;
        OnClickWebCamera(isWebCamera);
    }
    void OnClickWebCamera(bool isWebCamera)
    {
        SoundMgr.Instance.PlayBtnSound();
        // The bool parameter hides the field of the same name, so the lambda captures the mode
        // that was requested for this call.
        Action action = () =>
        {
            bg.SetActive(!isWebCamera);
            webcamManager.enabled = isWebCamera;
            webcamManager.gameObject.SetActive(isWebCamera);
            isClickWebCamera = false;
            collectObj.SetActive(true);
        };
        collect.OpenWebCamera(isWebCamera, action);
        // Reads collectObj right after OpenWebCamera. After Open it is false unless Collect ran
        // the action within that call, so the gyro camera turns on only then.
        collect.ShowGyroCamera(collectObj.activeSelf);
    }
    void OnClickCapture(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        // Blocks a new screenshot while the previous one is being taken or its fly-away animation
        // is still playing.
        if (IsCapture)
            return;
        IsCapture = true;
        // IsCapture is cleared at the end of the coroutine, after the one-second fly-away.
        StartCoroutine(CaptureScreenshot());
    }
    void OnClickWatch(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        // The three balls are granted as soon as show is called, not in an ad-completion callback.
        // The label below is refreshed whether or not an ad was shown.
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
            PlayInfo.Instance.AddBoxNum(3);
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Ball + 3");
            // The watch button is hidden and the ball is shown only once an ad gave the balls.
            watchObj.SetActive(false);
            collect.pokeball.gameObject.SetActive(true);
        }
        boxNum.text = PlayInfo.Instance.boxNum.ToString();
    }
    void OnClickExitBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        PnlMgr.Instance.Open(UIPnlName.MainUI);
        // Close also destroys the Collect object and the model, so the next Open builds them
        // again.
        Close();
    }
    public override void SetData(params object[] data)
    {

        // Expects data[0] to be a Pet whose cfg is a CfgSprites. It must run after Open, which
        // guarantees collect exists.
        pet = (Pet)data[0];
        cfgSprites = (CfgSprites)pet.cfg;
        name.text = cfgSprites.name;
        boxNum.text = PlayInfo.Instance.boxNum.ToString();
        collect.SetData(pet, new Action(Caught), new Action(ThrowBall));
        // The model goes under mModel, which Open hid; Caught reveals it 1.1 s later.
        spModel = CreateModel(cfgSprites.preName, mModel);
        CaughtLable.text = string.Empty;
    }
    void Caught()
    {
        isCaughtSuccess = true;
        // The ball count text is blanked and the ring hidden at once; the rest is timed below.
        CaughtLable.text = cfgSprites.name + " is caught";
        boxNum.text = string.Empty;
        mRingObj.SetActive(false);
        // Timeline after a catch: at 1.1 s the model, catch sound and effect appear; at 3.1 s
        // CongratsUI opens with cfgSprites and this panel closes.
        waitDos.Add(GameMgr.Instance.WaitDo(1.1f, () =>
        {
            mModel.gameObject.SetActive(true);
            SoundMgr.Instance.PlayCatchSound();
            effectObj.SetActive(true);
        }));
        waitDos.Add(GameMgr.Instance.WaitDo(3.1f, () =>
        {

            PnlMgr.Instance.Open(UIPnlName.CongratsUI, cfgSprites);
            Close();
        }));
    }
    void ThrowBall()
    {
        // There is no lower bound here. For example, a count of 1 becomes 0 and the watch button
        // appears.
        PlayInfo.Instance.boxNum -= 1;
        boxNum.text = PlayInfo.Instance.boxNum.ToString();
        watchObj.SetActive(PlayInfo.Instance.boxNum <= 0);
    }
    IEnumerator CaptureScreenshot()
    {
        // Waiting for end of frame lets ReadPixels read the fully rendered frame, including the
        // UI.
        yield return new WaitForEndOfFrame();
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);

        // The texture is full screen, for example 1080×1920, in RGB24 with no mipmaps. It is shown
        // as the preview and also written out as a PNG.
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        captureImg.mainTexture = screenShot;
        byte[] bytes = screenShot.EncodeToPNG();
        // The file name is the current DateTime tick count, placed under persistentDataPath.
        string filename = Application.persistentDataPath + "/" + DateTime.Now.Ticks + ".png";
        System.IO.File.WriteAllBytes(filename, bytes);
        yield return new WaitForEndOfFrame();

        // Over one second the preview shrinks from 0.8 to zero while it moves toward (444, -860,
        // -1000).
        captureImg.transform.localScale = Vector3.one * .8f;
        // New tween components are added on each capture, which is why they are destroyed after
        // the wait.
        TweenScale ts = captureImg.gameObject.AddComponent<TweenScale>();
        ts.duration = 1f;
        ts.from = Vector3.one * .8f;
        ts.to = Vector3.zero;
        ts.PlayForward();
        TweenPosition tp = captureImg.gameObject.AddComponent<TweenPosition>();
        tp.duration = 1f;
        tp.to = new Vector3(444, -860, -1000);
        tp.PlayForward();
        yield return new WaitForSeconds(1f);
        // Resets the preview to scale zero at (0, 0, -1000) and removes both tweens, so the next
        // capture starts from a clean state before IsCapture is released.
        captureImg.transform.localScale = Vector3.zero;
        captureImg.transform.localPosition = new Vector3(0, 0, -1000);
        if (captureImg.gameObject.GetComponent<TweenScale>() != null)
            GameObject.Destroy(captureImg.gameObject.GetComponent<TweenScale>());
        if (captureImg.gameObject.GetComponent<TweenPosition>() != null)
            GameObject.Destroy(captureImg.gameObject.GetComponent<TweenPosition>());
        IsCapture = false;
    }
    void Update()
    {
        // GetSceen's screen point is converted through the UI camera so the label and ring overlay
        // the creature.
        if (collect != null)
            name.transform.position = PnlMgr.Instance.uiCamera.ScreenToWorldPoint(collect.GetSceen()) + nameoffset;
        mRingObj.transform.position = PnlMgr.Instance.uiCamera.ScreenToWorldPoint(collect.GetSceen());
        if (isCaughtSuccess)
            return;
        if (collect != null)
        {
            // This section is skipped once a catch has succeeded.
            Pokeball(collect.IsPokeballing);
            // The inner ring is scaled by the size of Collect's BallTriggerEnter.
            mring1Obj.transform.localScale = Vector3.one * collect.ballTriggerEnter.size;
        }
    }
    GameObject CreateModel(string name, GameObject parentObj)
    {
        // This local variable hides the field of the same name, so the field is never assigned
        // here.
        GameObject spriteModelObj = ConfigMgr.Instance.GetModel(name);

        spriteModelObj = GameObject.Instantiate(spriteModelObj);
        // The BoxCollider and CharacterController are removed from the clone, and a
        // BallTriggerEnter is added and stored in ballTriggerEnter.
        if (spriteModelObj.GetComponent<BoxCollider>() != null)
            GameObject.Destroy(spriteModelObj.GetComponent<BoxCollider>());
        if (spriteModelObj.GetComponent<CharacterController>() != null)
            GameObject.Destroy(spriteModelObj.GetComponent<CharacterController>());
        ballTriggerEnter = spriteModelObj.AddComponent<BallTriggerEnter>();

        spriteModelObj.transform.parent = parentObj.transform;
        spriteModelObj.transform.localPosition = new Vector3(0, 0, 0);
        spriteModelObj.transform.localRotation = Quaternion.Euler(new Vector3(0, -155, 0));
        // The model is scaled by 120 and turned -155° about Y under the UI parent.
        spriteModelObj.transform.localScale = Vector3.one * 120;
        Transform[] objs = spriteModelObj.GetComponentsInChildren<Transform>();
        foreach (var item in objs)
        {
            // Every child is moved to the "UI" layer so cameras that draw that layer render the
            // whole model.
            item.gameObject.layer = LayerMask.NameToLayer("UI");
        }
        return spriteModelObj;
    }
}

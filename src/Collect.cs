/*
 * Runs the catch scene: it holds the tuning values that BallTriggerEnter reads each frame, spawns
 * the target model from data passed to SetData, and on a catch records the sprite, animates the
 * model and the box, then resets state after a delay. Start publishes the static Instance and
 * initialises the pokeball, so Instance is null until this component has started. SetData must run
 * before a catch, because GatherSprite uses the pet, callbacks and model it stores.
 */
using UnityEngine;

public class Collect : MonoBehaviour
{
    public static Collect Instance;

    [SerializeField]
    private GameObject zoomObj;

    [SerializeField]
    private GameObject mBoxModel;

    [SerializeField]
    public Pokeball pokeball;

    [SerializeField]
    public BallTriggerEnter ballTriggerEnter;

    public Camera gyroCamera;

    public GyroController gyroCam;

    [SerializeField]
    public float 投中区域最大值 = 1.5f;

    [SerializeField]
    public float 投中区域最小值 = 1.0f;

    [SerializeField]
    public float 区域缩放速度 = 2.0f;

    [SerializeField]
    public bool 是否保留大小区间;

    [SerializeField]
    public float 投球速度 = 320f;

    public float 概率 = 0.5f;

    public Vector3 GetSceen()
    {
    	return gyroCamera.WorldToScreenPoint (ballTriggerEnter.transform.position);
    }

    public void ShowGyroCamera(bool isEnabled)
    {
    	gyroCamera.enabled = isEnabled;
    }

    /// <summary>
    /// Opening enables the gyro camera only when AttachGyro invokes the wrapped callback, and runs
    /// delayCall after that; closing detaches and runs delayCall at once without changing the
    /// camera's enabled state.
    /// </summary>
    public void OpenWebCamera(bool isOpen, System.Action delayCall=null)
    {
        if (isOpen) 
        {
			System.Action call=delegate()
			{
				ShowGyroCamera(true);
				if (delayCall!=null)
				{
					delayCall();
				}
			};
			gyroCam.AttachGyro (call);
		}else{
			gyroCam.DetachGyro ();
			if (delayCall!=null)
			{
				delayCall();
			}
		}
       
    }

    public bool IsPokeballing
    {
    	get{
        	return pokeball.isTouch;
        }
    }

    private CfgSprites cfgSprites;
    private GameObject spriteModelObj;
    private Pet pet;
    private System.Action callSuccess;
    private System.Action ThrowBallSuccess;

    // Use this for initialization
    void Start()
    {
        Instance = this;
        pokeball.Init ();
    }

    /// <summary>
    /// Expects data in the order pet, success callback, throw callback; a different order or type
    /// throws on the casts. Any model from an earlier call is destroyed before the new one is
    /// created under zoomObj.
    /// </summary>
    public void SetData(params object[] data)
    {
        pet=(Pet)data[0];
        callSuccess=(System.Action)data[1];
        ThrowBallSuccess=(System.Action)data[2];
        cfgSprites = (CfgSprites)pet.cfg;
        if (spriteModelObj!=null)
        {
            Destroy(spriteModelObj);
        }
        spriteModelObj=CreateModel(cfgSprites.preName,zoomObj);
    }

    public void Reset()
    {
    	// The box is shown only while at least one box is left.
    	mBoxModel.SetActive (PlayInfo.Instance.boxNum>0);
    }

    public void ThrowBall()
    {
    	if (ThrowBallSuccess!=null)
    	{
    		ThrowBallSuccess ();
    	}
		
    }

    public void GatherSprite()
    {
    	// Stays true for the whole catch sequence and is cleared in the delayed cleanup.
    	pokeball.isNotReset=true;
    	HerosControl.Instance.RemoveModel(pet);

    	PlayInfo.Instance.SaveSpriteInfo((CfgSprites)pet.cfg,1);
    	PlayInfo.Instance.yaoshui+=100;


		pokeball.RigidbodySleep ();
		// With add = 1 the model shrinks to zero over the first second, the box moves between 2 s
		// and 3 s, and at 3 s the cleanup removes both tweens and the model.
		float add = 1f;
		TweenScale sTS = spriteModelObj.AddComponent<TweenScale> ();
		sTS.from = spriteModelObj.transform.localScale;
		sTS.to = Vector3.zero;
		sTS.duration = add;
		sTS.delay = 0f;

		TweenPosition mBoxtp = mBoxModel.AddComponent<TweenPosition> ();
		mBoxtp.from = mBoxModel.transform.position;
		mBoxtp.to = new Vector3 (0, -1.02f, 2.25f);
		mBoxtp.duration = add;
		mBoxtp.delay = 2 * add;

        if (callSuccess!=null)
        {
        	callSuccess();
        }

		GameMgr.Instance.WaitDo (3 * add, delegate() {
			ballTriggerEnter.IsSuccess = false;
			pokeball.isNotReset=false;
			Destroy (sTS);
			Destroy (mBoxtp);

			Destroy (spriteModelObj);
		});
    }

    private GameObject CreateModel(string name,GameObject parentObj)
    {
        var model = Instantiate<GameObject> (ConfigMgr.Instance.GetModel (name));
        model.transform.parent = parentObj.transform;
        model.transform.localPosition = new Vector3 (0, 0, 0);
        model.transform.localRotation = Quaternion.Euler (new Vector3 (0, 180, 0));
        model.transform.localScale = Vector3.one;

		// The lookup includes the root, so the whole spawned hierarchy ends up on the Ball layer.
		Transform[] transforms=  model.GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++) 
		{
			transforms[i].gameObject.layer =LayerMask.NameToLayer ("Ball"); 
		}
		
        return model;
    }
}

/*
 * Pulses this object's x and z scale back and forth between Collect's 投中区域最小值 and 投中区域最大值, and
 * counts a trigger contact with the box model as a catch when the scale check and a random roll
 * both pass. A catch sets IsSuccess and hands off to Collect.GatherSprite, which clears the flag
 * again three seconds later.
 */
using UnityEngine;

[AddComponentMenu("Component/Physics/Sphere Collider")]
public class BallTriggerEnter : MonoBehaviour {
	/// <summary>
	/// While true, further contacts are ignored; Collect sets it back to false in its delayed
	/// cleanup.
	/// </summary>
	public bool IsSuccess = false;
	private bool isScale = false;

	public float size;

	public GameObject mboxModel;

	private void OnTriggerEnter (Collider other)
	{
		bool inScal=true;
		if (Collect.Instance.是否保留大小区间)
		{
			inScal=transform.localScale.x >= Collect.Instance.投中区域最小值 && transform.localScale.x <= Collect.Instance.投中区域最大值;
		}

		// The roll passes when the draw is at least 概率, so 0.5 gives about even odds and 0 lets
		// every contact through.
		if (inScal && other.transform == mboxModel.transform && !IsSuccess && Random.Range (0.0f, 1.0f) >= Collect.Instance.概率) 
		{
			Debug.Log ("Caught success");
			IsSuccess = true;
			Collect.Instance.GatherSprite ();
		}
	}

	private void Start ()
	{
		var capsule = gameObject.AddComponent<CapsuleCollider> ();
		if (capsule != null) 
		{
			capsule.isTrigger = true;
		}
	}

	private void Update ()
	{
		var size = Time.deltaTime*Collect.Instance.区域缩放速度;
		// The direction flips at the limits: reaching the maximum starts shrinking, dropping below
		// the minimum starts growing, and in between the current direction is kept. With 区域缩放速度 2
		// at 60 frames a second, each frame moves about 0.033.
		if (transform.localScale.x >= Collect.Instance.投中区域最大值) {
			isScale=true;

		} else if (transform.localScale.x < Collect.Instance.投中区域最小值) {
			isScale=false;
		}

		if (isScale) {
			transform.localScale = new Vector3 (transform.localScale.x - size, transform.localScale.y, transform.localScale.z-size);
		} else {
			transform.localScale = new Vector3 (transform.localScale.x + size, transform.localScale.y, transform.localScale.z+ size);
		}

		this.size = transform.localScale.x;
	}
}

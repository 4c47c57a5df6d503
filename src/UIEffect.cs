/*
 * Makes child renderers draw at the same NGUI render queue as the widget in uiWid, collecting
 * their shared materials once in Awake and copying that widget's draw-call queue onto them every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEffect : MonoBehaviour 
{
	[SerializeField]
	UIWidget uiWid;

	List<Material> matList;
	
	void Awake () 
	{
		Init();

		SetRenderQueue();
	}

	private void Init()
	{
		Renderer[] rends = GetComponentsInChildren<Renderer>(true);
		matList = new List<Material>();
		for (int i = 0; i < rends.Length; i++)
		{
			if (rends[i].sharedMaterial != null)
			{
				matList.Add(rends[i].sharedMaterial);
			}
		}
	}

	private void LateUpdate()
	{
		SetRenderQueue();
	}

	private void SetRenderQueue()
	{
		// Until NGUI gives the widget a draw call, nothing is changed.
		if (uiWid != null && uiWid.drawCall != null)
		{
			var queue = uiWid.drawCall.renderQueue;
			for (int i = 0; i < matList.Count; i++)
			{
				matList[i].renderQueue = queue;
			}
		}
	}
}

// Stand-in for NGUI (Tasharen Entertainment's UI kit): the widgets, tweens and helpers the game calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        var l = go.GetComponent<UIEventListener>();
        if (l == null) l = go.AddComponent<UIEventListener>();
        return l;
    }

    // NGUI sends OnClick to the tapped object.
    void OnClick() { if (onClick != null) onClick(gameObject); }
}

public class UIDrawCall { public int renderQueue = 3000; }

public class UIWidget : MonoBehaviour
{
    public int width = 100, height = 100;
    public Color color = Color.white;
    // Not serialized: every widget, cloned or not, gets its own draw call.
    public UIDrawCall drawCall { get; set; } = new UIDrawCall();
}

public class UILabel : UIWidget { public string text = ""; }

public class UISpriteData { public int width, height; }

// A blank placeholder atlas: it holds no sprites.
public class UIAtlas
{
    public static readonly UIAtlas Blank = new UIAtlas();
    public UISpriteData GetSprite(string name) { return null; }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public UIAtlas atlas = UIAtlas.Blank;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget { public virtual Texture mainTexture { get; set; } }

public class UIButton : MonoBehaviour { }

public class UIPanel : MonoBehaviour { public int depth; }

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string defaultText = "";
    [SerializeField] string mValue = "";

    // Typing sets value, which the label shows.
    public string value
    {
        get { return mValue; }
        set { mValue = value ?? ""; if (label != null) label.text = mValue; }
    }
}

public class UIScrollView : MonoBehaviour
{
    // Nothing on screen to move: scrolling has no effect the game reads.
    public void Scroll(float delta) { }
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
    public float cellHeight = 200f;

    void Update() { if (repositionNow) Reposition(); }

    // Lays the active children out in one column.
    public void Reposition()
    {
        repositionNow = false;
        int n = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform c = transform.GetChild(i);
            if (c.gameObject.activeSelf) c.localPosition = new Vector3(0f, -cellHeight * n++, 0f);
        }
    }
}

// Linear tween of a Vector3 over frames; one added at run time plays at once, a prefab may set playing=false.
public abstract class UITweener : MonoBehaviour
{
    public Vector3 from, to;
    public float duration = 1f, delay;
    public bool playing = true;
    float clock;

    protected abstract Vector3 value { get; set; }

    public void PlayForward() { playing = true; clock = 0f; }
    public void ResetToBeginning() { value = from; playing = false; clock = 0f; }

    void Update()
    {
        if (!playing) return;
        clock += Time.deltaTime;
        if (clock < delay) return;
        float k = duration > 0f ? System.Math.Min(1f, (clock - delay) / duration) : 1f;
        value = from + (to - from) * k;
        if (k >= 1f) playing = false;
    }
}

public class TweenPosition : UITweener
{
    protected override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
}

public class TweenScale : UITweener
{
    protected override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
}

public static class NGUITools
{
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }
}

// The game only adds it to the profile's hero model; dragging it is NGUI's.
public class SpinWithMouse : MonoBehaviour { }

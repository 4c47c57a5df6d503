using UnityEngine;
using System.Collections;

// The game's start: Unity calls OnLoad when the game loads, which builds the scene from the prefab
// "Main"; GameMgr sits on an object in it and sets the game going in Start.
public class GameMgr : MonoBehaviour
{
    public static GameMgr Instance;

    [RuntimeInitializeOnLoadMethod]
    static void OnLoad()
    {
        Instantiate(AssetsManager.LoadResource<GameObject>("Main"));
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        UIModelDisplayMgr.Instance.Init();
        PlayInfo.Instance.Init();
        PnlMgr.Instance.Init();
        SoundMgr.Instance.PlayLocalMainSound();
    }

    // Runs action after the given seconds; the returned Coroutine can be passed to StopWaitDo.
    public Coroutine WaitDo(float seconds, System.Action action)
    {
        return StartCoroutine(DoWait(seconds, action));
    }

    IEnumerator DoWait(float seconds, System.Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    public void StopWaitDo(Coroutine coroutine)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    // Closes pnlName, builds the avatar for the current hero and opens the map.
    public void OpenMain(string pnlName)
    {
        PnlMgr.Instance.Close(pnlName);
        PlayerControl.Instance.Init();
        PnlMgr.Instance.Open(UIPnlName.MainUI);
    }

    public void StartGPS()
    {
        Input.location.Start();
    }

    // Every material under go (inactive objects too) using oldShaderName gets shaderName and color.
    public static void ChangeShader(GameObject go, Color color, string shaderName, string oldShaderName)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].materials;
            for (int j = 0; j < materials.Length; j++)
            {
                if (materials[j] != null && materials[j].shader != null && materials[j].shader.name == oldShaderName)
                {
                    materials[j].shader = Shader.Find(shaderName);
                    materials[j].color = color;
                }
            }
        }
    }
}

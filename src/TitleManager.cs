/*
 * Appends log lines to a static string and draws all the accumulated text as a single on-screen
 * label on every GUI pass.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour
{
    public static TitleManager Instance;
    void Start()
    {
        Instance = this;
    }

    public static string msg = string.Empty;

    public static void Log(string message)
    {
        msg = msg + message + "\n";
    }

    public void OnGUI()
    {
        GUILayout.Label(msg);
    }
}

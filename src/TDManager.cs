using UnityEngine;

public class TDManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        TalkingDataPlugin.SessionStarted("YOUR_TALKINGDATA_APP_ID", "test");
    }

    private void OnApplicationQuit()
    {
        TalkingDataPlugin.SessionStoped();
    }
    /// <summary>
    /// Sessions end on pause as well as quit and start again on resume, so backgrounded time is
    /// not counted.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            TalkingDataPlugin.SessionStoped();
        }
        else
        {
            TalkingDataPlugin.SessionStarted("YOUR_TALKINGDATA_APP_ID", "test");
        }
    }
}

/*
 * Manages the privacy-policy panel, storing agreement as 1 under a PlayerPrefs key. If the key is
 * already set, the panel destroys itself on wake. Otherwise it survives scene loads, starts hidden
 * and registers as the instance that Show toggles. Agree saves the flag and removes the panel;
 * disagree quits the application.
 */
using UnityEngine;

public class PolicyManager : MonoBehaviour
{
    private bool agreeFlag;
    public static bool Agreed => PlayerPrefs.GetInt(M_AGREE_KEY) == 1;
    const string M_AGREE_KEY = "policy_agreed";
    private static PolicyManager _instance;
    
    private void Awake()
    {
        //为1则销毁物体
        if (PlayerPrefs.GetInt(M_AGREE_KEY) == 1)
        {
            Destroy(gameObject);
        }
        //为0则不销毁
        else
        {
            _instance = this;
            gameObject.SetActive(false);
            DontDestroyOnLoad(gameObject);
        }
    }


    public static void Show(bool isShow)
    {
        _instance.gameObject.SetActive(isShow);
    }

    public void ButtonAgreeClick()
    {
        agreeFlag = true;
        PlayerPrefs.SetInt(M_AGREE_KEY, 1);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    public void ButtonDisagreeClick()
    {
        Application.Quit();
    }
}

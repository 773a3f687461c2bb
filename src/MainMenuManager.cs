/*
 * Runs the main menu. On start it shows the saved high score and star count, opens the privacy
 * panel if the policy is not yet agreed, and requests a banner. The buttons load the Game scene,
 * toggle the settings panel, open the leaderboard, or play a reward video.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    public GameObject settingPanel;
    public TextMeshProUGUI textHighScore;
    public TextMeshProUGUI textStarNum;

    private void Start()
    {
        textHighScore.text = DataManager.Instance.GetSaveData<ScoreData>(DataManager.Enum_SaveData.ScoreData).highScore.ToString();
        textStarNum.text = DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData).starNum.ToString();

        //未同意隐私政策则显示
        if (!PolicyManager.Agreed)
        {
            PolicyManager.Show(true);
        }

        //每次刷新显示banner
        AdsManager.ShowBanner(null);
    }



    public void PlayGame()
    {
        SceneManager.LoadScene("Game");
    }

    public void EnableSettingsPanel(bool enable)
    {
        settingPanel.SetActive(enable);
    }

    public void ShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    public void BtnShowVideoClick()
    {
        AdsManager.ShowRewardVideo(AdsManager.MakeRewardVideoShortCutCb(OnVideoComplete, OnVideoDismiss));

    }

    /// <summary>
    /// Reward for a finished video: for example, 15 stars become 25, the label is updated and the
    /// star data is saved.
    /// </summary>
    private void OnVideoComplete()
    {
        var data=DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData);
        data.starNum += 10;
        textStarNum.text = data.starNum.ToString();
        DataManager.Instance.Save(DataManager.Enum_SaveData.StarData);
    }
    /// <summary>
    /// Dismissing the video grants nothing.
    /// </summary>
    private void OnVideoDismiss()
    {
    }
}

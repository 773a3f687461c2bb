/*
 * Each time the panel is enabled, it fills the game-over texts from the saved score data. If the
 * platform user is signed in, it reports the high score to the BestScoreBoard leaderboard;
 * otherwise it starts sign-in.
 */
using TMPro;
using UnityEngine;

public class GameOverPanel : MonoBehaviour
{

    public TextMeshProUGUI textHighScore;
    public TextMeshProUGUI textScore;

    private void OnEnable()
    {
        //最高分显示
        textHighScore.text = DataManager.Instance.GetSaveData<ScoreData>(DataManager.Enum_SaveData.ScoreData).highScore.ToString();
        //当前分数显示
        textScore.text = DataManager.Instance.GetSaveData<ScoreData>(DataManager.Enum_SaveData.ScoreData).currentScore.ToString();

        //已授权则上报最高分,未授权则先授权
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(DataManager.Instance.GetSaveData<ScoreData>(DataManager.Enum_SaveData.ScoreData).highScore, "BestScoreBoard", b =>
            {
                if (b)
                {
                    Debug.Log("ScoreData reported.");
                }
            });
        }
        else
        {
            // The sign-in result is discarded, so the score is only reported on a later enable
            // once sign-in has succeeded.
            Social.localUser.Authenticate(((b, s) => { }));
        }

    }

}

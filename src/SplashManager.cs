/*
 * Starts the ad service and a splash ad, then fades the splash image in over 0.8 s, holds it for 1
 * s and fades it out. Meanwhile the Menu scene loads in the background with activation held back.
 * The scene activates only when loading has reached 0.9 and the fade sequence has completed.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashManager : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer splashImage;

    AsyncOperation loadNextScene;

    private float splashTime = 0.8f;

    private bool isSplashPlayed;


    private void Awake()
    {
        splashImage.color = new Color(1, 1, 1, 0);
        
        AdsManager.Init(status => { });
        AdsManager.ShowSplash(null);
    }

    void Start()
    {
        var sequence = DOTween.Sequence();
        sequence.Append(splashImage.DOFade(1, splashTime));
        sequence.AppendInterval(1f);
        sequence.Append(splashImage.DOFade(0, splashTime));
        sequence.Play().OnComplete(() => isSplashPlayed = true);
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        loadNextScene = SceneManager.LoadSceneAsync("Menu");
        // With activation off, the load progress stops at 0.9, which is why the loop waits for
        // that value rather than 1.
        loadNextScene.allowSceneActivation = false;
        yield return null;
        while (loadNextScene.progress < 0.9f || !isSplashPlayed)
        {
            yield return 0;
        }

        loadNextScene.allowSceneActivation = true;
        yield return null;
    }
}

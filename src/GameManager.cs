/*
 * Runs a block-placement puzzle scene. On start it restores the saved board and shape slots, then
 * each frame turns mouse input into selecting, dragging and dropping a shape onto the board. After
 * each drop it checks whether any remaining shape still fits; if none does, it clears the saved
 * board, records the high score and shows the game-over screen. Score, stars and board live in
 * DataManager save objects that this class changes directly and writes out on app pause or quit.
 * Pause, restart and returning to the menu also show interstitial ads, and a reward video grants
 * stars.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GameManager : MonoBehaviour
{
    [SerializeField] private GameBoard board;
    [SerializeReference]private ShapeRegion shapeRegion;
    [SerializeField] private Camera camera;
    public TextMeshProUGUI textScore;
    public Image imageStar;
    public TextMeshProUGUI textStar;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no scene instance exists.
    /// </summary>
    public static GameManager Instance;

    private Shape selectedShape;
    private bool isTouching;
    /// <summary>
    /// When false, SaveData writes an empty board instead of the current grid; game over sets it
    /// false and Restart sets it back to true.
    /// </summary>
    public bool shouldSaveBoard;
    public GameObject overScreen;
    public GameObject pauseScreen;

    private void Awake()
    {
        Instance = this;
        shouldSaveBoard = true;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Start()
    {
        BoardData boardData = DataManager.Instance.GetSaveData<BoardData>(DataManager.Enum_SaveData.BoardData);
        shapeRegion.Init(boardData.shapeIds);
        board.Init(boardData.boardGrids);

        textScore.text = DataManager.Instance.GetSaveData<ScoreData>(DataManager.Enum_SaveData.ScoreData).currentScore
            .ToString();
        textStar.text = DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData).starNum
            .ToString();
    }

    private void Update()
    {
        HandleTouch();
    }

    /// <summary>
    /// All drag input is ignored while either the game-over or the pause screen is active.
    /// </summary>
    private bool IsPlaying => !overScreen.activeSelf && !pauseScreen.activeSelf;

    private void HandleTouch()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Only one shape can be held at a time, so a new press while holding one does nothing.
            if (isTouching || selectedShape || !IsPlaying)
            {
                return;
            }

            Vector2 mousePos = camera.ScreenToWorldPoint(Input.mousePosition);
            // A zero-direction raycast acts as a point query for the collider under the cursor;
            // TryGetComponent writes selectedShape, leaving it null when no Shape is there.
            RaycastHit2D hit2D = Physics2D.Raycast(mousePos, Vector2.zero);
            if (hit2D && hit2D.collider.TryGetComponent(out selectedShape))
            {
                isTouching = true;

                selectedShape.OnSelect();
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (!isTouching || !selectedShape || !IsPlaying)
                return;
            selectedShape.OnDrag();
            // Runs every held frame so the board's CanFill reflects the shape's current position.
            board.CheckFill(selectedShape);
        }
        else
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (!isTouching || !selectedShape || !IsPlaying)
                    return;
                isTouching = false;
                // CanFill comes from the last CheckFill during the drag; the region is only told
                // about a valid placement, while FillShape is called either way.
                if (board.CanFill)
                {
                    shapeRegion.CheckShape(selectedShape);
                }

                board.FillShape(selectedShape);

                selectedShape = null;

                // Failure is assumed until some remaining shape fits, so an empty Shapes list also
                // ends the game.
                bool isFail = true;
                foreach (var shape in shapeRegion.Shapes)
                {
                    if (board.CheckShapeFill(shape))
                    {
                        isFail = false;
                        break;
                    }
                }

                if (isFail)
                {
                    shouldSaveBoard = false;
                    BoardData boardData = DataManager.Instance.GetSaveData<BoardData>(DataManager.Enum_SaveData.BoardData);
                    boardData.boardGrids = null;
                    boardData.shapeIds = null;
                    ScoreData scoreData = DataManager.Instance.GetSaveData<ScoreData>(DataManager.Enum_SaveData.ScoreData);
                    scoreData.SetHighScore();
                    overScreen.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// An ad plays only when pausing; its callback reloads an interstitial with the same 0
    /// argument, as Restart and BackMenu do with 1 and 2.
    /// </summary>
    public void PauseGame(bool pause)
    {
        pauseScreen.SetActive(pause);
        if(pause)
            AdsManager.ShowInterstitial(AdsManager.MakeInterstitialShortCutCb(
                () =>
                {
                    AdsManager.LoadInterstitial(null, 0);
                }), 0);
    }

    public void Restart()
    {
        board.Clear();
        BoardData saveData = DataManager.Instance.GetSaveData<BoardData>(DataManager.Enum_SaveData.BoardData);
        saveData.boardGrids = null;
        saveData.shapeIds = null;

        shapeRegion.CreateShapes();
        PauseGame(false);
        overScreen.SetActive(false);
        shouldSaveBoard = true;
        ScoreData scoreData = DataManager.Instance.GetSaveData<ScoreData>(DataManager.Enum_SaveData.ScoreData);
        scoreData.currentScore = 0;
        textScore.text = scoreData.currentScore.ToString();
        
        StarData starData = DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData);
        // Restarting resets the star refresh count to 1.
        starData.refreshTimes = 1;
        
        AdsManager.ShowInterstitial(AdsManager.MakeInterstitialShortCutCb(
            () =>
            {
                AdsManager.LoadInterstitial(null, 1);
            }), 1);
    }

    public void BackMenu()
    {
        SceneManager.LoadScene("Menu");
        AdsManager.ShowInterstitial(AdsManager.MakeInterstitialShortCutCb(
            () =>
            {
                AdsManager.LoadInterstitial(null, 2);
            }), 2);
    }

    public void AddScore(int added)
    {
        int score = DataManager.Instance.GetSaveData<ScoreData>(DataManager.Enum_SaveData.ScoreData).currentScore;
        // Only the local copy is tweened, over 0.5 seconds, to animate the label; the saved score
        // is set at once, so 120 plus 30 shows 120 counting to 150 while the save already holds
        // 150.
        int addScore = score + added;
        DOTween.To(() => score, x => score = x, addScore, 0.5f).OnUpdate(() =>
        {
            textScore.text = score.ToString();
        });
        DataManager.Instance.GetSaveData<ScoreData>(DataManager.Enum_SaveData.ScoreData).currentScore = addScore;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveData();
        }
    }

    private void OnApplicationQuit()
    {
        SaveData();
    }
    
    public void ShowLeaderBoard()
    {
            Social.ShowLeaderboardUI();
    }
    public void RefreshShapes()
    {
        shapeRegion.CreateShapes();
    }
    /// <summary>
    /// Score and stars are saved in every case; the board is rebuilt as a fresh 10 by 10 array in
    /// which only filled cells get an entry and empty cells stay null.
    /// </summary>
    private void SaveData()
    {
        DataManager.Instance.Save(DataManager.Enum_SaveData.ScoreData);
        DataManager.Instance.Save(DataManager.Enum_SaveData.StarData);
        BoardData boardData = DataManager.Instance.GetSaveData<BoardData>(DataManager.Enum_SaveData.BoardData);
        boardData.boardGrids = new BoardGridData[10, 10];
        if (!shouldSaveBoard)
        {
            boardData.boardGrids = null;
            boardData.shapeIds = null;
            DataManager.Instance.Save(DataManager.Enum_SaveData.BoardData);
            return;
        }

        for (int j = 0; j < 10; j++)
        {
            for (int i = 0; i < 10; i++)
            {
                if (board.Grids[i, j].Filled)
                {
                    boardData.boardGrids[i, j] = new BoardGridData()
                    {
                        color = board.Grids[i, j].Color,
                        isFilled = board.Grids[i, j].Filled,
                        isStar = board.Grids[i, j].Star
                    };
                }
            }
        }

        // One entry is written per shape still in the region, so with fewer than three shapes the
        // later slots stay null.
        boardData.shapeIds = new ShapeSlotData[3];
        for (int i = 0; i < shapeRegion.Shapes.Count; i++)
        {
            var shape = shapeRegion.Shapes[i];
            Debug.Log(shape);
            if (boardData.shapeIds[i] == null)
            {
                boardData.shapeIds[i] = new ShapeSlotData();
            }

            var item = boardData.shapeIds[i];
            item.shapeId = shape.factoryId;
            item.shapeSlotIndex = shape.index;
            item.color = shape.color;
        }

        DataManager.Instance.Save(DataManager.Enum_SaveData.BoardData);
    }

    //点击看视频广告
    public void BtnShowVideoClick()
    {
        AdsManager.ShowRewardVideo(
            AdsManager.MakeRewardVideoShortCutCb(OnVideoComplete, OnVideoDismiss, null));
    }

    //看完广告
    public void OnVideoComplete()
    {
        StarData data = DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData);
        // Adds 10 stars and saves right away instead of waiting for pause or quit.
        data.starNum += 10;
        textStar.text = data.starNum.ToString();
        DataManager.Instance.Save(DataManager.Enum_SaveData.StarData);
    }

    /// <summary>
    /// Closing the video early grants nothing.
    /// </summary>
    public void OnVideoDismiss()
    {
        
    }
}

/*
 * A world-space button that refreshes the offered shapes in exchange for stars. The cost comes
 * from the saved refresh count as times² − times, giving 0, 0, 2, 6 and 12 for counts 0 to 4.
 * Pressing lowers the top sprite and releasing raises it again, and a full click invokes
 * btnClicked. OnClick spends the cost if there are enough stars, refreshes the shapes, increments
 * the count and shows the next cost.
 */
using UnityEngine;
using UnityEngine.Events;

public class ResetButton : MonoBehaviour
{
    private Vector3 clickScale = new Vector3(0.85f, 0.85f, 1f);

    public Transform upperSprite;
    public UnityEvent btnClicked;
    public TMPro.TextMeshPro num;
    bool available;

    private void Awake()
    {
        int times = DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData).refreshTimes;
        // The label always shows the price of the next refresh.
        num.text = ((int)(Mathf.Pow(times, 2) - times)).ToString();
    }

    public void OnMouseDown()
    {
        Vector3 pos = upperSprite.localPosition;
        // Press and release move by the same 0.065, so the sprite returns to where it started.
        pos = new Vector3(pos.x, pos.y - 0.065f, pos.z);
        upperSprite.localPosition = pos;

    }

    private void OnMouseUpAsButton()
    {
        btnClicked?.Invoke();
    }


    public void OnMouseUp()
    {
        Vector3 pos = upperSprite.localPosition;
        pos = new Vector3(pos.x, pos.y + 0.065f, pos.z);
        upperSprite.localPosition = pos;
    }

    private void OnDestroy()
    {
        btnClicked = null;
    }

    // 星星是否足够刷新
    public bool CheckStar()
    {
        StarData data = DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData);
        int times = data.refreshTimes;
        // A cost of 0 means the first two refreshes succeed even with no stars.
        if (data.starNum >= (int)(Mathf.Pow(times, 2) - times))
        {
            return true;
        }
        return false;
    }

    public void OnClick()
    {
        if (CheckStar())
        {
            GameManager.Instance.RefreshShapes();
            var data = DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData);
            Debug.Log("Refreshed" + data.refreshTimes);
            // The cost uses the count from before the increment below. For example, count 3 costs
            // 6 stars and the label then shows 12.
            data.starNum -= (int)(Mathf.Pow(data.refreshTimes, 2) - data.refreshTimes);
            GameManager.Instance.textStar.text = DataManager.Instance.GetSaveData<StarData>(DataManager.Enum_SaveData.StarData).starNum.ToString();
            data.refreshTimes++;
            int times = data.refreshTimes;
            num.text = ((int)(Mathf.Pow(times, 2) - times)).ToString();
        }

    }

}

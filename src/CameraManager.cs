/*
 * Sets the orthographic size from the screen aspect once at start, never below 10.8.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    private void Start()
    {
        //设置相机视野
        float worldScreenHeightMax = 1242 / ((float)2688 / Screen.height * Screen.width) * 13.44f;
        // For example, 1242×2688 gives 13.44, while 1536×2048 gives 8.28, which is raised to 10.8.
        GetComponent<Camera>().orthographicSize = Mathf.Clamp(worldScreenHeightMax, 10.8f, worldScreenHeightMax);
    }

    private void Update()
    {
    }
}

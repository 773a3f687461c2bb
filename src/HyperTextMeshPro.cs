/*
 * Opens a web address when a link region of the TextMeshPro text is clicked. The index of the link
 * under the pointer selects the address from the serialized links array, so the array must list
 * addresses in the same order as the links in the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using EventSystem = UnityEngine.EventSystems.EventSystem;

[RequireComponent(typeof(TextMeshProUGUI))]
public class HyperTextMeshPro : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private TMP_Text pTextMeshPro;// 获取对text的引用
    [SerializeField]
    private Camera pCamera;// 获取引用的摄影机，本例使用UI摄影机
    [SerializeField]
    private string[] links;//数组用于装超链接数据

    void Start()
    {
        
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // 这个判断当前激活的link是哪个并返回一个数字index，如果没有link被激活则返回-1
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(pTextMeshPro, Input.mousePosition, pCamera);
 
        // 如果被激活的link不为-1
        if (linkIndex != -1)
        {
            // The index is used directly, so every link in the text needs its own entry in links.
            Debug.Log(links[linkIndex]);
 
            // 打开对应超链接
            Application.OpenURL(links[linkIndex]);
        }
    }
}

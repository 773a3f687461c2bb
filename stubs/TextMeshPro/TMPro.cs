// Stand-in for TextMesh Pro (TMPro): text components, the links that their <link=...> tags make, and
// the link under a point, with the visible characters laid out in one line of equal widths across
// the text's rect (a RectTransform in screen pixels, centred on anchoredPosition).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";

        public TMP_TextInfo textInfo => new TMP_TextInfo(text);
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_LinkInfo[] linkInfo;

        public TMP_TextInfo(string text)
        {
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            for (int i = 0; i < text.Length; i++)
            {
                int close = text[i] == '<' ? text.IndexOf('>', i) : -1;
                if (close < 0)
                {
                    characterCount++;
                    continue;
                }
                string tag = text.Substring(i + 1, close - i - 1);
                if (tag.StartsWith("link="))
                {
                    links.Add(new TMP_LinkInfo { linkTextfirstCharacterIndex = characterCount });
                }
                else if (tag == "/link" && links.Count > 0)
                {
                    TMP_LinkInfo last = links[links.Count - 1];
                    last.linkTextLength = characterCount - last.linkTextfirstCharacterIndex;
                    links[links.Count - 1] = last;
                }
                i = close;
            }
            linkInfo = links.ToArray();
        }
    }

    public static class TMP_TextUtilities
    {
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            RectTransform rect = text.GetComponent<RectTransform>();
            TMP_TextInfo info = text.textInfo;
            float left = rect.anchoredPosition.x - rect.sizeDelta.x / 2;
            if (info.characterCount == 0 || Math.Abs(position.y - rect.anchoredPosition.y) * 2 > rect.sizeDelta.y)
            {
                return -1;
            }
            int index = (int)Math.Floor((position.x - left) / (rect.sizeDelta.x / info.characterCount));
            return Array.FindIndex(info.linkInfo, l => index >= l.linkTextfirstCharacterIndex && index < l.linkTextfirstCharacterIndex + l.linkTextLength);
        }
    }
}

/*
 * Shows progress as the fill amount of a mask image together with a whole-number percent label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CLaunchProgressBar : MonoBehaviour 
{
    [SerializeField]
    Image m_Mask;

    [SerializeField]
    Text m_ProgressText;

    public void Init(Font font)
    {
        m_ProgressText.font = font;
        m_Mask.fillAmount = 0;
    }

    public void SetProgress(float value)
    {
        m_Mask.fillAmount = value;
        // The percent is truncated rather than rounded: 0.555 shows "55%".
        m_ProgressText.text = string.Format("{0}%", (int)(value * 100));
    }

    void OnDestroy()
    {
        if (m_ProgressText != null)
        {
            m_ProgressText.font = null;
        }
    }
}

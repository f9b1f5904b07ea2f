//----------------------------------
// 通用启动界面
//-------------------------------

using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CLaunchButton : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    [SerializeField]
    private Button m_Button;

    /// <summary>
    /// The clicked button passes itself, so one handler can serve several buttons and tell them
    /// apart.
    /// </summary>
    public System.Action<CLaunchButton> OnClick = null;

    public void Init(Font font)
    {
        m_Text.font = font;
    }

    private void OnDestroy()
    {
        // Clearing the font on destroy drops this text's reference to the font handed in through
        // Init.
        if (m_Text != null)
        {
            m_Text.font = null;
        }
    }

    void OnEnable()
    {
        // Adding the listener in OnEnable and removing it in OnDisable keeps a single listener
        // while active, so re-enabling never adds a second call.
        m_Button.onClick.AddListener(On_Click);
    }
    void OnDisable()
    {
        m_Button.onClick.RemoveListener(On_Click);
    }
    void On_Click()
    {
        if (OnClick != null)
            OnClick.Invoke(this);       
    }   
    public void SetText(string text)
    {
        if (m_Text != null)
        {
            m_Text.text = text;
        }
    }
}

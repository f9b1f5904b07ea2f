//----------------------------------
// 通用启动界面
//-------------------------------

using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CLaunchMessageBox : MonoBehaviour
{
    [SerializeField]
    private Text m_MessageText;

    [SerializeField]
    private Text m_TitleText;

    [SerializeField]
    private CLaunchButton m_OkButton;

    [SerializeField]
    private CLaunchButton m_CancelButton;


    /// <summary>
    /// Replaced on every Show; a null action means the button only closes the box.
    /// </summary>
    private System.Action OnOkButtonClick;
    private System.Action OnCancelButtonClick; 

    /// <summary>
    /// The font also goes to both buttons, which apply it to their own labels.
    /// </summary>
    public void Init(Font font)
    {
        m_MessageText.font = font;
        m_TitleText.font = font;

        m_OkButton.Init(font);
        m_CancelButton.Init(font);
    }

    private void OnDestroy()
    {
	    if (m_MessageText != null)
	    {
		    m_MessageText.font = null;
	    }

	    // Dropping the callbacks releases whatever objects they capture.
	    OnOkButtonClick = null;
	    OnCancelButtonClick = null;
    }

    public void Show(string msg, System.Action okAction = null, System.Action cancelAction = null)
    {
	    // The button and title texts are looked up again on each Show, so they follow the current
	    // localized strings.
	    m_OkButton.SetText(LocalStringInternal.GetString("LaunchText22"));
	    m_CancelButton.SetText(LocalStringInternal.GetString("LaunchText23"));
	    m_TitleText.text = LocalStringInternal.GetString("LaunchText24");
	    
        m_MessageText.text = msg;
        OnOkButtonClick = okAction;
        OnCancelButtonClick = cancelAction;
        // Activating the object runs OnEnable, which subscribes the button handlers.
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Close deactivates the box, which runs OnDisable and unsubscribes, so each Show
        // subscribes exactly once.
        m_OkButton.OnClick += OkButtonClick;
        m_CancelButton.OnClick += CancelButtonClick;
    }
    void OnDisable()
    {
        m_OkButton.OnClick -= OkButtonClick;
        m_CancelButton.OnClick -= CancelButtonClick;
    }
    /// <summary>
    /// The callback runs before Close, so a Show called from inside the callback is hidden again
    /// immediately.
    /// </summary>
    void OkButtonClick(CLaunchButton button)
    {
        if (OnOkButtonClick != null)
            OnOkButtonClick.Invoke();
        Close();
    }
    void CancelButtonClick(CLaunchButton button)
    {
        if (OnCancelButtonClick != null)
            OnCancelButtonClick.Invoke();
        Close();
    }   
}

/*
 * Singleton popup with a title, a message and one action button. It is shown and hidden by
 * switching the CanvasGroup's alpha, raycast blocking and interactivity together. The popup stays
 * open until HidePopup is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class UIPopupPanel : MonoSingleton<UIPopupPanel>
{
	[SerializeField]
	private Text m_title;
	[SerializeField]
	private Text m_message;
	[SerializeField]
	private Text m_buttonText;
	[SerializeField]
	private Button m_buttonAction;

	private CanvasGroup m_canvasGroup;

	public override void Init()
	{
		base.Init();

		m_canvasGroup = GetComponent<CanvasGroup>();
		if (m_canvasGroup == null)
		{
			Debug.LogError("CanvasGroup not found.");
		}
	}

	public void ShowPopup(string title, string message, string buttonText, Action buttonCallback)
	{
		m_title.text = title;
		m_message.text = message;
		m_buttonText.text = buttonText;

		// Clearing first means only the latest callback runs; actions from earlier popups are
		// dropped.
		m_buttonAction.onClick.RemoveAllListeners();
		m_buttonAction.onClick.AddListener(
			() => {
				buttonCallback();
			}
		);

		m_canvasGroup.alpha = 1f;
		m_canvasGroup.blocksRaycasts = true;
		m_canvasGroup.interactable = true;
	}

	public void HidePopup()
	{
		m_canvasGroup.alpha = 0f;
		m_canvasGroup.blocksRaycasts = false;
		m_canvasGroup.interactable = false;
	}
}

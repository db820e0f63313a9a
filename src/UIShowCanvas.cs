/*
 * Shows or hides the object by setting the CanvasGroup's alpha to 1 or 0, and turns interactivity
 * and raycast blocking on or off to match, so a hidden group takes no input.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UIShowCanvas : MonoBehaviour
{
	private CanvasGroup m_canvasGroup;

	private void Awake()
	{
		m_canvasGroup = GetComponent<CanvasGroup>();
	}

	public void ShowCanvasGroup(bool show)
	{
		m_canvasGroup.alpha = show ? 1 : 0;

		m_canvasGroup.interactable = show;
		m_canvasGroup.blocksRaycasts = show;
	}
}

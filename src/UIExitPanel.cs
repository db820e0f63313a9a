/*
 * Shows and hides an exit panel by switching its CanvasGroup between visible and interactive and
 * hidden and click-through, and a quit button ends the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIExitPanel : MonoBehaviour {

	[SerializeField] private CanvasGroup	m_canvasGroup		= null;

	private bool							m_isOpen			= false;

	public bool IsOpen {
		get { return m_isOpen; }
	}

	//=============
	//	Unity API
	//=============

	void Awake () {

		m_isOpen = false;
		EnableCanvasGroup (m_isOpen);
	}
		
	//=============
	//	Public API
	//=============

	public void ShowExitPanel () {
		// This toggles, so a second call while the panel is open hides it again.
		ToggleShowPanel ();
	}

	//===============
	//	CanvasGroup
	//===============

	private void EnableCanvasGroup (bool enable) {
		m_canvasGroup.alpha				= enable ? 1.0f : 0.0f;
		// While hidden, the panel lets clicks pass through to the UI behind it.
		m_canvasGroup.blocksRaycasts	= enable;
		m_canvasGroup.interactable		= enable;
	}

	//============
	//	Buttons
	//============

	public void BtnQuit () {

		Application.Quit ();
	}

	public void BtnCancel () {
		ToggleShowPanel ();
	}

	//===================
	//	Toggle
	//===================

	private void ToggleShowPanel () {

		EnableCanvasGroup (!m_isOpen);
		m_isOpen = !m_isOpen;
	}
}

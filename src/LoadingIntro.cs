/*
 * Accumulates frame time and, once m_waitTime seconds have passed, asks GameScenesManager to load
 * m_nextSceneName; m_happensOnce makes that call happen a single time.
 */
using UnityEngine;

public class LoadingIntro : MonoBehaviour
{
    [SerializeField]
    private string m_nextSceneName;

    [SerializeField]
    private float m_waitTime;

    private float m_currentWaitTime;
    private bool m_happensOnce;

    void Start()
    {
        m_happensOnce = false;
    }

    // Update is called once per frame
    void Update()
    {
        m_currentWaitTime += Time.deltaTime;
        if(m_currentWaitTime >= m_waitTime && !m_happensOnce)
        {
            LoadNextScene();
            m_happensOnce = true;
        }
    }

    public void LoadNextScene()
    {
        GameScenesManager.Instance.LoadScene(m_nextSceneName);
    }

}

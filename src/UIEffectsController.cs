/*
 * Spawns a localized "Perfect" floating text under a set parent each time a perfect-jump message
 * is broadcast. It subscribes while enabled and unsubscribes when disabled.
 */
using SmartLocalization;
using UnityEngine;

public class UIEffectsController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_fxFloatingText;
    [SerializeField]
    private Transform m_instantiateParent;

    private void OnEnable()
    {
        Messenger.Instance.AddListener(MessengerKeys.Player_PerfectJump, InstantiateFXText);
    }

    private void OnDisable()
    {
        MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_PerfectJump, InstantiateFXText);
    }

    private void InstantiateFXText()
    {
        GameObject fxInstance = Instantiate(m_fxFloatingText);
        // Passing false keeps the prefab's local layout relative to the new parent instead of
        // preserving its world position.
        fxInstance.transform.SetParent(m_instantiateParent, false);
        UIFloatingTextMessage floatingTxt = fxInstance.GetComponent<UIFloatingTextMessage>();
        if (floatingTxt)
        {

            floatingTxt.AnimateFloatingText(LanguageManager.Instance.GetTextValue("Perfect"));
        }
    }
}

/*
 * Fills the powerup shop on Start with one UI item per powerup marked ready for sale, in data
 * order, giving each item its powerup data and a callback that closes the shop through the scene's
 * UIController.
 */
using UnityEngine;

public class ShopPowerupController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_uiPrefab;

    [SerializeField]
    private Transform m_destination;

    private PowerupData[] m_powerups;
    private UIController m_uiController;

    private void Awake()
    {
        m_powerups = GameSettings.Instance.Data.PowerupsData;
        m_uiController = FindObjectOfType<UIController>();
        if(m_uiController == null)
        {
            Debug.LogError("UI Controller not found");
        }
    }

    // Use this for initialization
    void Start()
    {
        SetupShop();
    }

    private void SetupShop()
    {
        Debug.Log("Seting up powerups shop!");

        for (int p = 0; p < m_powerups.Length; p++)
        {
            if (m_powerups[p].IsReadyForSale)
            {
                GameObject shopItem = (GameObject)Instantiate(m_uiPrefab, Vector3.zero, Quaternion.identity);
                // Items without a UIShopPowerup component are still parented but left unset.
                shopItem.transform.SetParent(m_destination, false);

                UIShopPowerup shopPowerup = shopItem.GetComponent<UIShopPowerup>();
                if (shopPowerup != null)
                {
                    // The callback reads m_uiController when it is invoked, so it relies on Awake
                    // having found a UIController.
                    shopPowerup.Setup(m_powerups[p], () =>
                    {
                        m_uiController.ShowShop(false);
                    });
                }
            }
        }
    }

}

/*
 * Deletes any saved last-game-mode preference as soon as this object awakes.
 */
using UnityEngine;

public class MigrationScript : MonoBehaviour
{
    private void Awake()
    {
        if (PlayerPrefs.HasKey(PlayerPrefsKeys.LastGameMode))
        {
            PlayerPrefs.DeleteKey(PlayerPrefsKeys.LastGameMode);
        }
    }
}

using UnityEngine;

/// <summary>
/// Spreads items evenly around a circle by turning this transform, spawning each one forward at
/// m_distanceFromCenter, then restoring the first angle.
/// </summary>
public class ObjectSelectionScroll : MonoBehaviour
{
    [SerializeField] bool m_loadCharacters;
    [SerializeField] float m_distanceFromCenter;

    GameObject[] m_loadedGameObjects;

    void Awake()
    {
        UnlockableData[] data = MonoSingleton<GameSettings>.Instance.Data.Chars;

        if(m_loadCharacters == false)
            data = MonoSingleton<GameSettings>.Instance.Data.Arenas;

        m_loadedGameObjects = new GameObject[data.Length];
        Vector3 originalRotationEuler = Vector3.zero;

        for (int i = 0; i < data.Length; i++)
        {
            // Integer division: with 7 items the step is 51 degrees, so the gaps are uneven and
            // the last gap is 54 degrees.
            int itemAngle = i * (360 / data.Length);
            Vector3 rotation = transform.eulerAngles;
            rotation.y = itemAngle;
            transform.eulerAngles = rotation;

            if(i == 0)
                originalRotationEuler = rotation;
         
            m_loadedGameObjects[i] = (GameObject)Instantiate(data[i].Prefab, transform.forward * m_distanceFromCenter, Quaternion.LookRotation(transform.right));
            // Because worldPositionStays is false, the position given at spawn becomes a local
            // offset under this transform, so it leaves out this transform's own position.
            m_loadedGameObjects[i].transform.SetParent(transform, false);
            m_loadedGameObjects[i].SetStatic(false, true);
        }

        transform.eulerAngles = originalRotationEuler;

    }
}

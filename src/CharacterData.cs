/*
 * Serialized character entry that adds mass, jump forces, an unlocked flag and a read-only unlock
 * price to the shared unlockable fields.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterData : UnlockableData
{
    [SerializeField]
    private float m_mass;

    [SerializeField]
    private float m_jumpInitialForce;
    [SerializeField]
    private float m_jumpForce;

    [SerializeField]
    private bool m_isUnlocked;

    [SerializeField]
    private int m_priceToUnlock;

    public int PriceToUnlock
    {
        get { return m_priceToUnlock; }
    }

}

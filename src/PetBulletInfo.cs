using UnityEngine;

public class PetBulletInfo : MonoBehaviour {
    /// <summary>
    /// Object whose position marks where bullets spawn.
    /// </summary>
    public GameObject m_BulletPostion; // 총알 발사 위치
    public GameObject m_BulletRes; // 총알 리스소스
    public E_PET_BULLET_TYPE m_eBulletType;
}

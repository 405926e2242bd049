/*
 * Keeps a floating number popup inside a 1280 by 720 area centred on the parent's origin. After
 * each frame it clamps the combined position of this object and its putnum child so the child's
 * box stays within ±640 horizontally and ±360 vertically, then moves only this object. The child
 * calls Quit through _onDestory to destroy the whole popup.
 */
using UnityEngine;

internal class NumerObj : MonoBehaviour
{
    private putnum m_Script;
    private bool m_IsMesh;

    private void Awake()
    {
        m_Script = gameObject.GetComponentInChildren<putnum>();
        m_Script._onDestory = Quit;
    }

    public void CreateMesh(int num, putnum.PutnumType type = putnum.PutnumType.DemageType)
    {
        m_IsMesh = true;
        m_Script.CreateMesh(num, type);
    }

    public void PlayRandomAnim()
    {
        // The int overload of Random.Range excludes the upper bound, so this picks HitAni01,
        // HitAni02 or HitAni03.
        int ani_idx = Random.Range(1, 4);
        m_Script.animation.Play("HitAni0" + ani_idx);
    }

    public void LateUpdate()
    {
        float width = 0;
        float height = 0;

        if (m_IsMesh)
        {
            width = m_Script._width;
            height = m_Script._height;

        }
        else
        {
            width = m_Script.GetComponent<UIWidget>().width;
            height = m_Script.GetComponent<UIWidget>().height;
        }

        Vector3 pos = transform.localPosition + m_Script.transform.localPosition;

        if (pos.x - width / 2 < -1280 / 2)
        {
            pos.x = -1280 / 2 + width / 2;
        }
        if (pos.x > 1280 / 2 - width / 2)
        {
            pos.x = 1280 / 2 - width / 2;
        }
        if (pos.y - height / 2 < -720 / 2)
        {
            pos.y = -720 / 2 + height / 2;
        }
        if (pos.y > 720 / 2 - height / 2)
        {
            pos.y = 720 / 2 - height / 2;
        }

        pos -= m_Script.transform.localPosition;

        transform.localPosition = pos;
    }

    private void Quit()
    {
        Destroy(gameObject);
    }
}

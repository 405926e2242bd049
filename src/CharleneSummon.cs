/*
 * CharleneSummon is the summoned copy of Charlene: it keeps her behaviour, tints itself on Init
 * and then watches its parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Net;


public class CharleneSummon : Charlene
{
    public CharleneSummon()
    {
    }

    public override void PrevInit()
    {
        base.PrevInit();
    }

    public override void Init()
    {
        base.Init();
        setcolor(new Color(0.94509804f, 1, 0, 1.0f));
        StartCoroutine(CheckAliveParent());
    }
    public override void Update()
    {
        base.Update();
    }

    protected new void onAttack(int type)
    {
        base.onAttack(type);
    }

    protected new void onSkill(int index)
    {
        base.onSkill(index);
    }

    /// <summary>
    /// It polls once per second, and once the parent has no Pet component or its hp is zero or
    /// less, it removes and destroys itself.
    /// </summary>
    private IEnumerator CheckAliveParent()
    {
        Pet cPet = gameObject.GetComponent<PetAI2>().parent.GetComponent<Pet>();
        while (cPet != null && cPet.m_hp > 0)
        {
            yield return new WaitForSeconds(1.0f);
        }

        ZoneMng.Instance.DelPet(gameObject);
        Destroy(gameObject);
    }
}

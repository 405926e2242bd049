/*
 * Declares only an empty constructor; all behaviour comes from EnemyPet.
 */
using UnityEngine;
using System.Xml.Serialization;
using Net;

public class Karina : EnemyPet
{
    public Karina()
    {
    }
}

/*
 * Marks a pickup with the name of the caliber it carries.
 */
using UnityEngine;

public class Ammo : MonoBehaviour
{
    public string CaliberName;
}

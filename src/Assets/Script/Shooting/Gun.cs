/*
 * Plain data for one weapon, with no behaviour: Scene sets the fields and other scripts read them.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    public string Caliber;

    public int currentPatrons;

    public float timeToFire, fireRate, range, damage, impactForce, reloadTime;

    public GameObject impactEffect, MuzzleFlashEffect;

    public Transform muzzleFlashPos;

    public Animator animator;

    public Rigidbody rb;

    public Vector3 recoil, aimRecoil;
}

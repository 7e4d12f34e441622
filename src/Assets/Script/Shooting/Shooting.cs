/*
 * Drives the player's weapon: it picks up or swaps guns and ammo with a camera raycast, fires
 * hitscan shots while the shoot input is held, and runs a timed reload that moves rounds from a
 * per-caliber reserve into the held gun's magazine. Input callbacks registered in Start call Use
 * and Reload, while Update polls aim and shoot every frame. The gun field and the calibres table
 * are the shared state. reloadCoroutine stays non-null for the whole reload and blocks shooting,
 * aiming and a second reload. Ammo changes are followed by DisplayPatrons, which pushes the held
 * gun's count and its caliber's reserve to the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shooting : MonoBehaviour
{
    public Camera fpsCam;

    public Recoil CameraRecoil;

    public Gun gun;

    public Transform tableForWeapons;

    public Transform weaponPos;

    /// <summary>
    /// Maximum raycast distance for picking up weapons and ammo in Use.
    /// </summary>
    public float takeWeaponRange;

    public LayerMask weaponMask, ammoMask;

    public LayerMask hitMask;

    public LayerMask CurrentWeaponMask;

    /// <summary>
    /// Caliber names matched against Gun.Caliber and Ammo.CaliberName; entry i names row i of
    /// calibres, so both must stay in the same order.
    /// </summary>
    public string[] calibresName = new string[] { "12.7mm", "5.45mm", "9mm" };
    /// <summary>
    /// For each caliber, column 0 is the magazine capacity and column 1 is the reserve the player
    /// carries, starting empty. Ammo pickups cap the reserve at three magazines, e.g. 30 for the
    /// first row.
    /// </summary>
    public int[,] calibres = new int[,] {
        {10, 0},    //12.7
        {60, 0},    //5.45
        {24, 0}     //9
    };


    /// <summary>
    /// Copies of the held gun's magazine count and its caliber's reserve, refreshed only by
    /// DisplayPatrons.
    /// </summary>
    public int currentPatrons, maxPatrons;

    /// <summary>
    /// Non-null from the start of a reload until one second after the rounds are moved; a weapon
    /// swap also clears it.
    /// </summary>
    Coroutine reloadCoroutine;

    private void Start()
    {
        // Both actions run once per press, whereas Update polls aim and shoot every frame.
        InputManager.instance.controls.Main.TakeWeapon.performed += _ => Use();
        InputManager.instance.controls.Main.Reload.performed += _ => Reload();

        DisplayPatrons();

        // The camera, recoil and weapon table are looked up by tag here and replace any Inspector
        // values; Shoot and Use both raycast from this camera.
        fpsCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        CameraRecoil = fpsCam.GetComponentInParent<Recoil>();

        tableForWeapons = GameObject.FindGameObjectWithTag("Weapons").transform;
    }

    private void Update()
    {

        // While a reload runs, neither aim nor fire input is processed.
        if (reloadCoroutine != null) return;

        // The Aim input feeds the weapon holder's Animator every frame, and Shoot reads the value
        // back to scale recoil.
        if (gun)
            weaponPos.GetComponent<Animator>().SetFloat("Aim", InputManager.instance.controls.Main.Aim.ReadValue<float>());

        if (gun && gun.currentPatrons > 0)
        {
            if (InputManager.instance.controls.Main.Shoot.ReadValue<float>() > 0 && Time.time >= gun.timeToFire)
            {
                // Schedules the earliest next shot, so with fireRate 10 a held button fires at
                // most once every 0.1 s.
                gun.timeToFire = Time.time + 1f / gun.fireRate;
                Shoot();
            }
        }
    }

    private void Shoot()
    {
        RaycastHit hit;

        // Hitscan: a single ray from the camera up to the gun's range, limited to hitMask. A miss
        // still plays flash, sound and recoil and uses a round.
        if (Physics.Raycast(fpsCam.transform.position, fpsCam.transform.forward, out hit, gun.range, hitMask))
        {
            #region Damage Enemy
            Target target = hit.transform.GetComponent<Target>();

            // The health check stops shots at a target that is at zero but not yet destroyed
            // (Target delays destruction) from damaging it again and adding score twice.
            if (target != null && target.health > 0)
            {
                target.TakeDamage(gun.damage);
            }
            #endregion

            #region Fore Impact

            if (hit.rigidbody != null)
            {
                // Pushes along the inverse surface normal, that is, into the hit surface.
                hit.rigidbody.AddForce(-hit.normal * gun.impactForce);
            }

            #endregion

            #region Impact Effects

            // The effect faces out along the surface normal and is removed after one second.
            GameObject impactGO = Instantiate(gun.impactEffect, hit.point, Quaternion.LookRotation(hit.normal));
            Destroy(impactGO, 1f);

            #endregion
        }

        #region Muzzle Flash +  Sound


        // Spawned as a child of muzzleFlashPos, so it follows the weapon.
        Instantiate(gun.MuzzleFlashEffect, gun.muzzleFlashPos);

        AudioManager.instance.SFXPlay("Fire");

        #endregion

        #region Weapon Pos

        gun.animator.SetTrigger("Fire");

        // Recoil receives the current Aim animator value, so aiming changes the kick.
        CameraRecoil.RecoilFire(gun, weaponPos.GetComponent<Animator>().GetFloat("Aim"));

        #endregion

        gun.currentPatrons--;

        DisplayPatrons();
    }

    /// <summary>
    /// A reload starts only with a gun held, rounds in reserve, a magazine below capacity and no
    /// reload already running. Any other press is ignored.
    /// </summary>
    void Reload()
    {
        if (gun == null)
            return;

        if (calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] == 0)
            return;



        if (gun.currentPatrons == calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0])
            return;

        if (reloadCoroutine != null)
            return;

        reloadCoroutine = StartCoroutine(ReloadCoroutine());
    }

    IEnumerator ReloadCoroutine()
    {
        gun.animator.SetTrigger("Reload");

        weaponPos.GetComponentInChildren<Animator>().SetTrigger("Reload");

        // Rounds move after reloadTime - 1 seconds, and one more second passes before
        // reloadCoroutine clears, so the whole reload takes reloadTime. For example, with
        // reloadTime 3 the rounds move at 2 s.
        yield return new WaitForSeconds(gun.reloadTime-1);

        AudioManager.instance.SFXPlay("Reload");

        // Empty magazine: load a full magazine if the reserve holds one, otherwise load the whole
        // reserve.
        if (gun.currentPatrons == 0)
        {
            if (calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] >= calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0])
            {
                gun.currentPatrons += calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0];

                calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] -= calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0];
            }

            else if (calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] < calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0])
            {
                gun.currentPatrons += calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1];

                calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] -= calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1];
            }
        }

        else
        {
            // Partly filled magazine with at least a magazine in reserve: top up to capacity. The
            // reserve is cut first because both lines use the gap, capacity minus currentPatrons.
            // For example, capacity 60, 20 loaded and 100 in reserve gives 60 loaded and 60 in
            // reserve.
            if (calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] >= calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0])
            {
                calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] -= (calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0] - gun.currentPatrons);

                gun.currentPatrons += (calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0] - gun.currentPatrons);
            }

            else if (calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] < calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0])
            {
                // freeSpace is the room left after adding the whole reserve. For example, capacity
                // 60, 20 loaded and 30 in reserve gives 10, so all 30 go in (50 loaded, reserve
                // 0).
                int freeSpace = calibres[System.Array.IndexOf(calibresName, gun.Caliber), 0] - calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] - gun.currentPatrons;

                if (freeSpace >= 0)
                {
                    gun.currentPatrons += calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1];

                    calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] -= calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1];
                }

                else if (freeSpace < 0)
                {
                    // A negative freeSpace means the reserve overflows the magazine, so reserve +
                    // freeSpace equals the gap to capacity. For example, capacity 60, 20 loaded
                    // and 50 in reserve gives -10, which loads 40 and leaves 10.
                    gun.currentPatrons += calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] + freeSpace;

                    calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] -= calibres[System.Array.IndexOf(calibresName, gun.Caliber), 1] + freeSpace;
                }
            }
        }

        DisplayPatrons();

        yield return new WaitForSeconds(1f);

        reloadCoroutine = null;
    }

    /// <summary>
    /// Weapons take priority: the ammo ray is cast only when no weapon is in reach.
    /// </summary>
    void Use()
    {
        RaycastHit hit;

        #region Weapon
        if (Physics.Raycast(fpsCam.transform.position, fpsCam.transform.forward, out hit, takeWeaponRange, weaponMask))
        {
            // Picking up turns off the gun's collider and physics and snaps it to the weapon
            // holder's origin on layer 14 while it is held.
            if (gun == null)
            {

                gun = hit.transform.GetComponent<Gun>();

                gun.GetComponent<Collider>().enabled = false;

                gun.rb.isKinematic = true;

                gun.animator.enabled = true;

                gun.transform.SetParent(weaponPos.transform, false);
                gun.transform.localPosition = Vector3.zero;
                gun.transform.localRotation = Quaternion.Euler(Vector3.zero);

                gun.gameObject.layer = 14;
            }
            else
            {
                #region Остановка корутины закрузки

                // A swap aborts any reload first, since the coroutine reads the gun field, which
                // is about to point at the new weapon.
                if (reloadCoroutine != null)
                {
                    StopCoroutine(reloadCoroutine);
                    reloadCoroutine = null;
                }

                #endregion

                #region Выкидывание текущего автомата

                // Rebind resets both Animators, so neither the dropped gun nor the holder keeps
                // its fire or reload state.
                gun.animator.Rebind();

                weaponPos.GetComponentInChildren<Animator>().Rebind();


                gun.rb.isKinematic = false;

                gun.animator.enabled = false;

                // The dropped gun takes the exact position and rotation of the weapon being picked
                // up, so the two trade places.
                Vector3 dropPosition = hit.transform.position;
                Quaternion dropRotation = hit.transform.rotation;

                gun.transform.SetParent(tableForWeapons);

                gun.transform.position = dropPosition;
                gun.transform.rotation = dropRotation;

                gun.gameObject.layer = 9;

                gun.GetComponent<Collider>().enabled = true;

                #endregion



                gun = hit.transform.GetComponent<Gun>();

                gun.rb.isKinematic = true;

                gun.animator.enabled = true;

                gun.GetComponent<Collider>().enabled = false;

                gun.transform.SetParent(weaponPos.transform, false);
                gun.transform.localPosition = Vector3.zero;
                gun.transform.localRotation = Quaternion.Euler(Vector3.zero);

                gun.gameObject.layer = 14;
            }
        }
        #endregion

        else if (Physics.Raycast(fpsCam.transform.position, fpsCam.transform.forward, out hit, takeWeaponRange, ammoMask))
        {
            Ammo ammo = hit.transform.GetComponent<Ammo>();

            if (ammo != null)
            {
                for (int i = 0; i < calibresName.Length; i++)
                {
                    if (calibresName[i] == ammo.CaliberName)
                    {
                        // The reserve is capped at three magazines. A full reserve returns early
                        // without refreshing the UI, a reserve of up to two magazines gains a
                        // whole magazine, and a larger one gains only enough to reach the cap. For
                        // example, capacity 10 with 25 in reserve gains 5.
                        if (calibres[i, 1] == (calibres[i, 0] * 3))
                        {
                            return;
                        }
                        else if (calibres[i, 1] <= (calibres[i, 0] * 2))
                        {
                            calibres[i, 1] += calibres[i, 0];
                        }
                        else if (calibres[i, 1] > (calibres[i, 0] * 2))
                        {
                            calibres[i, 1] += (calibres[i, 0] * 3 - calibres[i, 1]);
                        }

                    }
                    
                }
            }
        }

        DisplayPatrons();
    }

    /// <summary>
    /// Shows 0/0 when no gun is held. If the gun's caliber isn't in calibresName, maxPatrons keeps
    /// its previous value.
    /// </summary>
    public void DisplayPatrons()
    {
        if (gun == null)
        {
            UIManager.instance.DisplayAmmo(0,0);
            return;
        }

        for(int i = 0; i<calibresName.Length; i++)
        {
            if (calibresName[i] == gun.Caliber)
            {
                maxPatrons = calibres[i, 1];
            }
        }

        currentPatrons = gun.currentPatrons;
        UIManager.instance.DisplayAmmo(currentPatrons, maxPatrons);
    }
}

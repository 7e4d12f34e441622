/*
 * Adds a kick to the local rotation on each shot and eases it back toward zero every frame by
 * returnSpeed times the frame time.
 */
using UnityEngine;

public class Recoil : MonoBehaviour
{
    public float returnSpeed = 10f;

    Vector3 targetRotation;

    void Update()
    {
        targetRotation = Vector3.Lerp(targetRotation, Vector3.zero, returnSpeed * Time.deltaTime);
        transform.localRotation = Quaternion.Euler(targetRotation);
    }

    public void RecoilFire(Gun gun, float aim)
    {
        // An aim of 0 gives the gun's full recoil, and 1 gives its aimed recoil.
        Vector3 recoil = Vector3.Lerp(gun.recoil, gun.aimRecoil, aim);

        targetRotation += new Vector3(-recoil.x, Random.Range(-recoil.y, recoil.y), Random.Range(-recoil.z, recoil.z));
    }
}

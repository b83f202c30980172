/*
 * On Fire, shows the muzzle flare for 0.1 s, plays the shot sound and spawns a bullet at
 * weaponPoint. WeaponManager toggles the sight object.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public Transform weaponPoint;
    public GameObject sight;



    public GameObject bulletPrefab;

    public SpriteRenderer myMuzzleFlare;

    public void Fire()
    {
        launchProjectile();
    }


    void launchProjectile()
    {

        myMuzzleFlare.gameObject.SetActive(true);
        Invoke("disableMuzzle", 0.1f);

        GameObject bulletObj = Instantiate(bulletPrefab, weaponPoint.position, weaponPoint.rotation);
        // The bullet is parented only briefly so its position and rotation can be set relative to
        // weaponPoint, turned -90 degrees about z. It is then detached so it moves independently
        // of the weapon.
        bulletObj.transform.parent = weaponPoint;
        bulletObj.transform.localPosition = new Vector3(0, 0, 0);
        bulletObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
        bulletObj.transform.parent = null;

        SoundManager.instance.playShoot();
    }


    void disableMuzzle()
    {
        myMuzzleFlare.gameObject.SetActive(false);
    }


}

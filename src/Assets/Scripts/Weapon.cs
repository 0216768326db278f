/*
 * Fires a weapon once: shows the muzzle flare for 0.1 s, spawns a bullet and plays the shot sound.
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

        GameObject bullet = Instantiate(bulletPrefab, weaponPoint.position, weaponPoint.rotation);
        bullet.transform.parent = weaponPoint;
        bullet.transform.localPosition = Vector3.zero;
        // A z of -90 turns the bullet's up axis, which Projectile moves along, onto weaponPoint's
        // right axis; unparenting then lets it fly free.
        bullet.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
        bullet.transform.parent = null;
        SoundManager.instance.playShoot();
    }

    void disableMuzzle()
    {
        myMuzzleFlare.gameObject.SetActive(false);
    }

}

/*
 * Shows only the weapon whose index is saved under currentWeapon and passes sight, fire and drop
 * calls to it; dropping detaches the weapon and hands it to physics.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
    public Weapon[] weapons;
    private int currentWeapon;

    private Vector3 initialWeaponPoint;

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 when the key is missing, so the first weapon is the
        // default.
        currentWeapon = PlayerPrefs.GetInt("currentWeapon");
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].gameObject.SetActive(false);
        }

        weapons[currentWeapon].gameObject.SetActive(true);
        initialWeaponPoint = weapons[currentWeapon].transform.position;
    }

    public void disableSight()
    {
        weapons[currentWeapon].sight.SetActive(false);
    }

    public void enableSight()
    {
        weapons[currentWeapon].sight.SetActive(true);
    }


    public void fireCurrentWeapon()
    {
        weapons[currentWeapon].Fire();
    }

    public void dropCurrentWeapon()
    {
        weapons[currentWeapon].transform.parent = null;
        Rigidbody2D weaponRB = weapons[currentWeapon].GetComponent<Rigidbody2D>();
        weaponRB.isKinematic = false;
        weaponRB.simulated = true;

        // Spin and impulse follow the stair's direction: a right-facing stair sends the weapon
        // right and down with (10, -6), otherwise left with (-10, -6).
        if (GameManager.instance.isCurrentStairRightDirection())
        {
            weaponRB.AddTorque(-3);
            weaponRB.AddForce(new Vector2(10, -6), ForceMode2D.Impulse);
        }
        else
        {
            weaponRB.AddTorque(3);
            weaponRB.AddForce(new Vector2(-10, -6), ForceMode2D.Impulse);
        }
    }
}

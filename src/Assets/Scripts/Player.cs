/*
 * Controls the player between climbs: endClimbing turns on the sight, resets the weapon angle and
 * asks GameManager for the next enemy, then Update sweeps the weapon until a new touch fires.
 * canShoot allows one shot per landing; startClimb hides the sight for the next climb.
 */
using UnityEngine;
using DG.Tweening;

public class Player : Character
{
    private bool isAiming;
    private bool canShoot;
    private bool rotatingDown;
    public float aimSpeed = 50;

    private void Update()
    {
        if(isAiming)
        {
            aim();
        }

        if(isShooting())
        {
            fireWeapon();
        }
    }

    /// <summary>
    /// Only a touch in its Began phase counts, so holding a finger down fires nothing more.
    /// </summary>
    public bool isShooting()
    {
        if(Input.touchCount > 0)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                return true;
            }
        }

        return false;
    }

    public void fireWeapon()
    {
        if(canShoot)
        {
            isAiming = false;
            weaponMngr.disableSight();
            weaponMngr.fireCurrentWeapon();
            canShoot = false;
        }
    }

    void aim()
    {
        float currentAngle = weaponMngr.transform.localRotation.eulerAngles.z;
        // The weapon's z angle rises at aimSpeed degrees per second until it passes 60, then
        // falls; with aimSpeed 50 the rise takes about 1.2 s.
        if (!rotatingDown)
        {
            if(currentAngle > 60)
            {
                rotatingDown = true;
            }
            else
            {
                weaponMngr.transform.Rotate(new Vector3(0, 0, aimSpeed) * Time.deltaTime);
            }
        }
        else
        {
            // eulerAngles.z lies in 0 to 360, so dropping below 0 reads as about 359, fails this
            // range, and resets the angle to 0 to start rising again.
            if(currentAngle > 0 && currentAngle <= 150)
            {
                weaponMngr.transform.Rotate(new Vector3(0, 0, -aimSpeed) * Time.deltaTime);
            }
            else
            {
                weaponMngr.transform.localRotation = Quaternion.Euler(Vector3.zero);
                rotatingDown = false;
            }
        }
    }

    public void die()
    {
        transform.DORotate(new Vector3(0, 0, 359), 2, RotateMode.LocalAxisAdd).SetLoops(-1);
        transform.DOJump(transform.position + new Vector3(0, 3, 0), 1, 1, 0.2f);
        transform.DOLocalMoveY(transform.position.y - 100, 1).SetDelay(0.5f).SetEase(Ease.InOutExpo);
    }

    public override void endClimbing()
    {
        isAiming = true;
        weaponMngr.enableSight();
        weaponMngr.transform.localRotation = Quaternion.Euler(Vector3.zero);
        rotatingDown = false;
        canShoot = true;
        GameManager.instance.bringNextEnemy();
    }

    public override void startClimb()
    {
        isAiming = false;
        weaponMngr.disableSight();
        weaponMngr.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }
}

/*
 * Drives one enemy: a random shirt colour at spawn, one aimed shot at the player when
 * GameManager.lost runs, and a death sequence that scores the kill, drops the weapon and removes
 * the enemy after 5 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Enemy : Character
{
    private bool alreadyDead;
    public SpriteRenderer shirtColor;

    public Color[] colorsForEnemyShirt;

    private void Start()
    {
        shirtColor.color = colorsForEnemyShirt[Random.Range(0, colorsForEnemyShirt.Length)];
    }

    public void attackPlayer()
    {
        //Aim before firing
        Quaternion look = Quaternion.LookRotation((GameManager.instance.player.transform.position - weaponMngr.transform.position), weaponMngr.transform.TransformDirection(Vector3.up));
        if (GameManager.instance.isCurrentStairRightDirection())
        {
            weaponMngr.transform.localScale = new Vector3(-1, 1, 1);
        }
        // Only the z and w parts of the look rotation are kept, so the weapon turns about the
        // screen axis.
        weaponMngr.transform.rotation = new Quaternion(0, 0, look.z, look.w);
        weaponMngr.fireCurrentWeapon();
    }

    public void die(bool headShot)
    {
        // The flag stops a second hit from scoring twice; a headshot adds 2 here and 1 more in
        // ScoredPoint, 3 in total.
        if (!alreadyDead)
        {
            if (headShot)
            {
                GameManager.instance.headShot();
                SoundManager.instance.playHeadShotSound();
            }
            else
            {
                SoundManager.instance.playKilledEnemySound();
            }

            transform.DORotate(new Vector3(0, 0, 359), 2, RotateMode.LocalAxisAdd).SetLoops(-1);
            transform.DOJump(transform.position + new Vector3(0, 3, 0), 1, 1, 0.2f);
            transform.DOLocalMoveY(transform.position.y - 100, 1).SetDelay(0.5f).SetEase(Ease.InOutExpo);

            GameManager.instance.ScoredPoint();
            weaponMngr.dropCurrentWeapon();
            Destroy(gameObject, 5);
            alreadyDead = true;
        }
    }

}

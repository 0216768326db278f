/*
 * Moves a character up a stair one step at a time with DOTween jumps, then lands it on the stair's
 * standing point facing the other way. climbStair turns the character by the stair's direction,
 * calls the startClimb hook and runs the climb coroutine, which calls endClimbing when it
 * finishes; subclasses override both hooks.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    public WeaponManager weaponMngr;


    public void climbStair(Stair stair)
    {
        if (stair.isRightDirectionStair)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        startClimb();
        StartCoroutine(doClimbStair(stair));
    }

    IEnumerator doClimbStair(Stair stair)
    {
        foreach (Step s in stair.steps)
        {
            transform.DOJump(s.topMiddle.position, 0.5f, 1, 0.1f);
            SoundManager.instance.playClimb();
            // Each step waits 0.15 s, so a stair of 4 steps takes about 0.6 s before endClimbing
            // runs.
            yield return new WaitForSeconds(0.15f);
        }

        transform.position = stair.lastStep.standingPoint.position;
        SoundManager.instance.playClimb();
        if (stair.isRightDirectionStair)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }

        endClimbing();
        yield return null;
    }

    public virtual void startClimb()
    {

    }

    public virtual void endClimbing()
    {

    }

}

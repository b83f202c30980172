/*
 * Shared climbing behaviour for the player and enemies: it turns to face along a stair, hops up
 * each step in turn, lands on the last step's standing point and turns back the other way.
 * Subclasses hook in through startClimb, which runs before the hops start, and endClimbing, which
 * runs after the landing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Character : MonoBehaviour
{
    public WeaponManager weaponMngr;


    public void climbStair(Stair stair)
    {
        if (stair.isRightDirectionStair == true)
        {
            this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else
        {
            this.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

        }
        startClimb();
        StartCoroutine(doClimbStair(stair));
    }



    /// <summary>
    /// Each step gets a 0.1 s DOTween jump with a 0.15 s wait, so a stair of 4 steps takes about
    /// 0.6 s. The final position is then set outright rather than tweened.
    /// </summary>
    IEnumerator doClimbStair(Stair stair)
    {

        foreach (Step s in stair.steps)
        {
            this.transform.DOJump(s.topMiddle.position, 0.5f, 1, 0.1f);
            SoundManager.instance.playClimb();

            yield return new WaitForSeconds(0.15f);
        }
        this.transform.position = stair.lastStep.standingPoint.position;
        SoundManager.instance.playClimb();

        // This is the reverse of the rotation set in climbStair, so the character faces back
        // across the stair when it arrives.
        if (stair.isRightDirectionStair == true)
        {
            this.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
        else
        {
            this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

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

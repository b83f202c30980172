/*
 * An enemy standing at the top of a stair. It picks a random shirt colour on Start. It aims and
 * fires its weapon at the player when the run is lost. When shot, it plays a spin-and-fall tween,
 * adds score, drops its weapon and is destroyed five seconds later.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Enemy : Character
{
    bool alreadyDead;
    public SpriteRenderer shirtColor;
    public Color[] colorsForEnemyShirt;

    void Start()
    {
        shirtColor.color = colorsForEnemyShirt[UnityEngine.Random.Range(0, colorsForEnemyShirt.Length)];
    }



    public void attackPlayer()
    {
        // Only the z and w parts of this look rotation are used for the weapon at the assignment
        // below. That keeps the aim in the 2D plane.
        Quaternion rotation = Quaternion.LookRotation(GameManager.instance.player.transform.position - weaponMngr.transform.position, weaponMngr.transform.TransformDirection(Vector3.up));
        // The weapon is mirrored when the stair at GameManager's current index is a
        // right-direction stair.
        if (GameManager.instance.isCurrentlyRightOrLeft() == true)
        {
            weaponMngr.transform.localScale = new Vector3(-1, 1, 1);
        }


        weaponMngr.transform.rotation = new Quaternion(0, 0, rotation.z, rotation.w);
        weaponMngr.fireCurrentWeapon();
    }




    public void die(bool headShot)
    {
        // This guard makes a second hit, such as from both the body and head colliders, score,
        // play sounds and drop the weapon only once.
        if (alreadyDead == false)
        {
            if (headShot == true)
            {
                GameManager.instance.headShot();
                SoundManager.instance.playHeadShotSound();
            }
            else
            {
                SoundManager.instance.playKilledEnemySound();
            }
            transform.DORotate(new Vector3(0, 0, 359), 2f, RotateMode.LocalAxisAdd).SetLoops(-1);

            this.transform.DOJump(transform.position + new Vector3(0, 3, 0), 1, 1, 0.2f);
            this.transform.DOLocalMoveY(this.transform.position.y - 100f, 1).SetDelay(0.5f).SetEase(Ease.InOutExpo);
            // ScoredPoint also makes the player climb the next stair, so a kill is what moves the
            // game forward.
            GameManager.instance.ScoredPoint();
            weaponMngr.dropCurrentWeapon();
            Destroy(this.gameObject, 5);
            alreadyDead = true;
        }
    }



}

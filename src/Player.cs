/*
 * The player's climber. After each climb it sweeps its weapon up and down until the first touch of
 * a frame fires a single shot. It then waits to be re-armed by the next climb. endClimbing turns
 * on the sight, resets the aim, allows one shot and asks GameManager for the next enemy.
 * startClimb hides the sight and resets the aim. die plays the same spin-and-fall tween the enemy
 * uses.
 */
using DG.Tweening;
using UnityEngine;

public class Player : Character
{
    bool isAiming;
    bool canShoot;
    bool rotatingDown;
    public float aimSpeed;

    // Update is called once per frame
    void Update()
    {
        if (isAiming == true)
        {
            aim();
        }
        if (isShooting())
        {
            fireWeapon();
        }
    }
    /// <summary>
    /// Returns true only on the frame the first touch begins, so holding a finger down does not
    /// keep firing.
    /// </summary>
    public bool isShooting()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                return true;
            }
        }
        return false;
    }




    public void fireWeapon()
    {

        // Only one shot is allowed per stair; canShoot is set again only by endClimbing.
        if (canShoot == true)
        {
            isAiming = false;
            weaponMngr.disableSight();
            weaponMngr.fireCurrentWeapon();
            canShoot = false;
        }
    }
    /// <summary>
    /// Sweeps the weapon's z angle between 0 and just over 60 degrees at aimSpeed degrees per
    /// second. On the way down, a step past 0 reads back as nearly 360 from eulerAngles. The check
    /// against 150 catches that case and snaps the angle to 0 before the weapon rises again.
    /// </summary>
    void aim()
    {
        float rotationDegree = weaponMngr.transform.localRotation.eulerAngles.z;
        if (rotatingDown == false)
        {
            if (rotationDegree > 60)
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
            if (rotationDegree <= 0 || rotationDegree > 150)
            {
                weaponMngr.transform.localRotation = Quaternion.Euler(Vector3.zero);
                rotatingDown = false;
            }
            else
            {
                weaponMngr.transform.Rotate(new Vector3(0, 0, -aimSpeed) * Time.deltaTime);
            }
        }
    }


    public void die()
    {
        transform.DORotate(new Vector3(0, 0, 359), 2f, RotateMode.LocalAxisAdd).SetLoops(-1);

        this.transform.DOJump(transform.position + new Vector3(0, 3, 0), 1, 1, 0.2f);
        this.transform.DOLocalMoveY(this.transform.position.y - 100f, 1).SetDelay(0.5f).SetEase(Ease.InOutExpo);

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

/*
 * Owns a character's weapons and forwards sight, fire and drop requests to the single selected
 * one.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
    public Weapon[] weapons;

    private int currentWeapon;

    Vector3 initialWeaponPoint;

    // Start is called before the first frame update
    void Start()
    {
        // The selection comes from the saved currentWeapon preference, which is 0 when nothing is
        // stored, and must be a valid index into weapons. All weapons are hidden and then only the
        // selected one is shown.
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

    /// <summary>
    /// Detaches the weapon and makes its body simulated and non-kinematic so it falls under
    /// physics. For a right-direction stair it is thrown right and down with an impulse of (10, -6)
    /// and clockwise torque; otherwise it is mirrored.
    /// </summary>
    public void dropCurrentWeapon()
    {
        weapons[currentWeapon].transform.parent = null;
        Rigidbody2D weaponRB = weapons[currentWeapon].GetComponent<Rigidbody2D>();
        weaponRB.isKinematic = false;
        weaponRB.simulated = true;
        if (GameManager.instance.isCurrentlyRightOrLeft() == true)
        {
            weaponRB.AddTorque(-3f);
            weaponRB.AddForce(new Vector2(10f, -6f), ForceMode2D.Impulse);
        }
        else
        {
            weaponRB.AddTorque(3f);
            weaponRB.AddForce(new Vector2(-10f, -6f), ForceMode2D.Impulse);
        }

    }
}

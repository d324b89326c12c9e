/*
 * Keeps selectedWeapon as an index into this object's children. The scroll wheel moves it with
 * wrap-around, and keys 1 to 3 jump to it directly. SelectWeapon activates only the child at that
 * index and deactivates the rest. Other scripts read the index through getSelectedWeapon and use
 * it with GetChild.
 */
using UnityEngine;

public class WeaponSwitching : MonoBehaviour
{
    /// <summary>
    /// Public, so its starting value comes from the Inspector and Start applies it.
    /// </summary>
    public int selectedWeapon;

    // Start is called before the first frame update
    void Start()
    {
        SelectWeapon();
    }

    // Update is called once per frame
    void Update()
    {
        // Saves the old value so SelectWeapon runs only when the index actually changes.
        int previousSelectedWeapon = selectedWeapon;
        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            // Wraps forward: with 3 children, scrolling up from 2 returns to 0.
            if (selectedWeapon >= transform.childCount - 1)
            {
                selectedWeapon = 0;
            }
            else
            {
                selectedWeapon++;
            }
        }

        if(Input.GetAxis("Mouse ScrollWheel") < 0f)

        {
            if(selectedWeapon <= 0)
            {
                // Wraps backward: with 3 children, scrolling down from 0 goes to 2.
                selectedWeapon = transform.childCount - 1;
            }
            else
            {
                selectedWeapon--;
            }

        }

        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            selectedWeapon = 0;
        }

        // The child count checks keep keys 2 and 3 from choosing a weapon that does not exist.
        if (Input.GetKeyDown(KeyCode.Alpha2) && transform.childCount >= 2)
        {
            selectedWeapon = 1;
        }

        if (Input.GetKeyDown(KeyCode.Alpha3) && transform.childCount >= 3)
        {
            selectedWeapon = 2;
        }

        if (previousSelectedWeapon != selectedWeapon)
        {
            SelectWeapon();
        }

    }

    void SelectWeapon()
    {
        int i = 0;
        // Iterating a Transform visits its direct children in sibling order, so i matches GetChild
        // indices.
        foreach(Transform weapon in transform)
        {
            if (i == selectedWeapon)
            {
                weapon.gameObject.SetActive(true);
            }
                
            else 
                weapon.gameObject.SetActive(false);

            i++;
        }
    }

    public int getSelectedWeapon()
    {
        return selectedWeapon;
    }
}

/*
 * Every frame, copies the sprite of the currently selected weapon child onto this object's UI
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponChange : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        int curWeaponNum = FindObjectOfType<WeaponSwitching>().getSelectedWeapon();
        GetComponent<Image>().sprite = FindObjectOfType<WeaponSwitching>().gameObject.transform.GetChild(curWeaponNum).GetComponent<SpriteRenderer>().sprite;
    }
}

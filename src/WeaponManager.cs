/*
 * Holds an inspector-assigned pool of weapon assets and has no behavior of its own.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
   
    public WeaponSkriptObj[] _weaponPool;





}

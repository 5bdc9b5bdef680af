/*
 * A data asset for one weapon: name, sprites, damage, range, fire rate, bullet and laser speeds,
 * laser cooldown, and flags for firearm, full-auto, laser and special weapon kinds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new Weapon", menuName = "WeaponScriptobj")]
public class WeaponSkriptObj : ScriptableObject
{
    public bool _isfirearm;
    public string _weaponName; 
    public float _weapondemage;
    public bool _fullauto;
    public bool _haslaser;
    public float _laserSpeed;
    public float _laserCooldown;
    public float _firerate;
    public Sprite _weaponsprite;
    public Sprite _bulletSprite;
    public float _range;
    public bool _isShotgun;
    public bool _isPortalgun;
    public bool _isZuckerwatte;
    public bool _isPig;
    public float _bulletspeed;
}

/*
 * Moves a fired projectile along its own up axis at the speed of the player's currently selected
 * weapon. It removes the projectile on its first collision or after ten seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{   
    [SerializeField]private Rigidbody2D _rb;
    [SerializeField] private bool _makespotal;
    PlayerController _playerController;
    WeaponManager _weaponManager;
    private void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
        _playerController = FindAnyObjectByType<PlayerController>();
        _weaponManager = FindAnyObjectByType<WeaponManager>();
    }

    private void Start()
    {
       
        StartCoroutine(BulletDeath());
        
        
    }
 
    private void FixedUpdate()
    {

        // Speed is reread every physics step, so switching weapons also changes the speed of
        // bullets already in flight.
        _rb.velocity = transform.up * _playerController._weaponManager._weaponPool[_playerController._whichweapon]._bulletspeed;
    }
    IEnumerator BulletDeath()
    {
        yield return new WaitForSeconds(10);
        Destroy(gameObject);
        yield return null;
    }


   
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Destroy(gameObject);
        
    }
}

/*
 * Drives one enemy whose type is picked by _enemyId: a NavMeshAgent chases the player on the 2D
 * plane, bullets either damage it or first freeze it when the selected weapon is a portal gun, and
 * touching the player costs the player one health point. FixedUpdate moves the enemy, checks for
 * death, sets animator flags and, for type 3, starts a close-range attack, while Update runs the
 * type 2 dash timer. The flags _hitbyportal, _stunned and _dash are shared between the coroutines
 * and MoveEnemy, which turns the agent off while any of them holds. Death plays a sound and an
 * animation, then destroys the object after one second.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Enemy : MonoBehaviour
{
    private Rigidbody2D _rb;
    private GameObject _player;
    [SerializeField] private LayerMask _bulletLayer;
    [SerializeField] float _health;
    [SerializeField] SpriteRenderer _spriterend;
    [Header("Animations & Stuff")]
    [SerializeField] private Animator _enemy1Animator;
    [SerializeField] private Animator _enemy2Animator;
    [SerializeField] private Animator _enemy3Animator;
    [SerializeField] private LayerMask _playerlayer;
    /// <summary>
    /// Set for the whole of EnemyAttack so Overlap cannot start a second attack on every physics
    /// step.
    /// </summary>
    bool _isAttacking = false;
    [SerializeField] private bool _differentanims;

    bool _hitbyportal;
    bool _stunned;
    bool _dash;
    /// <summary>
    /// Seconds counted toward _ghostmaxTime before the next type 2 dash; reset only when a dash
    /// finishes.
    /// </summary>
    float _ghostwaittimer;
    float _ghostmaxTime;
    [SerializeField] int _enemyId;
    bool _ghostinattack;
    Coroutine _ghostattack;
    [SerializeField] AK.Wwise.Event _akPlayGhostDeath;
    [SerializeField] AK.Wwise.Event _akPlayGhostDamaged;

    [SerializeField] AK.Wwise.Event _akPlayOldManDeath;
    [SerializeField] AK.Wwise.Event _akPlayOldManDamaged;

    [SerializeField] AK.Wwise.Event _akPlayJetonDeath;
    [SerializeField] AK.Wwise.Event _akPlayJetonDamaged;

    [SerializeField] AK.Wwise.Event _akPlayPlayerDamaged;

    private UnityEngine.AI.NavMeshAgent _agent;

    void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
        _player = FindAnyObjectByType<PlayerController>().gameObject;
        FindNewRandomTime();
        _agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        // Both are turned off so the agent only moves the object in the sprite's plane and never
        // rotates it.
        _agent.updateRotation = false;
        _agent.updateUpAxis = false;
        // Types 1 and 3 start walking, type 2 only has its death flag cleared, and any other id,
        // including 0, only logs a warning.
        if (_enemyId == 1)
            {
            _enemy1Animator.SetBool("IsWalking", true);
            _enemy1Animator.SetBool("IsReversed", false);
            _enemy1Animator.SetBool("IsAttacking", false);
            _enemy1Animator.SetBool("IsStandingUp", false);
            _enemy1Animator.SetBool("IsDie", false);


        }
        else if (_enemyId == 2)
        {
            
            _enemy2Animator.SetBool("IsDie", false);

        }
        else if (_enemyId == 3)
        {
            _enemy3Animator.SetBool("IsWalking", true);
            _enemy3Animator.SetBool("IsReversed", false);
            _enemy3Animator.SetBool("IsAttacking", false);
            _enemy3Animator.SetBool("IsStandingUp", false);
            _enemy3Animator.SetBool("IsDie", false);

        }
        else
        {
            Debug.LogWarning("NoAnimatorFound");
        }
        

        

    }
    

    private void FixedUpdate()
    {
        
        MoveEnemy();

        if(_health <= 0)
        {
            Death();
        }
        if (_differentanims)
        {
            YAnimations();
        }
        else
        {
            Animations();
        }

        if (_isAttacking == false)
        {
            Overlap();
        }

        
    }
    private void Update()
    {
        if (_enemyId == 2)
        {
            GhostCountDown();
        }
    }
    void MoveEnemy()
    {
        // A portal freeze or a stun stops the agent and zeroes the body's velocity, which also
        // cancels a dash force; a dash alone only disables the agent, so the applied force can
        // carry the body.
        if (_hitbyportal == true || _stunned == true)
        {
            _agent.enabled = false;
            _rb.velocity = Vector3.zero;
        }
        else if(_dash == false && _enemyId != 2)
        {
            _agent.enabled = true;
            _agent.SetDestination(_player.transform.position);
   
        }
        else if (_dash == false && _enemyId == 2)
        {
            _agent.enabled = true;
            _agent.SetDestination(_player.transform.position);
        }
        else if (_dash == true)
        {
            _agent.enabled = false;
        }

    }

    /// <summary>
    /// Trigger and solid contacts are handled the same way, so bullets and the player register
    /// whichever collider type they use.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.GetComponent<Bullet>()!= null)
        {
            print("caa");
            // The weapon selected at the moment of impact decides the effect, not the weapon that
            // fired the bullet.
            if(FindAnyObjectByType<WeaponManager>()._weaponPool[_player.GetComponent<PlayerController>()._whichweapon]._isPortalgun == true)
            {
                StartCoroutine(PortalFreeze());
                
            }
            else
            {
                GetDamage();
            }
            
        }
        else if (collision.gameObject.GetComponent<PlayerController>() != null)
        {
            PlayerDamage();
        }
        

    }

    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<Bullet>() != null)
        {
            print("caa");
            if (FindAnyObjectByType<WeaponManager>()._weaponPool[_player.GetComponent<PlayerController>()._whichweapon]._isPortalgun == true)
            {
                StartCoroutine(PortalFreeze());

            }
            else
            {
                GetDamage();
            }

        }
        else if (collision.gameObject.GetComponent<PlayerController>() != null)
        {
            PlayerDamage();
        }
    }

    /// <summary>
    /// Freezes the enemy for five seconds, then applies one hit of the damage of whichever weapon
    /// is selected at that point.
    /// </summary>
    IEnumerator PortalFreeze()
    {
        _hitbyportal = true;
        print("hitbyportal");
        yield return new WaitForSeconds(5);
        print("hit by portal");
        GetDamage();
        _hitbyportal = false;


        yield return null;
    }
    private void Overlap()
    {
        if (_enemyId == 3)
        {
            
            // Only type 3 attacks this way: a player within 1 unit starts the attack, which then
            // hits only if the player is still within 2 units one second later.
            if (Physics2D.OverlapCircle(transform.position, 1,_playerlayer) != null)
            {

                StartCoroutine(EnemyAttack());

            }



        }
    }
    public void GetDamage()
    {
        StartCoroutine(DamageRed());
        // Damage comes from the player's currently selected weapon entry; for example, a weapon
        // with _weapondemage 3 takes an enemy from 10 health to 7.
        _health -= FindAnyObjectByType<WeaponManager>()._weaponPool[_player.GetComponent<PlayerController>()._whichweapon]._weapondemage;
        switch (_enemyId)
        {
            case 0:
                break;
            case 1:
                _akPlayOldManDamaged?.Post(gameObject);
                break;
            case 2:
                _akPlayGhostDamaged?.Post(gameObject);
                break;
            case 3:
                _akPlayJetonDamaged?.Post(gameObject);
                break;

        }

    }

    public void PlayerDamage()
    {
        // The sound is posted on the enemy, while the red flash is shown on the player's first
        // child sprite.
        _akPlayPlayerDamaged?.Post(gameObject);
        StartCoroutine(PlayerDamageRed());
        print("outch");
        _player.GetComponent<PlayerController>()._health--;
    }
    private void Death()
    {
        if (_enemyId == 1)
        {
            _akPlayOldManDeath?.Post(gameObject);
            StartCoroutine(DamageRed());
            StartCoroutine(PlayDeathAnim());
        }
        else if (_enemyId == 2)
        {
            _akPlayGhostDeath?.Post(gameObject);
            // A running or later dash would clear the death stun.
            _ghostinattack = true;
            if (_ghostattack != null)
            {
                StopCoroutine(_ghostattack);
            }
            StartCoroutine(DamageRed());
            StartCoroutine(PlayDeathAnim());
        }
        else if (_enemyId == 3)
        {
            _akPlayJetonDeath?.Post(gameObject);
            StartCoroutine (DamageRed());
            StartCoroutine(PlayDeathAnim());
        }

        // Lifting health far above zero stops FixedUpdate from calling Death again on every step
        // of the one-second death animation.
        _health = 999;
    }

    IEnumerator PlayDeathAnim()
    {
        // Stunning makes MoveEnemy disable the agent and hold the body still while the death
        // animation plays.
        _stunned = true;
        if (_enemyId == 1)
        {
            _enemy1Animator.SetBool("IsDie", true);
        }
        else if( _enemyId == 2)
        {
            _enemy2Animator.SetBool("IsDie", true);
        }
        else if (_enemyId == 3)
        {
            _enemy3Animator.SetBool("IsDie", true);
        }
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);



    }




    /// <summary>
    /// Attack cycle: the enemy stops, waits one second, damages the player only if the player is
    /// still within 2 units, plays the stand-up animation and waits another second before Overlap
    /// may start a new attack.
    /// </summary>
    IEnumerator EnemyAttack()
    {
        
        Debug.Log("Trigger");
        _isAttacking = true;
        if(_enemyId == 1)
        {
            _enemy1Animator.SetBool("IsWalking", false);
            _enemy1Animator.SetBool("IsAttacking", true);
            _stunned = true;
        }
        else if(_enemyId == 3)
        {
            _enemy3Animator.SetBool("IsWalking", false);
            _enemy3Animator.SetBool("IsAttacking", true);
            _stunned = true;
        }

        yield return new WaitForSeconds(1f);
        if (Physics2D.OverlapCircle(transform.position, 2,_playerlayer))
        {
            PlayerDamage();
        }


        if (_enemyId == 1)
        {
            _enemy1Animator.SetBool("IsStandingUp", true);
            _enemy1Animator.SetBool("IsAttacking", false);
            _enemy1Animator.SetBool("IsWalking", true);
        }
        else if (_enemyId == 3)
        {
            _enemy3Animator.SetBool("IsStandingUp", true);
            _enemy3Animator.SetBool("IsAttacking", false);
            _enemy3Animator.SetBool("IsWalking", true);
        }

        yield return new WaitForSeconds(1f);
        if (_enemyId == 3)
        {
            _stunned = false;
        }
        _isAttacking = false;
        yield return null;
    }

    void Animations()
    {
        if(_enemyId == 1)
        {
            _enemy1Animator.SetBool("IsWalking", true);
        }
        else if( _enemyId == 3)
        {
            _enemy3Animator.SetBool("IsWalking", true);
        }
    }
    void YAnimations()
    {

        // The agent moves the enemy without turning it, so the walking direction is its velocity.
        float _y = _agent.velocity.y;
        // Threshold example: a vertical velocity of 0 (standing) or -1 sets IsReversed, 0.5 clears
        // it, and exactly 0.03 leaves it unchanged.
        if( _y < 0.03f)
        {
            if(_enemyId == 1)
            {
                _enemy1Animator.SetBool("IsReversed", true);
            }
            else if(_enemyId == 3)
            {
                _enemy3Animator.SetBool("IsReversed", true);
            }

        }
        else if( _y > 0.03f)
        {
            if (_enemyId == 1)
            {
                _enemy1Animator.SetBool("IsReversed", false);
            }
            else if (_enemyId == 3)
            {
                _enemy3Animator.SetBool("IsReversed", false);
            }
        }
       
    }

    /// <summary>
    /// Dash sequence: 0.6 s frozen, then a force of 600 along the normalized direction to the
    /// player with the agent off, 1 s of free motion, and 0.5 s frozen again, which zeroes the
    /// leftover velocity, before a new random wait is picked.
    /// </summary>
    IEnumerator Ghostattack()
    {
        _stunned = true;
        yield return new WaitForSeconds(.6f);
        _dash = true;
        
        _rb.AddForce(((_player.transform.position - transform.position).normalized) * 600);
        _stunned = false;
        yield return new WaitForSeconds(1f);
        _dash = false;
        _stunned = true;
        yield return new WaitForSeconds(0.5f);
        _stunned = false;
        _ghostinattack = false;
        FindNewRandomTime();
        yield return null;
    }

    void FindNewRandomTime()
    {
        // The integer overload of Random.Range excludes the maximum, so the wait is 8, 9, 10 or 11
        // whole seconds.
        _ghostmaxTime = UnityEngine.Random.Range(8, 12);
        _ghostwaittimer = 0;
    }

    void GhostCountDown()
    {
        if (_ghostwaittimer < _ghostmaxTime)
        {
            _ghostwaittimer += Time.deltaTime;
        }
        else
        {
            // The wait timer stays above the limit until the dash ends, so this flag keeps a new
            // dash from starting every frame; Death also sets it to block further dashes.
            if (_ghostinattack == false)
            {
                _ghostinattack = true;
                _ghostattack = StartCoroutine(Ghostattack());

            }
        }
    }
    IEnumerator DamageRed()
    {
        // Restores plain white rather than any earlier tint, and each hit starts its own 0.1 s
        // flash.
        _spriterend.color = Color.red;
        yield return new WaitForSeconds(0.1f);
        _spriterend.color = Color.white;
        yield return null;
    }

    IEnumerator PlayerDamageRed()
    {
        _player.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.red;
        yield return new WaitForSeconds(0.1f);
        _player.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
        yield return null;
    }
}

/*
 * Controls the player: moves from the axis inputs, turns smoothly toward the mouse, keeps the
 * camera centred and attacks with the _weaponManager._weaponPool entry that _whichweapon selects.
 * Firearms spawn bullets, melee weapons hit with an area check, and laser weapons draw a growing
 * beam that damages enemies in timed ticks. The beam runs until it has been held for the weapon's
 * _laserCooldown, then goes dark for _firerate seconds. CanFire gates the shot rate and the
 * draining _reloadUI shows it, while health drives a fill bar and reaching zero loads build scene
 * 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    [SerializeField] private float _moovespeed;
    [SerializeField] private Transform[] _shotgunpoints;

    [SerializeField] private Rigidbody2D _rb;

    [SerializeField] GameObject _camera;
    Vector3 _mousePos;
    Vector3 _mouseLookPos;
    /// <summary>
    /// Awake copies this value into _maxhealth, so its inspector value sets the health bar's full
    /// length.
    /// </summary>
    public float _health = 5;

    public float smoothing = 2;

    bool _canfire=true;

    public GameObject _bullet;
    [SerializeField] GameObject _weapon;
    public WeaponManager _weaponManager;
    public int _whichweapon;

    [SerializeField] LayerMask _enemylayer;

    float _maxhealth;
    Vector3 _laserEnd;
    [SerializeField] LineRenderer _laser;
    float _lenght;
    RaycastHit2D _wallhit;
    [SerializeField] private LayerMask _playerMask;
    [SerializeField] private LayerMask _notplayerMask;
    float _lasertimer;
    bool _laserready = true;
    public GameObject _barhealth;
    float _cooltime;
    float _hue;
    float _laserDamageTime;
    [SerializeField] float _laserTimerMaxdamege;
    RaycastHit2D _hit;
    bool _needCooldown;
    [SerializeField] AK.Wwise.Event _akPlay_footstep;
    [SerializeField] AK.Wwise.Event _akPlay_punch;
    [SerializeField] AK.Wwise.Event _akPlay_shoot;

    float _footstepInterval = .4f;
    private float _currentFootstepTime;
    public Transform _weapontip;

    public Image _healthbar;
    float _reloadCooldown;

    public Image _reloadUI;

    private Button _slotButton;


    private void Awake()
    {

        _maxhealth = _health;
        _reloadCooldown = _weaponManager._weaponPool[_whichweapon]._firerate;
        _reloadUI.fillAmount = 0;
        _slotButton = FindAnyObjectByType<Button>();


    }
    private void Start()
    {
        ChangeWeapon();
        if(_weaponManager._weaponPool[_whichweapon]._haslaser)
        {
            _laserEnd = transform.position;
        }

    }
    private void Update()
    {
        _camera.transform.position = new Vector3(transform.position.x, transform.position.y, -10);
        Healthbar();

        if(_canfire == false)
        {
            CanfireUI();
        }
        
        

        // Semi-automatic weapons fire once per press; full-automatic ones fire on every frame the
        // button is held once CanFire has reopened.
        if (Input.GetMouseButtonDown(0) && _canfire == true && _weaponManager._weaponPool[_whichweapon]._fullauto == false)
        {
            Attack();
            // The bar starts full and CanfireUI drains it while _canfire is false; for example, a
            // _firerate of 0.5 drains 2 per second and reaches 0 as CanFire reopens.
            _reloadUI.fillAmount = 1;
            StartCoroutine(CanFire());
        }
        else if(Input.GetMouseButton(0) && _canfire == true && _weaponManager._weaponPool[_whichweapon]._fullauto == true)
        {

            if(_weaponManager._weaponPool[_whichweapon]._haslaser == true)
            {
                // The beam stays on until it has run for _laserCooldown seconds in total; after
                // that the else branch stops the damage ticks and hands over to TimerLaser.
                if (_lasertimer < _weaponManager._weaponPool[_whichweapon]._laserCooldown && _laserready == true)
                {
                    _laser.enabled = true;
                    LaserBehavior();


                    _lasertimer += Time.deltaTime;
                    if (_hit.collider != null)
                    {
                        if (_hit.collider.GetComponent<Enemy>() != null)
                        {
                            LaserDemage(false);

                        }

                    }

                }
                else
                {
                    LaserDemage(true);
                    _needCooldown = true;
                }
            }
            else
            {
                // Full-automatic weapons without a laser also need the button found in Awake to
                // report _isopened.
                if(_slotButton._isopened == true)
                {
                    Attack();
                StartCoroutine(CanFire());
                }
                
            }
        }
        
        if (Input.GetMouseButtonUp(0) && _weaponManager._weaponPool[_whichweapon]._haslaser == true)
        {
            // An oversized timer keeps the laser condition above false, so releasing and pressing
            // again cannot relight the beam before TimerLaser resets the timer to 0.
            _lasertimer = 10000000;
            LaserDemage(true);
            _needCooldown = true;
        }


        
        if (_needCooldown== true)
        {
            TimerLaser();
        }
        if(_health <= 0)
        {
           Deathplayer();
        }
        
        if(_rb.velocity.magnitude > 0)
        {
            _currentFootstepTime += Time.deltaTime;
            if(_currentFootstepTime > _footstepInterval)
            {
                _akPlay_footstep?.Post(gameObject);
                _currentFootstepTime = 0;
            }
        }
        else
        {
            _currentFootstepTime = 0;
        }
    }

    private void FixedUpdate()
    {
        // Input is not normalized: with _moovespeed 0.5, full right gives a speed of 5 and a
        // diagonal gives about 7.07.
        _rb.velocity = ((Vector3.up * Input.GetAxis("Vertical") + Vector3.right * Input.GetAxis("Horizontal")) * 10 * _moovespeed);
        RotatePlayer();

        
    }
    void RotatePlayer()
    {

        _mousePos = Input.mousePosition;
        _mousePos.z = Camera.main.nearClipPlane;
        _mouseLookPos = Camera.main.ScreenToWorldPoint(_mousePos);
        _mouseLookPos.z = 0;
        Vector3 _directionOfFire = _mouseLookPos - transform.position;
        float _angle = Mathf.Atan2(_directionOfFire.y, _directionOfFire.x) * Mathf.Rad2Deg;
        // Subtracting 90 degrees points the transform's up axis, which bullets and melee use as
        // forward, at the mouse; a mouse straight to the right gives angle 0 and a rotation of
        // -90.
        Quaternion _smoothrot = Quaternion.Euler(new Vector3(0f, 0f, _angle - 90));
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so with smoothing 2 and a 0.02 s
        // step the rotation closes 4% of the gap per step.
        transform.rotation = Quaternion.Lerp(transform.rotation, _smoothrot, Time.deltaTime * smoothing);


    }
    private void SpawnBullet()
    {


        _akPlay_shoot?.Post(gameObject);
        if (_weaponManager._weaponPool[_whichweapon]._isShotgun == true)
        {
            
            // Five pellets, one per shotgun point, so _shotgunpoints needs at least 5 entries.
            for(int _i = 0; _i < 5; _i++)
            {
                var _clone = Instantiate(_bullet,_weapontip.transform.position, Quaternion.identity);
                _clone.GetComponent<SpriteRenderer>().sprite = _weaponManager._weaponPool[_whichweapon]._bulletSprite;
                // Each pellet spawns at the weapon tip but aims along the line from the player's
                // centre to its point.
                _clone.transform.up = _shotgunpoints[_i].position - transform.position;
            }   
        }
        else
        {
            var _clone = Instantiate(_bullet, _weapontip.transform.position, transform.rotation);
            _clone.GetComponent<SpriteRenderer>().sprite = _weaponManager._weaponPool[_whichweapon]._bulletSprite;
        }
        
    }

    private void MeleAttack()
    {
        _akPlay_punch?.Post(gameObject);
        // A BoxCast with zero direction and distance tests only its starting box, which is centred
        // half the range ahead, 5 wide, range long and not rotated with the player. For example,
        // range 4 gives a 5 by 4 box centred 2 units ahead, and only the first enemy found is
        // damaged.
        _hit = Physics2D.BoxCast(transform.position + transform.up * _weaponManager._weaponPool[_whichweapon]._range / 2, new Vector2(5, _weaponManager._weaponPool[_whichweapon]._range), 0f, new Vector2(0, 0), 0f, _enemylayer);
        if(_hit.collider != null)
        {
            _hit.collider.GetComponent<Enemy>().GetDamage();
        }
        
    }

    IEnumerator CanFire()
    {
        _canfire = false;
        yield return new WaitForSeconds(_weaponManager._weaponPool[_whichweapon]._firerate);
        _canfire = true;
        yield return null;
    }

    void CanfireUI()
    {
        _reloadUI.fillAmount -= (Time.deltaTime) / _weaponManager._weaponPool[_whichweapon]._firerate;
    }

    void Attack()
    {
        if (_weaponManager._weaponPool[_whichweapon]._isfirearm == true)
        {
            
            SpawnBullet();
        }
        else
        {
            MeleAttack();
            
        }
    }

    void Deathplayer()
    {
        print("endofgame");
        // Loads by build index rather than by name, and Update calls this on every frame while
        // health is zero or less.
        SceneManager.LoadScene(2);
    }
    void LaserBehavior()
    {
        
        // The end point eases toward a spot 10 units in front of the weapon at rate _laserSpeed,
        // so the beam visibly extends after each reset.
        _laserEnd = Vector2.Lerp(_laserEnd , _weapon.transform.up * 10 + _weapon.transform.position, Time.deltaTime * _weaponManager._weaponPool[_whichweapon]._laserSpeed);
        _lenght = (_laserEnd - _weapon.transform.position).magnitude;
        // The ray starts at the weapon but takes its direction from the player's position and
        // reaches only the current end point; a hit shortens the drawn beam to the hit point.
        _hit = Physics2D.Raycast(_weapon.transform.position, _laserEnd - transform.position, _lenght ,_notplayerMask);

        if(_weaponManager._weaponPool[_whichweapon]._isPig == true)
        {
            PigColor();
        }
        if (_hit.collider != null)
        {
            print("Hit");
            _laser.SetPosition(1 ,_hit.point);
        }
        else
        {
            _laser.SetPosition(1, _laserEnd);
        }
        _laser.SetPosition(0, _weapon.transform.position);

    }
    void PigColor()
    {
        // The hue advances 180 degrees per second, a full cycle every two seconds, and is drawn at
        // half saturation and full brightness.
        _hue += Time.deltaTime * 180f;
        if (_hue > 360)
        {
            _hue -= 360;
        }
        _laser.endColor = Color.HSVToRGB(_hue / 360, 0.5f, 1);
        _laser.startColor = Color.HSVToRGB(_hue / 360, 0.5f, 1);
    }
    IEnumerator Laseractive()
    {
        _laser.enabled = false;
        yield return new WaitForSeconds(_weaponManager._weaponPool[_whichweapon]._firerate);
        _laserEnd = transform.position;
        _laserready = true;
        _lasertimer = 0;
        _laser.enabled = true;
        yield return null;
    }

    void TimerLaser()
    {
        _laser.enabled = false;
        // The beam stays hidden for _firerate seconds; then every laser counter is cleared, so the
        // next hold starts a fresh beam from the player.
        if(_cooltime < _weaponManager._weaponPool[_whichweapon]._firerate)
        {
            _cooltime += Time.deltaTime;
            
        }
        else
        {
            _laserEnd = transform.position;
            _laserready = true;
            _lasertimer = 0;
            _cooltime = 0;
            _needCooldown = false;
        }
    }
    void LaserDemage(bool _reset)
    {
        if (_reset == false)
        {
            // For example, with _laserTimerMaxdamege at 0.25, a beam held on an enemy deals one
            // GetDamage about every quarter second, and the first tick only comes after a full
            // interval.
            if(_laserDamageTime < _laserTimerMaxdamege)
            {
                _laserDamageTime += Time.deltaTime;
                
            }
            else
            {
                _laserDamageTime = 0;
                _hit.collider.GetComponent<Enemy>().GetDamage();
                
                
                
            }
        }
        else
        {
            _laserDamageTime = 0;
        }
    }

    public void ChangeWeapon()
    {
        
        _weapon.GetComponent<SpriteRenderer>().sprite = _weaponManager._weaponPool[_whichweapon]._weaponsprite;
        
    }

    void Healthbar()
    {
        // For example, 3 health out of 5 fills the bar to 0.6.
        _healthbar.fillAmount = _health / _maxhealth;
    }
}

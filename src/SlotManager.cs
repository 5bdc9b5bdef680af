/*
 * Runs a slot machine: a lever pull or the H key starts a spin, and the reels slide down each
 * physics step and wrap to the top with a new symbol. The first timer phase lasts 4 to 5.5
 * seconds. SlotTimerEnd then rolls a rarity, sets _itemtoget and clears _end, so wrapping reels
 * show the won symbol for one more second. After that, StopSlot hands the weapon to the
 * PlayerController and opens every Door. A rage meter rises with each spin and drives the skull
 * sprite, fill bar and shaking.
 */
using UnityEngine;
using Unity.Properties;
using UnityEngine.UIElements;
using AK.Wwise;

public class SlotManager : MonoBehaviour
{
    PlayerController _playercon;
    [SerializeField]
    Transform[] _gamblekeObj;
    Rigidbody2D[] _rb;

    [SerializeField] Transform _skull;
    public float _skullRageMeter;
    int[] _itemvalue;
    bool _slotbegin;
    /// <summary>
    /// True means no item has been chosen yet, so wrapping reels get random symbols. SlotTimerEnd
    /// sets it false, and idle FixedUpdate steps set it true again.
    /// </summary>
    bool _end = true;
    int _itemtoget;
    float _spinTime;
    float _spinMaxTime;
    bool _gotnothing;
    int _gotItemChance;
    bool _isPulling;
    [SerializeField] LineRenderer _stick;
    [SerializeField] Transform _leverMiddle;
    [SerializeField] Transform _knob;
    [SerializeField] Animator _leveranim;

    /// <summary>
    /// Indexed by _itemvalue and _itemtoget, so each _whichitemGlobal in the tier arrays must be a
    /// valid index here. Index 0 is the stick given on a fail.
    /// </summary>
    [SerializeField] SlotScriptObj[] _slotObjects;

    [SerializeField] SlotScriptObj[] _common;
    [SerializeField] SlotScriptObj[] _uncommon;
    [SerializeField] SlotScriptObj[] _rare;
    [SerializeField] SlotScriptObj[] _epic;
    [SerializeField] SlotScriptObj[] _legendary;

    [SerializeField] SpriteRenderer _itemToGetSprite;
    [SerializeField] Transform _fillBarMask;

    [SerializeField] Sprite[] _skullRagement;

    [SerializeField] AK.Wwise.Event _akPlay_startRoll;
    [SerializeField] AK.Wwise.Event _akPlay_stopRoll;
    [SerializeField] AK.Wwise.Event _akPlay_outcome;

    [SerializeField] AK.Wwise.State fail;
    [SerializeField] AK.Wwise.State common;
    [SerializeField] AK.Wwise.State uncommon;
    [SerializeField] AK.Wwise.State rare;
    [SerializeField] AK.Wwise.State epic;
    [SerializeField] AK.Wwise.State legendary;

    private void Awake()
    {
        _playercon = FindAnyObjectByType<PlayerController>();
        _itemvalue = new int[_gamblekeObj.Length];
        _rb = new Rigidbody2D[_gamblekeObj.Length];

        for (int i = 0; i < _gamblekeObj.Length; i++)
        {
            _rb[i] = _gamblekeObj[i].gameObject.GetComponent<Rigidbody2D>();
        }
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.H) && _slotbegin == false)
        {
            _akPlay_startRoll?.Post(gameObject);
            SlotBegin();
        }
        // Stopping early awards whatever _itemtoget holds at that moment: the last spin's item, or
        // 0 at first.
        if (Input.GetKeyDown(KeyCode.R) && _slotbegin == true)
        {
            StopSlot();
        }
        if (Input.GetMouseButtonDown(0) && !_slotbegin)
        {
            RaycastHit2D hit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity);
            if (hit.collider != null)
            {
                if(hit.collider.gameObject.name == "Handle")
                {
                    Debug.Log("BAba");
                    _isPulling = true;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Debug.Log(_knob.localPosition.y);
            _isPulling = false;
            // Releasing with the knob at the bottom clamp of -4 counts as a full pull and starts
            // the spin.
            if (_knob.localPosition.y <= -4)
            {
                _akPlay_startRoll?.Post(gameObject);
                SlotBegin();
            }
        }
        if (_isPulling)
        {
            Debug.Log(Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            // The knob follows the mouse height relative to the knob's parent, clamped to -4..0.8.
            // A mouse at world y 1 with the parent at y 3 gives -2.
            _knob.localPosition = new Vector3(_knob.localPosition.x, Mathf.Clamp(Camera.main.ScreenToWorldPoint(Input.mousePosition).y - _knob.parent.position.y, -4, 0.8f), 0);
        }
        else
        {
            // Springs back up at 10 units per second, so from -4 it takes 0.48 seconds to reach
            // 0.8.
            _knob.localPosition = new Vector3(_knob.localPosition.x, Mathf.Min(_knob.localPosition.y + (Time.deltaTime * 10), 0.8f), 0);
        }

        if (_slotbegin)
        {
            SlotTimer();
        }
        StickToknob();
    }


    private void FixedUpdate()
    {
        
        TeleportAtTop();
        Skullenergy();
    }

    void TeleportAtTop()
    {
        for (int i = 0; i < _gamblekeObj.Length; i++)
        {
            if (_gamblekeObj[i].localPosition.y <= -5)
            {
                _gamblekeObj[i].localPosition = new Vector2(_gamblekeObj[i].localPosition.x, 5);
                // This reduces to _end || _gotnothing: symbols stay random unless a non-fail item
                // has been chosen.
                if (_end || !_end && _gotnothing)
                {
                    _itemvalue[i] = UnityEngine.Random.Range(0, _slotObjects.Length);
                    _gamblekeObj[i].GetComponent<SpriteRenderer>().sprite = _slotObjects[_itemvalue[i]]._sprite;
                }
                else
                {
                    _itemvalue[i] = _itemtoget;
                    _gamblekeObj[i].GetComponent<SpriteRenderer>().sprite = _slotObjects[_itemvalue[i]]._sprite;

                }
                print(_itemvalue[i]);
            }
            if (_slotbegin)
            {
                _leveranim.SetBool("StartSpin", false);
                // Reels cover the 10 units from 5 to -5 in 20 fixed steps, which is 0.4 seconds at
                // a 0.02 second step.
                _gamblekeObj[i].localPosition += new Vector3(0, -0.5f, 0);

            }
            else
            {
                _rb[i].velocity = new Vector2(0, 0);
                // Runs on the last reel at each idle step and resets the round flags after
                // StopSlot.
                if (i == _gamblekeObj.Length - 1)
                {
                    _gotnothing = false;
                    _end = true;
                }
            }
        }
    }

    void Skullenergy()
    {
        // Shaking starts at a meter of 5. The random offset of up to 0.1 is scaled by (meter - 4)
        // / 10 with the meter capped at 100, so a meter of 9 shakes by up to 0.05.
        if (_skullRageMeter >= 5)
            _skull.localPosition = new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f)) * (Mathf.Clamp(_skullRageMeter, 0, 100) - 4) / 10;

    }

    void SlotBegin()
    {
        _end = true;
        _slotbegin = true;
        _spinTime = 0;
        _spinMaxTime = Random.Range(4, 5.5f);
        _gotnothing = false;
        _skullRageMeter++;
        _leveranim.SetBool("StartSpin", true);

        _fillBarMask.localPosition = new Vector3(_fillBarMask.transform.localPosition.x, _fillBarMask.transform.localPosition.y + 0.2f, _fillBarMask.transform.localPosition.z);

        // Tiers use the meter after the increment: up to 5 is index 0, 6–10 is 1, 11–16 is 2,
        // 17–21 is 3, and 22 and up is 4. So _skullRagement needs five entries.
        if (_skullRageMeter >= 22)
        {
            _skull.GetComponent<SpriteRenderer>().sprite = _skullRagement[4];
        }
        else if (_skullRageMeter >= 17)
        {
            _skull.GetComponent<SpriteRenderer>().sprite = _skullRagement[3];
        }
        else if (_skullRageMeter >= 11)
        {
            _skull.GetComponent<SpriteRenderer>().sprite = _skullRagement[2];
        }
        else if (_skullRageMeter >= 6)
        {
            _skull.GetComponent<SpriteRenderer>().sprite = _skullRagement[1];
        }
        else
        {
            _skull.GetComponent<SpriteRenderer>().sprite = _skullRagement[0];
        }
    }

    void StopSlot()
    {
        _akPlay_stopRoll?.Post(gameObject);
        _akPlay_outcome?.Post(gameObject);


        // Clearing _slotbegin lets the next FixedUpdate reset _end and _gotnothing.
        _slotbegin = false;
        if (_gotnothing)
        {
            print("You got stick");
            _itemToGetSprite.sprite = _slotObjects[0]._sprite;
            _playercon._whichweapon = 0;
            _playercon.ChangeWeapon();
        }
        else
        {
            _itemToGetSprite.sprite = _slotObjects[_itemtoget]._sprite;
            _playercon._whichweapon = _itemtoget;
            _playercon.ChangeWeapon();
        }
        foreach (Door door in FindObjectsOfType<Door>())
        {
            door.isOpen = true;
        }
    }

    void SlotTimerEnd()
    {
        // Second phase: one more second of spinning so wrapping reels can show the chosen symbol.
        _spinMaxTime = 1;
        _spinTime = 0;
        // The roll covers 0–99: 0–9 is legendary (10%), 10–24 epic (15%), 25–39 rare (15%), 40–59
        // uncommon (20%), 60–79 common (20%) and 80–99 a fail (20%). Each tier array needs an
        // entry for its band.
        _gotItemChance = Random.Range(0, 100);
        int _whichitem;
        if (_gotItemChance < 10)
        {
            _whichitem = Random.Range(0, _legendary.Length);
            print("Legendary");
            legendary.SetValue();
            _itemtoget = _legendary[_whichitem]._whichitemGlobal;
        }
        else if (_gotItemChance < 25)
        {
            _whichitem = Random.Range(0, _epic.Length);
            print("epic");
            epic.SetValue();
            _itemtoget = _epic[_whichitem]._whichitemGlobal;
        }
        else if (_gotItemChance < 40)
        {
            _whichitem = Random.Range(0, _rare.Length);
            print("rare");
            rare.SetValue();
            _itemtoget = _rare[_whichitem]._whichitemGlobal;
        }
        else if (_gotItemChance < 60)
        {
            _whichitem = Random.Range(0, _uncommon.Length);
            print("uncommon");
            uncommon.SetValue();
            _itemtoget = _uncommon[_whichitem]._whichitemGlobal;
        }
        else if (_gotItemChance < 80)
        {
            _whichitem = Random.Range(0, _common.Length);
            print("common");
            common.SetValue();
            _itemtoget = _common[_whichitem]._whichitemGlobal;
        }
        else
        {
            _itemtoget = 0;//Stick
            _gotnothing = true;
            fail.SetValue();
        }
        _end = false;
    }

    void SlotTimer()
    {
        if (_spinTime < _spinMaxTime)
        {
            _spinTime += Time.deltaTime;

        }
        else
        {
            // If _end is still true, the first phase ended and an item must be rolled; if false,
            // the second phase ended.
            if (_end)
            {
                SlotTimerEnd();
            }
            else
            {
                StopSlot();
            }
        }
    }

    void StickToknob()
    {
        _stick.SetPosition(0, _leverMiddle.position);
        _stick.SetPosition(1, _knob.position);
    }
}

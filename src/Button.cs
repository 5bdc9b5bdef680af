using UnityEngine;
using AK.Wwise;

/// <summary>
/// Menu button that swaps between off and on visuals on hover, plays UI sounds and opens or closes
/// the slot machine.
/// </summary>
public class Button : MonoBehaviour
{
    public GameObject buttonOff;
    public GameObject buttonOn;
    public GameObject slotMachine;

    [SerializeField] AK.Wwise.Event _akPlay_UI_hoover;
    [SerializeField] AK.Wwise.Event _akPlay_UI_click;

    /// <summary>
    /// Records whether the slot machine was last shown or hidden through SlotMachineOff.
    /// </summary>
    public bool _isopened;

    private void Start()
    {
        // Check if the buttonOff and buttonOn GameObjects are assigned
        if (buttonOff == null || buttonOn == null)
        {
            Debug.LogError("Button Off or Button On GameObject is not assigned.");
        }
    }

    // Called when the mouse pointer enters the button
    public void OnPointerEnter()
    {
        // Check if the buttonOn GameObject is not null and then enable it
        if (buttonOff != null && buttonOn != null)
        {
            buttonOff.SetActive(false);
            buttonOn.SetActive(true);

        }
        // The hover sound plays even when the visuals are not assigned.
        _akPlay_UI_hoover?.Post(gameObject);

    }

    // Called when the mouse pointer exits the button
    public void OnPointerExit()
    {
        // Check if the buttonOn GameObject is not null and then disable it
        if (buttonOff != null && buttonOn != null)
        {
            buttonOff.SetActive(true);
            buttonOn.SetActive(false);
        }
    }

    public void Click()
    {
        _akPlay_UI_click?.Post(gameObject);
    }

    public void SlotMachineOff(bool _open)
    {
        if (_open)
        {
            _isopened = true;
            slotMachine.SetActive(true);
        }
        else
        {
            _isopened = false;
            slotMachine.SetActive(false);
        }
   
    }

    private void Update()
    {
        // E only opens the slot machine; closing it needs SlotMachineOff(false).
        if(Input.GetKeyDown(KeyCode.E))
        {
            SlotMachineOff(true);
        }
    }

    public void QuitButton()
    {
        Debug.Log("Quit");
        Application.Quit();
    }
}

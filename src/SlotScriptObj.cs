/*
 * A slot symbol asset: its sprite plus the number used as slot index and weapon number.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new Slotobj", menuName = "SlotScriptobj")]
public class SlotScriptObj : ScriptableObject
{
    public Sprite _sprite;
    [Tooltip("The higher the number the rarer it gets")]
    public int _whichitemGlobal;
}

/*
 * Pressing the trigger asks the chest to step wheel Number by Direction.
 */
using UnityEngine;

public class ChestButton : Actionnable
{
    public int Number;
    public int Direction = 1;

    public override void OnActionnableTriggerPressed()
    {
        Chest.Instance.ChangeNumber(Number, Direction);
    }
}

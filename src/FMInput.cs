/*
 * Input field that resets its character limit to 30 on selection and can drop focus on request.
 */
using UnityEngine;

public class FMInput : UIInput
{
    public FMInput()
    {
    }

    protected override void OnSelect(bool isSelected)
    {
        this.characterLimit = 30;

        base.OnSelect(isSelected);
    }

    // 강제로 포커스 잃기
    public void Deselect()
    {
        OnDeselectEvent();
    }
}

/*
 * A LockBase that, when _button is not set, takes the Button on its own GameObject during Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockUIButton : LockBase
{
    public UnityEngine.UI.Button _button;

    protected override void Start()
    {
        base.Start();

        if (_button == null)
        {
            _button = GetComponent<Button>();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}

/*
 * Keeps a static Instance pointing at the last awoken form, set before the base Awake runs.
 */
using UnityEngine;

public class FormPopUpText : BaseFormPopUpText
{
    private static FormPopUpText _instance;

    public static FormPopUpText Instance { get { return _instance; } }

    protected override void Awake()
    {
        _instance = this;
        base.Awake();
    }
}

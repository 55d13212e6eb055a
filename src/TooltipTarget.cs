/*
 * A singleton whose Update moves its own transform to the mouse each frame, while Init caches the
 * object that GUIHelper returns for tooltips.
 */
using UnityEngine;

public class TooltipTarget : MonoSingleton<TooltipTarget> {
    private GameObject _targetObject;

    public TooltipTarget() {
    }

    public GameObject TooltipTargetObject { get { return _targetObject; } }

    protected override void Init() {
        _targetObject = GUIHelper.GetTooltipTargetObject();
    }

    private void Update() {
        var position = Input.mousePosition;
        position.z = 0;
        this.transform.localPosition = position;
    }
}

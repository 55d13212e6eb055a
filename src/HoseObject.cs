/*
 * Draws a hose as a 3D Vectrosity curve between two transforms and keeps its on-screen width
 * constant under the orthographic camera. The endpoints come from the inspector or, once a `Hose`
 * is attached, from the tool objects at its input and output connections. Two control points trail
 * behind the ends on a leash, so the curve bends as tools move. The object destroys itself when
 * its associated `Hose` is destroyed.
 */
using System.Runtime.CompilerServices;
using Fragment.RescueMobile;
using UnityEngine;
using Vectrosity;

public class HoseObject : MonoBehaviour
{
    private Hose _associatedHose;

    public Material hoseMaterial;
    public Transform startPoint, endPoint;
    /// <summary>
    /// The line holds `lineSegments + 1` points, so the curve's last point is index `lineSegments`.
    /// </summary>
    public int lineSegments = 20;
    public float controlPointDistance = 5;
    [SerializeField]
    private float _hoseThickness = 0.2f;
    [SerializeField]
    private Color _hoseColor = Color.white;


    /// <summary>
    /// Both start at the hose start on the first drawn frame and then trail toward the far end.
    /// </summary>
    private Vector3 _ctrl1, _ctrl2;
    private VectorLine _line;
    private bool _controlsSet;

    public float HoseThickness
    {
        get
        {
            return _hoseThickness;
        }
        set
        {
            _hoseThickness = value;
            if (_line != null)
            {
                _line.lineWidth = value; 
            }
        }
    }

    public Color HoseColor
    {
        get
        {
            return _hoseColor;
        }
        set
        {
            _hoseColor = value;
            if (_line != null)
            {
                _line.vectorObject.renderer.material.color = value; 
            }
        }
    }

    private Camera _camera;
    private float CameraSize
    {
        get
        {
            if (_camera == null)
            {
                _camera = Camera.main;
            }
            return _camera.orthographicSize;
        }
    }

    /// <summary>
    /// The line is created in `Awake`, so the thickness and color setters reach it from then on.
    /// </summary>
    private void Awake()
    {
        InitHoseObject();
    }

    private void InitHoseObject()
    {
        if (hoseMaterial == null)
        {
            hoseMaterial = Resources.Load("Materials/HoseMaterial") as Material;
        }
        _line = new VectorLine("Hose", new Vector3[lineSegments + 1], hoseMaterial, HoseThickness);
        HoseColor = _hoseColor;
        Hose.HoseDestroyed += HandleHoseDestroyed;
    }

    private void OnDestroy()
    {
        Hose.HoseDestroyed -= HandleHoseDestroyed;
        VectorLine.Destroy(ref _line);
    }

    private void HandleHoseDestroyed(Hose obj)
    {
        if (obj == _associatedHose)
        {
            Destroy(gameObject);
        }
    }

    private void LateUpdate()
    {
        if (_associatedHose != null)
        {
            // Each endpoint is filled in only if it is still unset, so an inspector-assigned
            // transform takes priority.
            startPoint = startPoint ?? _associatedHose.ConnectionInput().ToolObject.transform;
            endPoint = endPoint ?? _associatedHose.ConnectionOutput().ToolObject.transform;
        }
        if (startPoint == null || endPoint == null)
        {
            return;
        }
        Vector3 p1 = startPoint.position;
        Vector3 p2 = endPoint.position;

        // Both anchors are flattened onto a plane just above the ground; the curve is shaped
        // there.
        p1.y = 0.1f;
        p2.y = 0.1f;
        if (!_controlsSet)
        {
            _ctrl1 = p1;
            _ctrl2 = p1;
            _controlsSet = true;
        }

        // The first control point stays within `controlPointDistance` of the end, and the second
        // stays within that distance of the first. This makes a chain that only moves when
        // stretched.
        _ctrl1 = MoveToWithinDistance(_ctrl1, p2, controlPointDistance);
        _ctrl2 = MoveToWithinDistance(_ctrl2, _ctrl1, controlPointDistance);
        // Converts world-unit thickness into pixels for the orthographic view. For example,
        // thickness 0.2 on a 1080-pixel-high screen with orthographic size 10 gives 0.2 × 1080 /
        // 20 = 10.8 pixels.
        _line.lineWidth = HoseThickness * Screen.height / (CameraSize * 2);
        // Vectrosity takes anchor, control, anchor, control. Here the start anchor uses `_ctrl2`
        // and the end anchor uses `_ctrl1`.
        _line.MakeCurve(p1, _ctrl2, p2, _ctrl1, lineSegments);
        // The final point is set to the end's real, unflattened position, so the hose meets the
        // tool at its actual height.
        _line.points3[lineSegments] = endPoint.position;
        _line.Draw3D();
    }
    
    /// <summary>
    /// For example, a point 8 units from the target with a distance of 5 moves 3 units toward it
    /// and ends up exactly 5 away.
    /// </summary>
    private Vector3 MoveToWithinDistance(Vector3 point, Vector3 target, float distance)
    {
        float mag = (point - target).magnitude;
        if (mag < distance)
        {
            return point;
        }
        else
        {
            return Vector3.MoveTowards(point, target, mag - distance);
        }
    }
    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(_ctrl1, 0.5f);
        Gizmos.DrawSphere(_ctrl2, 0.5f);
    }


    public void SetAssociatedHose(Hose hose)
    {
        _associatedHose = hose;
    }
}

/*
 * Lowers and raises a basket mounted on the extendable ladder. Lowering first slides the ladder
 * down to its limit, then tilts the basket about X until a ground-hit report says it has landed.
 * Raising tilts back to the angle remembered when tilting began, then slides the ladder up.
 * Ground-hit reports also move the basket object between the Default and Floor layers.
 */
using UnityEngine;

public class BasketLadder : ExtendableLadder
{
    public BasketHitRecognizer basketGroundHit;
    Vector3 originalRotation;
    public GameObject basketObj;
    bool _basketInTheAir = true;
    bool initRotation = true;
    public bool BasketInTheAir
    {
        get { return _basketInTheAir; }
    }

    void Awake()
    {
        basketGroundHit.GroundHit += BasketHitToGround;
    }

    void OnDestroy()
    {
        basketGroundHit.GroundHit -= BasketHitToGround;
    }

    /// <summary>
    /// A false isOnAir means landed, so the basket goes on the Floor layer; true puts it back on
    /// Default.
    /// </summary>
    void BasketHitToGround(bool isOnAir)
    {
        _basketInTheAir = isOnAir;
        basketObj.layer = _basketInTheAir ? Fragment.Utility.LayerTools.ToInt(Fragment.Utility.Layer.Default) : Fragment.Utility.LayerTools.ToInt(Fragment.Utility.Layer.Floor);
    }

    /// <summary>
    /// Returns true while still moving, first while sliding and then while the basket is in the
    /// air. The first tilting frame records the start angle that RaiseToStandby returns to. Each
    /// tilt step is delta*12.5 degrees, so a 0.02 s frame tilts 0.25.
    /// </summary>
    public bool DeployToGound(float delta, Transform target) // basket down
    {
        
        if (MoveForward(delta, target))
        {
            initRotation = true;
            return true;
        }

            if (initRotation)
            {
                initRotation = false;
                originalRotation = transform.rotation.eulerAngles;
            }
            delta *= 12.5f;
            transform.Rotate(delta, 0, 0);
        

        return _basketInTheAir;
    }

    public bool RaiseToStandby(float delta, Transform target) // basket up
    {
        // Raw Euler difference; a gap above 1 degree either way is tilted back first, but only
        // once a start angle was recorded while lowering.
        Vector3 difference = transform.rotation.eulerAngles - originalRotation;
        if (difference.x < -1 || difference.x > 1)
        {

            if (!initRotation)
            {
                delta *= 12.5f;
                transform.Rotate(-delta, 0, 0);
                return true;
            }
        }

        if (MoveBackward(delta, target))
        {
            return true;
        }

        return false;
    }
}

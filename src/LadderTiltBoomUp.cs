/*
 * Tilts the boom about local X. MoveForward tilts it up in delta*4 degree steps until the basket
 * reaches the target's height, then hands over to Update. Update keeps tilting it down slowly
 * while the basket is above the target, until TargetReached clears the target or CriticalHit
 * leaves that mode. MoveBackward tilts it down until the basket is back at the height recorded at
 * Awake or Reset.
 */
using UnityEngine;

public class LadderTiltBoomUp : LadderMotorBase
{
    enum RotateState
    {
        Idle,
        RotateDirection,
        MonitorBasket,
    }
    public Transform basket;
    Transform _currentTarget;
    /// <summary>
    /// The lowest basket height MoveBackward returns to; the controller's Deploy calls Reset before
    /// each run, so it is re-recorded there.
    /// </summary>
    float originalBasketY;
    RotateState _state = RotateState.Idle;

    void Awake()
    {
        if(basket != null)
        {
            originalBasketY = basket.position.y;
        }
    }

    public override void Reset()
    {
        _currentTarget = null;
        _state = RotateState.Idle;
        if (basket != null)
        {
            originalBasketY = basket.position.y;
        }
    }

    public void CriticalHit()
    {
        _state = RotateState.Idle;
    }

    public override bool MoveForward(float delta, Transform target)
    {
        _currentTarget = target;
        if (basket != null)
        {
            if(basket.position.y >= target.transform.position.y)
           {
                _state = RotateState.RotateDirection;
            }
        }
        if(basket == null)
        {
            _state = RotateState.RotateDirection;
        }
            if (basket != null)
           {
				if (basket.position.y < target.transform.position.y) {
					delta *= 4.0f;
					transform.Rotate (new Vector3 (-delta, 0, 0));
					// Also stops when local X enters the window from 80 to 295. As the -delta
					// steps take X down through 360, this halts the tilt at about 294.
					if (basket.position.y >= target.transform.position.y || (transform.localRotation.eulerAngles.x > 80.0f && transform.localRotation.eulerAngles.x < 295.0f)) {
						_state = RotateState.MonitorBasket;
						return false;
					} else {
						return true;
					}
				}
			}

            // With the basket already at or above the target, or no basket, it reports done
            // without turning.
            return false;
        
    }

    public override bool MoveBackward(float delta, Transform target)
    {
        if (basket != null)
        {
            if (basket.transform.position.y > originalBasketY)
            {
                delta *= 4.0f;
                transform.Rotate(new Vector3(delta, 0, 0));
                return true;
            }
        }
        return false;
    }

    void Update()
    {
        if (_state == RotateState.MonitorBasket && _currentTarget != null && basket != null)
        {
            if (basket.position.y > _currentTarget.transform.position.y)
            {
                // Turns 1 degree per second in the direction opposite to the forward step.
                transform.Rotate(new Vector3(Time.deltaTime, 0, 0));
            }
        }
    }

    public override bool MoveDownward(float delta, Transform target)
    {
        return false;
    }

    public override bool MoveUpward(float delta, Transform target)
    {
        return false;
    }

    public void TargetReached()
    {
        _currentTarget = null;
    }
}

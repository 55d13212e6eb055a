/*
 * Swings the ladder base about world Y. MoveForward turns it toward the target, and MoveBackward
 * turns it back to the yaw recorded on the first forward call. Each chooses a turn direction once
 * per swing from the sign of the angle difference, then steps delta*10 degrees per call. Each
 * returns false, and re-arms the direction choice, once the difference measured before that step
 * is within 1 degree. Reset forgets the recorded yaw; TemporaryReset and RestoreAfterReset park it
 * and bring it back.
 */
using UnityEngine;

public class LadderBaseRotator : LadderMotorBase
{
	public float SpeedMultiplier = 4;
	Vector3 original = Vector3.zero;
	Vector3 tempOriginal = Vector3.zero;
	bool rotateToPositive = true;
	bool firstRotate = true;

    public override bool MoveBackward(float delta, Transform target)
    {
        delta *= 10f;
        Vector3 currentRot = transform.rotation.eulerAngles;
        Vector3 difference = currentRot - original;
        if (firstRotate)
        {
            firstRotate = false;
            // Here a true flag decreases Y. At current 30 and original 350 the difference is -320,
            // so the flag is true and Y runs 30 down through 0 to 350. At 10 versus 20 the
            // difference is -10, so the flag is false and Y increases.
            if (difference.y > 180)
            {
                rotateToPositive = false;
            }
            else if (difference.y < 0 && difference.y > -180)
            {
                rotateToPositive = false;
            }
            else
            {
                rotateToPositive = true;
            }
        }

        if (rotateToPositive == false)
        {
            currentRot.y += delta;

        }
        else
        {
            currentRot.y -= delta;
        }
        transform.rotation = Quaternion.Euler(currentRot);

        // The difference was taken before this step, so the call that reports done has still
        // turned one step further.
        if(difference.y < 1 && difference.y > -1)
        {
            firstRotate = true;
            return false;
        }
        else
        {
            return true;
        }
    }

	bool debugBreak = false;
    public override bool MoveForward(float delta, Transform target)
    {
        if(debugBreak)
        {
            return true;
        }
		// A zero vector means no yaw has been recorded, so the first forward call after a reset
		// records the start.
		if(original == Vector3.zero)
		{
			original = transform.rotation.eulerAngles;
		}
		delta *= 10.0f;
        Vector3 objectPos = target.transform.position;
        Vector3 currentPos = transform.position;
        Vector3 offset = objectPos - currentPos;
        
        Vector3 rot = offset.normalized;
        float bias = 1.0f;
        
        // Only the Y of this look rotation matters, since only Y of the current rotation is
        // changed.
        Quaternion rotation = Quaternion.LookRotation(rot*bias);
        Vector3 currentRot = transform.rotation.eulerAngles;

        Vector3 difference = currentRot - rotation.eulerAngles;

        if (firstRotate)
        {
            firstRotate = false;
            // Here a true flag increases Y. At current 100 and target yaw 40 the difference is 60,
            // so the flag is false and Y decreases toward 40.
            if (difference.y > 180)
            {
                rotateToPositive = true;
            }
            else if (difference.y < 0 && difference.y > -180)
            {
                rotateToPositive = true;
            }
            else
            {
                rotateToPositive = false;
            }
        }

        if (rotateToPositive == false)
        {
            currentRot.y -= delta;

        }
        else
        {
            currentRot.y += delta;
        }
        transform.rotation = Quaternion.Euler(currentRot);
        if (difference.y < 1 && difference.y > -1)
        {
            firstRotate = true;
            return false;
        }
        else
        {
            return true;
        }
    }

    public override void Reset()
    {
		tempOriginal = Vector3.zero;
		original = Vector3.zero;
		rotateToPositive = true;
		firstRotate = true;
    }

	public void TemporaryReset()
	{
		// Parks the recorded yaw so the next MoveForward records a fresh one; RestoreAfterReset
		// puts the parked yaw back only if it is non-zero.
		tempOriginal = original;
		original = Vector3.zero;
	}

	public void RestoreAfterReset()
	{
		if(tempOriginal != Vector3.zero)
		{
			original = tempOriginal;
		}
		firstRotate = true;
	}

    public override bool MoveDownward(float delta, Transform target)
    {
        return false;
    }

    public override bool MoveUpward(float delta, Transform target)
    {
        return false;
    }
}

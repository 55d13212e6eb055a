/*
 * Moves one ladder section in two ways, each bounded by a range of length MaxReach from values
 * captured at Start. Forward and backward slide it along local Y. Downward and upward stretch its
 * local Z scale. Each move returns true while it moved this call and false once it clamps at a
 * limit, which callers use to move on to their next step. Scale moves also keep targetFollower
 * placed at targetTip. ExecuteInEditMode makes Start run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ExtendableLadder : LadderMotorBase
{
	private bool originalInitialized;
	private float _originalZ = 0.2f;
	private float _originalY = 0.2f;

	public GameObject targetTip;
	public GameObject targetFollower;

    public float MaxReach = 0.368f;
    
	void Start()
	{
		_originalZ = transform.localScale.z;
		_originalY = transform.localPosition.y;
    }

    public override bool MoveForward(float delta, Transform target)
    {
        delta *= 1f ;
        Vector3 pos = transform.localPosition;
		// The lower bound is _originalY - MaxReach; with the defaults 0.2 and 0.368 that is
		// -0.168. A step that would reach it snaps there and reports done.
		if(pos.y - delta <= _originalY - MaxReach)
        {
			pos.y = _originalY - MaxReach;
            transform.localPosition = pos;
			return false;
        }
        else
        {
            pos.y -= delta;
            transform.localPosition = pos;
			return true;
        }
    }

    public override bool MoveBackward(float delta, Transform target)
    {
        delta *= 1f;
        Vector3 pos = transform.localPosition;
        // Upper bound is the Y captured at Start, so backward ends where the section began.
        if (pos.y + delta >= _originalY)
        {
			pos.y = _originalY;
            transform.localPosition = pos;
            return false;
        }
        else
        {
            pos.y += delta;
            transform.localPosition = pos;
            return true;
        }
    }

    public override bool MoveDownward(float delta, Transform target)
    {
        // Scale moves run at a fifth of delta.
        delta *= 0.2f;
		// The first call after Reset recaptures the rest Z scale, so the stretch limit is measured
		// from the scale at that moment.
		if(!originalInitialized)
		{
			originalInitialized = true;
			_originalZ = transform.localScale.z;
		}
		Vector3 scl = transform.localScale;
		// With a rest Z of 1 and MaxReach 0.368, the scale stops at 1.368.
		if(scl.z + delta >= _originalZ+ MaxReach)
        {
			scl.z = _originalZ + MaxReach;
			transform.localScale = scl;
			return false;
        }
        else
        {
            scl.z += delta;
			transform.localScale = scl;

            if (targetTip != null && targetFollower != null)
            {
                targetFollower.transform.position = targetTip.transform.position;
            }
            return true;
        }
    }

    public override bool MoveUpward(float delta, Transform target)
    {
        delta *= 0.2f;
		Vector3 scl = transform.localScale;
		// Shrinks back no further than the recaptured rest Z.
		if(scl.z - delta <= _originalZ)
        {
			scl.z = _originalZ;
			transform.localScale = scl;
            return false;
        }
        else
        {
            scl.z -= delta;
			transform.localScale = scl;

            if (targetTip != null && targetFollower != null)
            {
                targetFollower.transform.position = targetTip.transform.position;
            }
            return true;
        }
    }

    /// <summary>
    /// Clears only the capture flag; the stored scale stays until the next MoveDownward replaces
    /// it.
    /// </summary>
    public override void Reset()
    {
		originalInitialized = false;
    }
}

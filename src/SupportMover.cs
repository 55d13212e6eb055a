/*
 * Moves a support leg out along its local X axis and then lowers its foot, the first child, along
 * local Z, with limits measured from positions captured in Start. MoveBackwards reverses this,
 * lifting the foot fully before sliding back.
 */
using UnityEngine;

public class SupportMover : MonoBehaviour {

    private Vector3 originalPos;
    private Vector3 footOriginalPos;

    /// <summary>
    /// With originalPos.x of 2 and direction 1 the leg slides until x reaches 2.87; the foot then
    /// drops until it is 0.15 below its start z.
    /// </summary>
    private float maxReachForwards = 0.87f;
    private float maxReachDownwards = 0.15f;

    /// <summary>
    /// Zero matches neither X branch, so only the foot moves.
    /// </summary>
    public float direction = 1f;
    
    private Transform footTransform;
    
    void Start(){
        originalPos = transform.localPosition;
        if (transform.childCount > 0){
            footTransform = transform.GetChild(0);
            footOriginalPos = footTransform.localPosition;
        }
    }

    public void MoveForward(float delta){
        //Move on X axis
        if (originalPos.x + maxReachForwards > transform.localPosition.x && direction > 0){
            Vector3 p = transform.localPosition;
            p.x += (delta*direction);
            transform.localPosition = p;
        }else if (originalPos.x - maxReachForwards < transform.localPosition.x && direction < 0){
            Vector3 p = transform.localPosition;
            p.x += (delta*direction);
            transform.localPosition = p;
        }else if (footTransform != null){
            //Move on its Z axis
            if (footOriginalPos.z - maxReachDownwards < footTransform.localPosition.z){
                Vector3 p = footTransform.localPosition;
                p.z -= delta;
                footTransform.localPosition = p;
            }
        }
    }    

    public void MoveBackwards(float delta){
        if (footTransform != null){
            //Move on its Z axis
            if (footOriginalPos.z > footTransform.localPosition.z){
                Vector3 p = footTransform.localPosition;
                p.z += delta;
                footTransform.localPosition = p;
                // Returning here keeps the leg from sliding back until the foot is up at its start
                // height.
                return;
            }
        }
        //Move on X axis
        if (originalPos.x < transform.localPosition.x && direction > 0){
            Vector3 p = transform.localPosition;
            p.x -= delta*direction;
            transform.localPosition = p;
        }else if (originalPos.x > transform.localPosition.x && direction < 0){
            Vector3 p = transform.localPosition;
            p.x -= delta*direction;
            transform.localPosition = p;
        }

    }

}

/*
 * Tracks a crew member boarding and leaving a ladder basket and reports each change through
 * onBoardStatusChanged. A BasketHitRecognizer reports ground contact through GroundHit, which sets
 * _isOnAir. While the basket is grounded, a player unit that carries nothing and enters during
 * WaitForFireman is moved under crewStandPosition. The boarded unit that leaves during
 * WaitForFiremanExit goes back to its former parent. While airborne, every trigger contact is
 * reported as a collision, and the exit of the remembered critical collider raises
 * criticalErrorCleared.
 */
using UnityEngine;
using System;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Interaction;
using Fragment.Utility;

public class BasketCrewRecognizer : MonoBehaviour 
{
    public BasketHitRecognizer groundRecognizer;
    /// <summary>
    /// Starts true, so no one can board until the ground recognizer first reports contact.
    /// </summary>
    private bool _isOnAir = true;
    /// <summary>
    /// Arguments are the new state, the boarded performer or null, and the layer of the collider
    /// that caused the event.
    /// </summary>
    public Action<CollisionState, ActionPerformer, int> onBoardStatusChanged;
    public enum CollisionState
    {
        None,
        CrewOnBoard,
        CrewExited,
        CriticalCollision,
        CollisionOther
    }

    public Action criticalErrorCleared;

    private Collider currentCriticalCollider;

    void Awake()
    {
        // Subscribed here and removed in OnDestroy. The trigger handlers dereference the parent
        // ladder controller found here without a null check.
        this.groundRecognizer.GroundHit += this.IsBasketInTheAir;
        this.ladderController = GetComponentInParent<LadderVehicleController>();
    }

    void OnDestroy()
    {
        this.groundRecognizer.GroundHit -= this.IsBasketInTheAir;
    }

    private void IsBasketInTheAir(bool isOnAir)
    {
        this._isOnAir = isOnAir;
    }

    public ActionPerformer CurrentPerformer;
    public Transform orgininalPerformerParent;
    public Transform crewStandPosition;
    private LadderVehicleController ladderController;

	void OnTriggerEnter(Collider other) 
    {
        if (this._isOnAir == false)
        {
            if (other.gameObject.layer == LayerTools.ToInt(Layer.PlayerUnit) && CurrentPerformer == null 
                && other.gameObject.GetComponent<ActionPerformer>() != null && this.ladderController.CurrentState == LadderVehicleController.State.WaitForFireman)
            {
                
                // CurrentPerformer is set only when the unit is not carrying anything.
                ActionPerformer performer = other.gameObject.GetComponent<ActionPerformer>();
                if (performer.GetCurrentCarried() == null)
                {
                    CurrentPerformer = performer;

                    CurrentPerformer.GetComponent<FollowMovementTarget>().UnitIsInLadderBasket();
                    // Saved so OnTriggerExit can put the unit back into its previous hierarchy.
                    this.orgininalPerformerParent = other.transform.parent;

                    other.transform.parent = crewStandPosition;
                    other.transform.position = crewStandPosition.position;

                    other.transform.localRotation = Quaternion.Euler(Vector3.zero);

                    // Marking the basket airborne right after boarding sends further enter events
                    // down the collision branch until the ground recognizer reports contact again.
                    this._isOnAir = true;

                    if (this.onBoardStatusChanged != null)
                    {
                        this.onBoardStatusChanged(CollisionState.CrewOnBoard, CurrentPerformer, other.gameObject.layer);
                    }
                }
            }
        }
        else
        {
            // Player units and vehicles touching the airborne basket count as critical. Only the
            // latest one is remembered, so only its exit clears the error.
            if (other.gameObject.layer == LayerTools.ToInt(Layer.PlayerUnit) || other.gameObject.layer == LayerTools.ToInt(Layer.Vehicle))
            {
                currentCriticalCollider = other;
                this.onBoardStatusChanged(CollisionState.CriticalCollision, null, other.gameObject.layer);
            }
            else
            {
                this.onBoardStatusChanged(CollisionState.CollisionOther, null, other.gameObject.layer);
            }
        }
	}

    void OnTriggerExit(Collider other)
    {
        if ( this._isOnAir == false )
        {
            if (other.gameObject.layer == LayerTools.ToInt(Layer.PlayerUnit))
            {
                if (CurrentPerformer != null && other.gameObject.GetComponent<ActionPerformer>() == CurrentPerformer
                && this.ladderController.CurrentState == LadderVehicleController.State.WaitForFiremanExit)
                {
                    other.transform.parent = this.orgininalPerformerParent;
                    CurrentPerformer.GetComponent<FollowMovementTarget>().ReleaseUnitFromBasket();
                    CurrentPerformer = null;
                    this.orgininalPerformerParent = null;
                    if (this.onBoardStatusChanged != null)
                    {
                        this.onBoardStatusChanged(CollisionState.CrewExited, null, other.gameObject.layer);
                    }
                    this._isOnAir = false;
                }
            }
        }
        else
        {
            if(currentCriticalCollider != null && currentCriticalCollider == other && criticalErrorCleared != null)
            {
                currentCriticalCollider = null;
                this.criticalErrorCleared();
            }
        }
	}
}

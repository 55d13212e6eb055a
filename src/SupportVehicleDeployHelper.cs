/*
 * Shows a marker sprite while any collider on one of the parent's obstacle layers overlaps this
 * trigger. It keeps a list of those colliders so the marker hides once the last one leaves.
 */
using UnityEngine;
using System.Collections.Generic;
using Fragment.RescueMobile;

/// <summary>
/// Activate this when object trigger is activated.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SupportVehicleDeployHelper : MonoBehaviour {

    private SpriteRenderer sprite;
    private BlockedByObstacles blockers;
    private List<Collider> collidedObjects = new List<Collider>();
    
    void Start(){
        sprite = GetComponent<SpriteRenderer>(); //Sprite
        blockers = transform.parent.GetComponent<BlockedByObstacles>(); //Obstacle detector
        CheckSpriteColor(); //Start state
    }
	
	

    void OnTriggerEnter(Collider other){
        if (blockers == null) return;
        // True only when the collider's layer bit is already in the mask: for layer 8, ORing in
        // 256 leaves the mask unchanged exactly when it already holds 256.
        if ((blockers.obstacleLayers | (1 << other.gameObject.layer)) == (blockers.obstacleLayers)){ //Add to blocking objects if collides
            if (!collidedObjects.Contains(other)){
                collidedObjects.Add(other);
                CheckSpriteColor();
            }
        }
    }
    

    void OnTriggerExit(Collider other){
        if (blockers == null) return;
        if ((blockers.obstacleLayers | (1 << other.gameObject.layer)) == (blockers.obstacleLayers)){ //Remove from blocking objects
            collidedObjects.Remove(other);
            CheckSpriteColor();
        }
    }    


    void CheckSpriteColor(){
        if (sprite != null){
            // Also requires the grandparent to be null, so the marker never shows while the parent
            // object is itself parented.
            sprite.enabled = collidedObjects.Count > 0 && transform.parent.parent == null; //Show only while blocked
        }
    }
    
    /// <summary>
    /// Force hide
    /// </summary>
    internal void Hide(){        
        if (sprite != null)
            sprite.enabled = false;

    }



}

/*
 * Turns the tire's child particle systems on while the followed target is moving and off
 * otherwise, re-evaluated on every StatusChanged event.
 */
using UnityEngine;
using Fragment.RescueMobile;

public class TireMudThrower : MonoBehaviour {

	private FollowMovementTarget _currentTarget;
    private ParticleSystem[] particles;
	
    public void Initialize(FollowMovementTarget target){
        // Detaches from any previous target first, so repeated Initialize calls never leave a
        // second handler subscribed.
        if (_currentTarget != null)
            _currentTarget.StatusChanged -= target_StatusChanged;

        _currentTarget = target;
        particles = new ParticleSystem[transform.childCount];
        int i=0;
        for (i=0;i<transform.childCount;i++){
            var p = transform.GetChild(i).GetComponent<ParticleSystem>();
            if (p != null)
                particles[i] = p;
        }

        _currentTarget.StatusChanged += target_StatusChanged;

        // Syncs once now instead of waiting for the next status change.
        target_StatusChanged();
    }

    void target_StatusChanged(){
        if (_currentTarget != null){
            for (int i=0;i<particles.Length;i++)
                if (particles[i] != null)
                    particles[i].gameObject.SetActive (_currentTarget.IsMoving);
        }
    }

}

/*
 * Spawns traffic. After each random delay between launchTimeMin and launchTimeMax seconds it picks
 * a random vehicle model and a random path. It turns the path's child transforms into waypoints
 * and tweens a new car along them. Start launches the first car at once, and Update counts down to
 * the next.
 */
using Fragment.Utility;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class TrafficRandomizer : MonoBehaviour
    {
        public GameObject[] paths;
        public GameObject[] vehicles;
        public GameObject vehicleParent;
        public float launchTimeMin = 2;
        public float launchTimeMax = 5;
        float _launchTimeRemaining = 2;
        
        void Start()
        {
            LaunchNextCar();
        }
        
        void LaunchNextCar()
        {
            // Float Random.Range includes both ends, e.g. 2 to 5 seconds; the int calls below
            // exclude the upper bound, so they yield valid indices.
            _launchTimeRemaining = Random.Range(launchTimeMin, launchTimeMax);
            int vehicle = Random.Range(0, vehicles.Length);
            int path = Random.Range(0, paths.Length);
            Vector3[] positions = new Vector3[paths[path].transform.childCount];
            Transform firstHeading = null;
            // Each child of a path object is one waypoint in sibling order; the first child's
            // rotation also sets the car's starting heading.
            for(int i = 0; i < paths[path].transform.childCount; i++)
            {
                if(i == 0)
                {
                    firstHeading = paths[path].transform.GetChild(i);
                }
                positions[i] = paths[path].transform.GetChild(i).position;
            }
            // The vehicleParent copy is the moving root and must carry DeleteAfterTween, read
            // below; the vehicle model under it is scaled by two and tilted -90° about X.
            var spawned = NGUITools.AddChild(gameObject, vehicleParent);
            var spawnedGraphics = NGUITools.AddChild(spawned, vehicles[vehicle]);
            spawned.transform.rotation = firstHeading.rotation;
            spawnedGraphics.transform.localScale = new Vector3(2, 2, 2);
            spawnedGraphics.transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            spawnedGraphics.AddComponent<FindAndRotateWheels>();
            spawned.transform.position = positions[0];
            try
            {
                // With SpeedBased set, HOTween reads 10.5 as units per second rather than seconds,
                // so every car moves at the same speed whatever the path length; OrientToPath
                // turns it along each segment.
                HOTween.To(spawned.transform, 10.5f, new TweenParms()
                    .Prop("position", new PlugVector3Path(positions, PathType.Linear).OrientToPath(true))
                    .OnComplete(spawned.GetComponent<DeleteAfterTween>().TweenCompleted).Ease(EaseType.Linear)
                    .SpeedBased(true));
            }
            catch (System.Exception e)
            {
                Debug.LogError("TrafficRandomizer::LaunchNextCar - error: " + e);
                // On failure the component disables itself, which stops Update and so all further
                // launches.
                enabled = false;
                Destroy(spawned);
            }
        }

        void Update()
        {
            _launchTimeRemaining -= Time.deltaTime;
            if(_launchTimeRemaining < 0f)
            {
                LaunchNextCar();
            }
        }
    }
}

using UnityEngine;
using Fragment.RescueMobile;

namespace Fragment
{
	/// <summary>
	/// Mission lightmaps.
	/// Makes it possible to switch between near and far quality lightmaps for high level missions.
	/// Script should be attacted to the parent of all objects on the map.
	/// </summary>
	public class MissionLightmaps : MonoBehaviour
	{
		public Texture2D[] farMaps;
		public MissionObjective.Missions mission;

		private void Start()
		{
			LevelStartArguments args = LevelStartArguments.Instance;

			if (args != null && !args.startLevelAsRandom && args.startMission == mission)
				SwitchLightmaps();
		}

		[ContextMenu("Switch")]
		private void SwitchLightmaps()
		{
			// Only the far maps are replaced; farMaps must not be longer than the scene's lightmap
			// array or indexing throws.
			LightmapData[] tempMaps = LightmapSettings.lightmaps;

			for (int i = 0; i != farMaps.Length; ++i)
				tempMaps[i].lightmapFar = farMaps[i];

			// The array is assigned back so the new far maps take effect.
			LightmapSettings.lightmaps = tempMaps;
		}
	}
}

/*
 * Marker component placed on scene objects and spawn points to state which missions and phase they
 * belong to, plus loading of per-mission descriptions from XML. MissionController reads these
 * markers when it launches a mission and copies their fire and flammable settings into the spawned
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Fragment.RescueMobile 
{
	public class MissionObjective : MonoBehaviour
	{	
		public enum Missions
		{
			None,
			GasLeak_3,
			WareHouseFire_Ind1, 
			ForrestFire_2,
			HouseAndVictim_1,
			Tutorial1,
			Tutorial2,
			TrashFires_4,
			Challenge1Ind,
			ApartmentFire_urban1,
			Challenge_car_crash,
			FoodPoisonings_urban2,
			Challenge_furniture_fire,
			Challenge_Plane_Crash,
			FerrisWheelFire_extra1,
			SatelliteCrash_urban3,
			Photoshoot_urban1,
			Challenge_gas_explosion_urban1,
			Challenge_plane_explosion_urban3,
            Challenge_city_fire_urban2,
            Challenge_gas_leak_ind2,
			ShipFire_Ind1,
			OilRefineryFire_Ind2,
			TheEndGame_ind3,
			Challenge_fire_show_ind3,

			Storm_mission1, 
			Storm_mission2, 
			Storm_mission3, 
			Storm_challenge1,
			Storm_mission4, 
			Storm_challenge2,
			Storm_mission5,
			Storm_mission6,
			Storm_challenge3,

            /// <summary>
            /// Count marker used to size the generated description array.
            /// </summary>
            MAX_COUNT,
		}

		public bool victimStandingUp = false;
		public MissionController.GenericPhases relatedPhase;
		/// <summary>
		/// Containing None makes the marker apply to every mission. LaunchObjective copies the
		/// settings below only when the current mission itself is listed.
		/// </summary>
		public Missions[] relatedMission;
		public List<Dependency> relatedDependencies;

		public bool showAlways = false;
		public bool zoomWhenInCorrectPhase = false;
		public Transform objectParentAfterInit;
		public float moveToNextPhaseDelay = 0f;
		public float ingitableMass = 1.0f;
		public float ignitableLimit = 0.3f;
		public bool failIfIgnited = false;
		public Flammable.Type flammableStyle = Flammable.Type.Rubbish1;
		/// <summary>
		/// Zero leaves the spawned fire's own health and mass untouched.
		/// </summary>
		public float fireHealth = 0f;

		/// <summary>
		/// Opens Missions.xml two folders above Application.dataPath on every call and indexes the
		/// stored array by the enum's ordinal, so entries must follow the enum order. The reader
		/// has no XmlResolver, so external resources referenced by the document are not fetched.
		/// </summary>
		public static MissionDescription GetMissionInfo(Missions miss)
		{
			DirectoryInfo inf = new DirectoryInfo(Application.dataPath);
			inf = inf.Parent;
			inf = inf.Parent;
			
			XmlSerializer serializer = new XmlSerializer(typeof(MissionObjective.MissionStore));
			FileStream stream = new FileStream(inf.FullName + "/Missions.xml", FileMode.Open);
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.XmlResolver = null;
			XmlReader reader = XmlReader.Create(stream, settings);
			MissionStore store = serializer.Deserialize(reader) as MissionStore;
			reader.Close();
			stream.Close();

			return store.Missions[(int)miss];
		}
		
		[System.Serializable]
		public class MissionDescription
		{
			public bool autoHideTexts;
			public int possibleRewardInSec;
			public int staticReward;
			public int numberOfStars;
			public MissionTextLine[] missionPhaseTexts;
			public MissionController.ObjectsToDisable[] disablingObjects;
		}

		[XmlRootAttribute]
		public class MissionStore
		{
			public int version;
			public MissionDescription[] Missions;
		}

		[System.Serializable]
		public class MissionTextLine
		{
			public string line;
		}

        /// <summary>
        /// Builds MAX_COUNT placeholder descriptions, each with ten numbered lines and the scene
        /// controller's disablingObjects array. It writes them to Mission.xml in the folder
        /// GetMissionInfo reads from.
        /// </summary>
        [ContextMenu("CreateXmlTest")]
		public static void CreateXmlFile()
		{
			MissionController.ObjectsToDisable[] arr = GameObject.FindObjectOfType<MissionController>().disablingObjects;
			MissionObjective.MissionDescription[] missions = new MissionDescription[(int)Missions.MAX_COUNT];
			for (int a = 0; a < missions.Length; a++)
			{
				missions[a] = new MissionDescription();
				missions[a].disablingObjects = arr;
				missions[a].missionPhaseTexts = new MissionTextLine[10];
				for (int b = 0; b < missions[a].missionPhaseTexts.Length; b++)
				{
					missions[a].missionPhaseTexts[b] = new MissionTextLine();
					missions[a].missionPhaseTexts[b].line = "TEXTPOINTERPOS_" + a + "_" + b;
				}
			}

			XmlSerializer serializer = new XmlSerializer(typeof(MissionObjective.MissionStore));
			DirectoryInfo inf = new DirectoryInfo(Application.dataPath);
			inf = inf.Parent;
			inf = inf.Parent;
			FileStream stream = new FileStream(inf.FullName + "/Mission.xml",FileMode.Create);
			
			MissionObjective.MissionStore store = new MissionObjective.MissionStore();
			store.Missions = missions;
			
			serializer.Serialize(stream, store);
			stream.Close();
		}

	}
}

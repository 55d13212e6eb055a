/*
 * Keeps the list of victims in a rescue mission and answers how many there are, how many are
 * stable and how many are not. MissionStatusManager reads these counts to decide when a mission is
 * finished and to cycle the camera through victims.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Fragment.RescueMobile;

namespace Fragment.RescueMobile
{
	public class VictimManager : IManager
	{
		private readonly List<Victim> _victims = new List<Victim>();

		public int VictimCount
		{
			get { return _victims.Count; }
		}

		/// <summary>
		/// The id is a position in the list, not a value stored on the victim. Indices shift after
		/// RemoveVictim, and an out-of-range id throws.
		/// </summary>
		public Victim GetVictimById(int id)
		{
			return _victims[id];
		}

		public IEnumerable<Victim> AllVictims
		{
			get { return _victims; }
		}

		/// <summary>
		/// Returns true for an empty list, so a mission with no victims counts as fully treated.
		/// </summary>
		public bool AreAllVictimsStable
		{
			get 
			{
				foreach (var victim in _victims)
				{
					if (!victim.IsStable)
					{
						return false;
					}
				}

				return true;
			}
		}
        
		public int StableVictimsCount
		{
			get
			{
				int num = 0;
				for(int i = 0; i < _victims.Count; i ++) {
					if(_victims[i].IsStable == true) {
						num ++;
					}
				}
				return num;
			}
		}

		public int UnStableVictimsCount
		{
			get
			{
				int num = 0;
				for(int i = 0; i < _victims.Count; i ++) {
					if(_victims[i].IsStable == false) {
						num ++;
					}
				}
				return num;
			}
		}
        
		public void CleanUp()
		{
			_victims.Clear();
		}

		/// <summary>
		/// Duplicates are not checked. Each add also reports a new mission objective; removal
		/// reports nothing.
		/// </summary>
		public void AddVictim(Victim victim)
		{
			_victims.Add(victim);

            MissionController.MissionObjectiveAdded();
		}

		public void RemoveVictim(Victim victim)
		{
			// Removes only the first matching entry.
			_victims.Remove(victim);
		}
	}
}

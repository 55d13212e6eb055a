/*
 * Asset listing named screen profiles, each with width, height and DPI, defaulting to 800×480 at
 * 160.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Fragment.RescueMobile.GUI
{
	public class ScreenProfileList : ScriptableObject 
	{
		[Serializable]
		public class ScreenProfile
		{
			public string name = "New Profile";
			public int width = 800;
			public int height = 480;
			public float dpi = 160;
		}
		
		public List<ScreenProfile> profiles;
		
		private static ScreenProfileList _testingProfiles;
		
		public static ScreenProfileList TestingProfiles
		{
			get
			{
				// Loaded from a fixed asset path on first access and then cached. A null result is
				// not cached, so each access tries the load again.
				if(_testingProfiles == null)
				{ 
					_testingProfiles = Resources.LoadAssetAtPath("Assets/Test/TestingScreenProfiles.asset", typeof(ScreenProfileList)) as ScreenProfileList;
				}
				return _testingProfiles;
			}
		}
	}
}

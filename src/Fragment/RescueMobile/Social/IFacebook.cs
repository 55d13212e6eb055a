/*
 * Declares a social login and sharing service: FBFeatures reports capabilities as bit flags,
 * PublishAudience scopes publish permissions, and the interface covers setup, login, permission
 * requests and dialogs.
 */
using System;
using System.Collections.Generic;


namespace Fragment.RescueMobile.Social
{
	[Flags]
	public enum FBFeatures
	{
		None		= 0,
		Login		= 1 << 0,
		Dialogs		= 1 << 1,
		Share		= 1 << 2,
		/// <summary>
		/// All combines the three flags, 1 | 2 | 4 = 7; test one feature with (SupportedFeatures
		/// &amp; FBFeatures.Share) != 0.
		/// </summary>
		All			= Login | Dialogs | Share,	
	}

	public enum PublishAudience
	{
		None,
		OnlyMe,
		Friends,
		Everyone,
	}

	public interface IFacebook
	{
		FBFeatures SupportedFeatures { get; }

		bool IsSessionValid { get; }
		
		string AccessToken { get; }
		
		string ApplicationId { get; set; }


		void Init();

		void Login();

		void Logout();
		
		void LoginWithReadPermissions( string[] permissions );
		
		void ReauthorizeWithReadPermissions( string[] permissions );
		
		void ReauthorizeWithPublishPermissions( string[] permissions, PublishAudience audience );
		
		void ShowDialog( string dialogType, Dictionary<string, string> parameters, Action<string> completionHandler );
		
		/// <summary>
		/// Every parameter defaults to null, so callers may pass any subset by name.
		/// </summary>
		void ShowShareDialog( string link = null, string name = null, string caption = null,  string description = null,
		                      string picture = null, object[] friends = null );
	}
}

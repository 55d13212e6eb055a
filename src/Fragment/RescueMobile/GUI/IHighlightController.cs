/*
 * Manages highlight effects registered under string ids and switches them on or off by id;
 * UnregisterHighlight can also be called with just the effect.
 */
using Fragment.RescueMobile;


namespace Fragment.RescueMobile.GUI
{
	public interface IHighlightController
	{
		void RegisterHighlight( string id, HighlightEffect effect );
		
		void UnregisterHighlight( string id, HighlightEffect effect );

		void UnregisterHighlight( HighlightEffect effect );



		void EnableHighlight( string id );

		void DisableHighlight( string id );

		void SetHighlight( string id, bool isActive );


		bool IsHighlightActive( string id );
	}
}

/*
 * Holds the string names used when reporting analytics through KontagentBinding.customEvent,
 * grouped by screen: event names, plus ST1, ST2 and ST3 values for the levels of an event's
 * subtype path. ApplicationPause, for example, sends SUSPENDED_EVENT_NAME or RESUMED_EVENT_NAME
 * with APPLICATION_ST1 as the only subtype entry. The class derives from MonoBehaviour but holds
 * only constants, which callers read through the type name without needing an instance. Each const
 * value is copied into the calling code at compile time, so changing one changes what every caller
 * sends only once those callers are rebuilt.
 */
using UnityEngine;

namespace OFC.Data
{
	public class KontagentConstants : MonoBehaviour
	{

		// SCREENS

		public const string GAME_LOAD_PREFIX						= "";
		/// <summary>
		/// Game load reporting uses START and FINISH as event names, with LOADING, PRELOADER and
		/// GAME_LOAD as the first, second and third subtype values.
		/// </summary>
		public const string GAME_LOAD_START_EVENT_NAME				= "START";
		public const string GAME_LOAD_FINISH_EVENT_NAME				= "FINISH";
		public const string GAME_LOAD_V								= "";
		public const string GAME_LOAD_ST1							= "LOADING";
		public const string GAME_LOAD_ST2							= "PRELOADER";
		public const string GAME_LOAD_ST3							= "GAME_LOAD";

		public const string LOGIN_FLOW_PREFIX						= "";
		/// <summary>
		/// Holds the same text as CLICK_EVENT_NAME further down, so events sent under either
		/// constant cannot be told apart by name alone.
		/// </summary>
		public const string LOGIN_FLOW_IN_GAME_EVENT_NAME			= "CLICK";
		public  const string PASS_RECOVERY_SUCCESS_EVENT_NAME = "PASS_RECOVERY_SUCCESS";
		public const string NEW_PASS_SENT = "NEW_PASS_SENT";
		public const string NEW_PASS_ERROR = "NEW_PASS_ERROR";
		public  const string USER_SIGNED_UP_EVENT_NAME = "USER_SIGNED_UP";
		public const string USER_SIGNED_UP_BACK_EVENT_NAME = "BACK";
		public const string LOGIN_FLOW_IN_GAME_V					= "";
		public const string LOGIN_FLOW_IN_GAME_ST1					= "LOGIN_FLOW";
		public const string LOGIN_FLOW_IN_GAME_ST2					= "LOGIN_SCREEN";
		public const string FORGOTTEN_PASS_SCREEN_ST2				= "FORGOTTEN_PASS_SCREEN";
		public const string SIGNUP_SCREEN_ST2						= "SIGNUP_SCREEN";
		public const string SERVER_LOGIN_IN_GAME_ST3				= "SERVER_LOGIN";
		public const string FACEBOOK_LOGIN_IN_GAME_ST3				= "FACEBOOK_LOGIN";
		public const string FORGOTTEN_PASSWORD_ST3					= "FORGOTTEN_PASSWORD";
		public const string SIGN_UP_ST3								= "SIGN_UP";

		public const string LEFT_MENU_PREFIX						= "";
		public const string LEFT_MENU_V								= ""; 

		public const string LEFT_MENU_ST1							= "LEFT_MENU";
		/// <summary>
		/// LEFT_MENU_ST2 and RIGHT_MENU_ST2 share the value MAIN; only the first-level value,
		/// LEFT_MENU or RIGHT_MENU, separates the two menus' main screens.
		/// </summary>
		public const string LEFT_MENU_ST2							= "MAIN";
		public const string LEFT_MENU_SETTINGS_ST2					= "SETTINGS_MENU";
		public const string LEFT_MENU_ST3							= "";
		public const string LEFT_MENU_RULES_ST3						= "RULES";
		public const string LEFT_MENU_SHOP_ST3						= "SHOP";
		public const string LEFT_MENU_SHARE_ST3						= "SHARE";
		public const string LEFT_MENU_SCREENSHOT_ST3				= "SCREENSHOT";
		public const string LEFT_MENU_PROFILE_ST3					= "PROFILE";
		public const string LEFT_MENU_SETTINGS_ST3					= "SETTINGS";
		public const string LEFT_MENU_FACEBOOK_CONNECT_ST3			= "FACEBOOK_CONNECT";
		public const string LEFT_MENU_LOGOUT_ST3					= "LOGOUT";
		public const string LEFT_MENU_SOUND_EFFECTS_ST3				= "SOUND_EFFECTS";
		public const string LEFT_MENU_MUSIC_ST3						= "MUSIC";
		public const string LEFT_MENU_COLOR_DECK_ST3				= "COLOR_DECK";
		public const string LEFT_MENU_HELP_ST3						= "HELP";
		public const string LEFT_MENU_RATE_ST3						= "RATE";
		public const string LEFT_MENU_LANGUAGES_ST3					= "LANGUAGES";

		public const string RIGHT_MENU_PREFIX						= "";
		public const string RIGHT_MENU_V							= "";

		public const string RIGHT_MENU_ST1							= "RIGHT_MENU";
		public const string RIGHT_MENU_ST2							= "MAIN";
		public const string RIGHT_MENU_BUDDIES_ST2					= "BUDDIES";								
		public const string RIGHT_MENU_INVITES_ST2					= "INVITES";
		public const string RIGHT_MENU_SEARCH_ST2					= "SEARCH";
		public const string RIGHT_MENU_SETTLE_ST2					= "SETTLE";
		public const string RIGHT_MENU_ADD_FACEBOOK_FRIEND_ST2		= "ADD_FACEBOOK_FRIEND";
		/// <summary>
		/// PROFILE is also the value of LEFT_MENU_PROFILE_ST3, but here it is named as an event
		/// rather than a subtype.
		/// </summary>
		public const string RIGHT_MENU_PROFILE_EVENT_NAME			= "PROFILE";
		public const string RIGHT_MENU_BUDDY_ADDED_EVENT_NAME		= "BUDDY_ADDED";

		public const string CREATE_GAME_PREFIX						= "";
		public const string CREATE_GAME_V							= "";

		/// <summary>
		/// Create-game reporting sits under MAIN_WINDOW as its first subtype level rather than a
		/// value of its own.
		/// </summary>
		public const string CREATE_GAME_ST1							= "MAIN_WINDOW";
		public const string CREATE_GAME_ST2							= "CREATE_GAME";

		/// <summary>
		/// Purchases have three second-level values, RECEIVED_DIAMONDS, FIRST_ORDER and NEXT_ORDER,
		/// with BOUGHT and CANCELED as event names.
		/// </summary>
		public const string PURCHASES_ST1							= "PURCHASES";
		public const string PURCHASES_ST2							= "RECEIVED_DIAMONDS";
		public const string FIRST_ORDER_ST2							= "FIRST_ORDER";
		public const string NEXT_ORDER_ST2							= "NEXT_ORDER";
		public const string BOUGHT_EVENT_NAME						= "BOUGHT";							
		public const string CANCELED_EVENT_CANCELED					= "CANCELED";

		/// <summary>
		/// Play-game events use PLAY_GAME as the first level; the GAME_WINDOW values that follow
		/// form a separate first level with their own second-level values.
		/// </summary>
		public const string PLAY_GAME_PREFIX						= "";								
		public const string PLAY_GAME_ST1							= "PLAY_GAME";
		public const string ROUND_START_EVENT_NAME					= "ROUND_START";
		public const string ROUND_END_EVENT_NAME					= "ROUND_END";
		public const string RECEIVED_CARDS_EVENT_NAME				= "RECEIVED_CARDS";
		public const string GAME_OVER_EVENT_NAME					= "GAME_OVER"; 
		public const string GAME_WINDOW_ST1							= "GAME_WINDOW";
		public const string LEAVE_GAME_ST2							= "LEAVE_GAME";
		public const string EXIT_GAME_ST2							= "EXIT_GAME";
		public const string NEXT_TABLE_ST2							= "NEXT_TABLE";
		public const string PREVIEW_ST2								= "PREVIEW";
		
		public const string APPLICATION_ST1							= "APPLICATION";
		public const string APPLICATION_V							= "";
		public const string SUSPENDED_EVENT_NAME					= "SUSPENDED";
		public const string RESUMED_EVENT_NAME						= "RESUMED";

		/// <summary>
		/// INSTALL and REGISTRATION are event names; IA is the only first-level value declared near
		/// them.
		/// </summary>
		public const string IA_ST1									= "IA";
		public const string INSTALL_EVENT_NAME						= "INSTALL";

		public const string REGISTRATION_EVENT_NAME					= "REGISTRATION";

		public const string SCREEN_SHOT_ST1							= "SCREEN_SHOT";

		/// <summary>
		/// Generic values not tied to one screen: OPEN, CLOSE, CLICK, ACCEPT and DECLINED are named
		/// as events, while ERROR, SUCCESS and CANCEL are named as third-level values.
		/// </summary>
		public const string ERROR_ST3								= "ERROR";
		public const string SUCCESS_ST3								= "SUCCESS";
		public const string OPEN_EVENT_NAME							= "OPEN";
		public const string CLOSE_EVENT_NAME						= "CLOSE";
		public const string CLICK_EVENT_NAME						= "CLICK";
		public const string ACCEPT_EVENT_NAME						= "ACCEPT";
		public const string DECLINED_EVENT_NAME						= "DECLINED";
		public const string CANCEL_ST3								= "CANCEL";

	}
}

using Sfs2X.Logging;
using Sfs2X.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Engine.Wrapper
{
    public partial class ErrorWrapper
    {
        /// <summary>
        /// Negative values are client-side states; 0 to 42 follow the Sfs2X error-code numbering;
        /// 100 and up are game-server codes; 1000 and up are raised by local input checks.
        /// </summary>
        public enum ErrCode
        {
            // Request timed out
            TIMEOUT = -2, // 0xFFFFFFFE
            // No errors
            NO_ERROR = -1, // 0xFFFFFFFF
            /// <summary>
            ///  Login errors
            /// </summary>
            // Login request format incorrect, API version needs to be specified during the login request
            API_OBSOLETE = 0, // 0x00000000
            // Login zone does not exist on the server
            ZONE_NOT_EXIST = 1, // 0x00000001
            // Login user name contains illegal characters or is too long
            USER_NAME_NOT_RECOGNIZED = 2, // 0x00000002
            // Login password incorrect for a username already present on the server
            WRONG_PASSWORD = 3, // 0x00000003
            // Login user is banned
            USER_IS_BANNED = 4, // 0x00000004
            // loging zone is full
            ZONE_IS_FULL = 5, // 0x00000005
            USER_ALREDY_LOGGED = 6, // 0x00000006
            SERVER_IS_FULL = 7, // 0x00000007
            ZONE_INACTIVE = 8, // 0x00000008
            USER_NAME_BAD_WORDS = 9, // 0x00000009
            GUESTS_NOT_ALLOWED_IN_ZONE = 10, // 0x0000000A
            IP_BANNED = 11, // 0x0000000B
            /// <summary>
            ///  Room errors
            /// </summary>
            ROOM_NAME_ALREADY_EXIST = 12, // 0x0000000C
            // Group name not registered on the server_side configuration file (cannot create room)
            GROUP_NOT_AVALIABLE = 13, // 0x0000000D
            // Proposed Room name is not between the set limits
            ROOM_NAME_BAD_NAME_LENGTH = 14, // 0x0000000E
            // Room name contains Blacklisted words
            ROOM_NAME_BAD_WORDS = 15, // 0x0000000F
            // No more room for this zone can be created
            ROOM_ZONE_IS_FULL = 16, // 0x00000010
            // Max of room a client can create has been reached, check configuration file
            ROOM_LIMIT_REACHED = 17, // 0x00000011
            // Room creation has wrong parameters
            ROOM_WRONG_PARAM = 18, // 0x00000012
            ROOM_USER_ALREADY_JOINED = 19, // 0x00000013
            ROOM_IS_FULL = 20, // 0x00000014
            ROOM_WRONG_PASSWORD = 21, // 0x00000015
            ROOM_NOT_EXIST = 22, // 0x00000016
            ROOM_IS_LOCKED = 23, // 0x00000017
            /// <summary>
            ///  Group errors
            /// </summary>
            // Group already subscribed
            GROUP_ALREDY_SUBSCRIBED = 24, // 0x00000018
            // Group does not exist, at subscription request
            GROUP_NOT_EXIST_ON_SUBSCRIBE = 25, // 0x00000019
            // Group not subscribed, at unsubscription request
            GROUP_NOT_SUBSCRIBED = 26, // 0x0000001A
            // Proposed group does not exist, at unsubscription request
            GROUP_NOT_EXIST_ON_UNSUBSCRIBE = 27, // 0x0000001B
            // Generic Error (use it for test purpose or to signal a non ordinary error)
            GENERIC = 28, // 0x0000001C
            /// <summary>
            ///  Room errors
            /// </summary>
            // Room permission errors, client tried to change settings of a room it was not authorized to. (Renaming, Changing limits etc.)
            ROOM_PERMISION_CANNOT_RENAME = 29, // 0x0000001D
            ROOM_PERMISION_CANNOT_CHANGE_PASSWORD = 30, // 0x0000001E
            ROOM_PERMISION_CANNOT_CHANGE_CAPACITY = 31, // 0x0000001F
            /// <summary>
            ///  Game API errors
            /// </summary>
            USER_SWITCH_NO_PLAYER_SLOTS = 32, // 0x00000020
            USER_SWITCH_NO_SPECTATOR_SLOTS = 33, // 0x00000021
            USER_SWITCH_ROOM_NOT_GAME = 34, // 0x00000022
            USER_SWITCH_ROOM_NOT_JOINED = 35, // 0x00000023
            /// <summary>
            ///  Buddy Handler errors
            /// </summary>
            BUDDY_NO_BUDDY_LIST = 36, // 0x00000024
            BUDDY_LIST_IS_FULL = 37, // 0x00000025
            BUDDY_CANNT_BLOCK = 38, // 0x00000026
            BUDDY_LIMIT_REACHED = 39, // 0x00000027
            GAME_ACCESS_DENIDED = 40, // 0x00000028
            /// <summary>
            ///  Rooms errors
            /// </summary>
            ROOMS_NOT_FOUND = 41, // 0x00000029
            INVALID_INVATION = 42, // 0x0000002A

            INTERNAL_SERVER_ERROR = 100,
            DUPLICATE_USER_NAME = 101,
            DUPLICATE_USER_EMAIL = 102,
            BAD_USER_NAME = 103,
            BAD_USER_EMAIL = 104,
            FB_ALREADY_BINDED = 106,
            FB_BAD_USERNAME = 107,
            BAD_FINDUSER_PATTERN = 108,
            USER_HAS_NOT_PROFILE = 109,
            NO_SUCH_USER_ID = 110,
            WRONG_USER_NAME = 111,
            MSG_GUEST_NOT_ALLOWED = 112,

            NO_GAME_SLOT_AVAILABLE = 114,
            NO_SUCH_ROOM_ID = 115,
            INVITATION_WRONG_ROOM = 116,
            INVITATION_WRONG_INVITEE = 117,
            INVITATION_WRONG_ID = 118,
            NO_SUCH_INVITATION = 119,
            INVITATION_STORAGE_ERROR = 120,

            BANKING_NO_SUCH_FEATURE = 121, // "BANKING_NO_SUCH_FEATURE"
            BANKING_NOT_ENOUGH_FONDS = 122, // "BANKING_NOT_ENOUGH_FONDS"
            BANKING_APS_BAD_PRODUCTID = 123, // "BANKING_APS_BAD_PRODUCTID"
            BANKING_APS_WRONG_PRODUCTID = 124, // "BANKING_APS_WRONG_PRODUCTID"
            BANKING_APS_BAD_TRANSACTIONID = 125, // BANKING_APS_BAD_TRANSACTIONID
            BANKING_PURCHASE_QTY_EXCEED = 126, // BANKING_PURCHASE_QTY_EXCEED

            NO_SUCH_SETTLESCOREOFFER = 130, // "NO_SUCH_SETTLESCOREOFFER"
            SETTLESCOREOFFER_ALREADY_SENT = 131, // "SETTLESCOREOFFER_ALREADY_SENT"

            SETTINGS_NOT_VALID = 153,

            // bad params errors
            PASSWORD_IS_EMPTY = 1000,
            USER_NAME_IS_EMPTY = 1001,
            INCORECT_USER = 1002,
            USER_IS_EMPTY = 1003,
            EMAIL_IS_EMPTY = 1004,
            WRONG_CONFIRM_PASSWORD = 1005,
            CONFIRM_PASSWORD_IS_EMPTY = 1006,
            CONFIRM_PASSWORD_IS_NOT_EQUALS_PASSWORD = 1007,
            ROOM_IS_NULL = 1008,
        }
    }


    public partial class ErrorWrapper
    {
        protected ErrCode m_errorCode;

        protected string m_errorMessage;

        /// <summary>
        /// Per-instance handlers keyed by code; Dictionary.Add throws if the same code is
        /// registered twice.
        /// </summary>
        protected Dictionary<ErrCode, CallbackWrapper.DelNoParam> m_mapHandler
            = new Dictionary<ErrCode, CallbackWrapper.DelNoParam>();

        /// <summary>
        /// Field initializer runs before every constructor, so building any ErrorWrapper needs
        /// NetworkEngine.Instance to exist.
        /// </summary>
        Logger log = new Logger(NetworkEngine.Instance.SFServer);

        /// <summary>
        /// Only the parameterless constructor skips the global error hook; it is the success value
        /// handed to callbacks.
        /// </summary>
        public ErrorWrapper()
        {
            m_errorCode = ErrCode.NO_ERROR;
        }

        public ErrorWrapper(int errorCode)
        {
            m_errorCode = (ErrCode) errorCode;

            try
            {
                // The Sfs2X lookup can throw for codes it has no text for, such as the client-only
                // ones at 100 and above; the catch keeps construction from failing.
                m_errorMessage = SFSErrorCodes.GetErrorMessage(errorCode, log, null);
            }
            catch
            {
                m_errorMessage = "text description not found";
            }

            // Every error-carrying constructor reports its code globally, including NO_ERROR or
            // TIMEOUT if those are passed explicitly.
            Wrapper.Instance.CallGlobalErrorHandling(m_errorCode);
        }

        public ErrorWrapper(ErrCode errorCode)
        {
            m_errorCode = errorCode;

            try
            {
                m_errorMessage = SFSErrorCodes.GetErrorMessage((int) errorCode, log, null);
            }
            catch
            {
                m_errorMessage = "text description not found";
            }

            Wrapper.Instance.CallGlobalErrorHandling(m_errorCode);
        }

        /// <summary>
        /// With an explicit message no lookup is made, so the given text is kept as is, null
        /// included.
        /// </summary>
        public ErrorWrapper(int errorCode, string errorMessage)
        {
            m_errorCode = (ErrCode) errorCode;
            m_errorMessage = errorMessage;

            Wrapper.Instance.CallGlobalErrorHandling(m_errorCode);
        }

        public ErrorWrapper(ErrCode errorCode, string errorMessage)
        {
            m_errorCode = errorCode;
            m_errorMessage = errorMessage;

            Wrapper.Instance.CallGlobalErrorHandling(m_errorCode);
        }

        /// <summary>
        /// The params fill placeholders in the server's message template for this code.
        /// </summary>
        public ErrorWrapper(int errorCode, string[] param)
        {
            m_errorCode = (ErrCode)errorCode;

            try
            {
                m_errorMessage = SFSErrorCodes.GetErrorMessage(errorCode, log, param);
            }
            catch
            {
                m_errorMessage = "text description not found";
            }

            Wrapper.Instance.CallGlobalErrorHandling(m_errorCode);
        }

        public ErrCode ERROR_CODE
        {
            get { return m_errorCode; }
        }

        /// <summary>
        /// Register handlers before calling ProcessErrorHandling; a code added twice throws.
        /// </summary>
        public void AddErrorHandler(ErrCode errorCode, CallbackWrapper.DelNoParam callback)
        {
            m_mapHandler.Add(errorCode, callback);
        }

        /// <summary>
        /// Invokes at most one handler, the one matching this instance's code; with no match it
        /// does nothing.
        /// </summary>
        public void ProcessErrorHandling()
        {
            CallbackWrapper.DelNoParam callback;
            if (m_mapHandler.TryGetValue(m_errorCode, out callback))
            {
                // The handler gets a new wrapper whose message is the enum name, and building it
                // fires the global error hook a second time.
                callback(new ErrorWrapper(m_errorCode, m_errorCode.ToString()));
                return;
            }
        }

        /// <summary>
        /// True only for NO_ERROR; TIMEOUT is negative but still counts as a failure.
        /// </summary>
        public bool IsSuccess
        {
            get { return m_errorCode == ErrCode.NO_ERROR; }
        }

        public string ErrorMessage
        {
            get
            {
                // Never returns null: a missing message becomes an empty string.
                string errorMessage = string.Empty;

                if (m_errorMessage != null)
                    errorMessage = m_errorMessage;

                // error message possible edit
                {
                    var errCode = ERROR_CODE;
                    // This one code always shows localized text, replacing whatever the server or
                    // constructor supplied.
                    if (errCode == ErrCode.BANKING_NOT_ENOUGH_FONDS)
                    {
                        errorMessage = Localization.instance.Get("NOT_ENOUGHT_FOUNDS");
                    }
                }

                return errorMessage;
            }
        }
    }
}

// Stand-in for the game's server (SmartFoxServer 2X zone "OFC" with its extension): the records it keeps.
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    // The codes the client's ErrorWrapper.ErrCode knows; the name is sent as the "error" text.
    internal enum Err
    {
        ZONE_NOT_EXIST = 1,
        USER_NAME_NOT_RECOGNIZED = 2,
        WRONG_PASSWORD = 3,
        USER_ALREDY_LOGGED = 6,
        ROOM_NAME_ALREADY_EXIST = 12,
        ROOM_NOT_EXIST = 22,
        BUDDY_CANNT_BLOCK = 38,
        GAME_ACCESS_DENIDED = 40,
        DUPLICATE_USER_NAME = 101,
        DUPLICATE_USER_EMAIL = 102,
        BAD_USER_NAME = 103,
        BAD_USER_EMAIL = 104,
        FB_ALREADY_BINDED = 106,
        BAD_FINDUSER_PATTERN = 108,
        NO_SUCH_USER_ID = 110,
        WRONG_USER_NAME = 111,
        MSG_GUEST_NOT_ALLOWED = 112,
        NO_GAME_SLOT_AVAILABLE = 114,
        NO_SUCH_ROOM_ID = 115,
        INVITATION_WRONG_INVITEE = 117,
        NO_SUCH_INVITATION = 119,
        BANKING_NO_SUCH_FEATURE = 121,
        BANKING_NOT_ENOUGH_FONDS = 122,
        BANKING_APS_BAD_PRODUCTID = 123,
        BANKING_APS_BAD_TRANSACTIONID = 125,
        BANKING_PURCHASE_QTY_EXCEED = 126,
        SETTINGS_NOT_VALID = 153,
    }

    internal class Account
    {
        public int Id;
        public string Name;
        public string DisplayName;
        public string PasswordHash = string.Empty;
        public string Email = string.Empty;
        public bool IsGuest;
        public string FacebookToken;
        public readonly List<string> Buddies = new List<string>();
        public readonly HashSet<string> Blocked = new HashSet<string>();
        // Buddy variables in the order they were first set; values are the server's own copies.
        public readonly List<KeyValuePair<string, object>> Variables = new List<KeyValuePair<string, object>>();
        public long Diamonds;
        public readonly HashSet<string> Features = new HashSet<string>();
        public int ExtraSlots;
    }

    // A logged-in session.
    internal class Player
    {
        public ServerSession Session;
        public Account Account;
        public readonly List<GameRoom> Joined = new List<GameRoom>();

        public string Name => Account.Name;
    }

    internal class Seat
    {
        public string Name;
        public int Id;
    }

    internal class GameRoom
    {
        public int Id;
        public string Name;
        public long Number;
        public string Creator;
        public long Created;
        public long LastChange;
        public ISFSObject Settings = new SFSObject();
        public readonly List<Seat> Seats = new List<Seat>();
        public bool Started;
        public bool Finished;
        public long FinishedAt;
        // Accounts the game belongs to (creator, accepted invitees, joiners), until they surrender.
        public readonly HashSet<string> Members = new HashSet<string>();
        [JsonIgnore]
        public readonly List<Player> Joined = new List<Player>();
        public readonly HashSet<string> Ready = new HashSet<string>();
        public readonly HashSet<string> ReadyContinue = new HashSet<string>();
        public readonly HashSet<string> Surrendered = new HashSet<string>();
        public readonly Dictionary<string, long> LastAction = new Dictionary<string, long>();
        public readonly List<ChatMessage> Chat = new List<ChatMessage>();
    }

    internal class ChatMessage
    {
        public string Id;
        public string Sender;
        public string SenderDisplay;
        public long Time;
        public string Text;
        public readonly HashSet<string> ReadBy = new HashSet<string>();
    }

    internal class Invitation
    {
        public long Dbid;
        public string Inviter;
        public string Invitee;
        public GameRoom Room;
    }

    internal class SettleOffer
    {
        public long Dbid;
        public string From;
        public string To;
    }

    internal class StoreEntry
    {
        public string Name;
        public string Title;
        public int Price;
        public int Flag;
        // The user.ftrs key it unlocks, "slot" for a game slot, null for a feature switch (not for sale).
        public string Feature;

        public StoreEntry(string name, string title, int price, int flag, string feature)
        {
            Name = name;
            Title = title;
            Price = price;
            Flag = flag;
            Feature = feature;
        }
    }

    internal static class Catalogue
    {
        public const int SwitchOff = 100;
        public const int SwitchOn = 101;

        // Item names the client uses, prices in diamonds; SW_* are the feature switches ManagerFeatures reads.
        public static readonly StoreEntry[] Items =
        {
            new StoreEntry("INAPP_UPGRADE_PREMIUMPACK", "Premium pack", 500, 0, "premium"),
            new StoreEntry("INAPP_UPGRADE_FOURCOLORDECK", "Four-colour deck", 50, 0, "fourcolordesk"),
            new StoreEntry("INAPP_UPGRADE_ALLINDECK", "All-in deck", 50, 0, "allindesk"),
            new StoreEntry("INAPP_UPGRADE_FELTCOLOR", "Felt colours", 50, 0, "feltcolor"),
            new StoreEntry("INAPP_UPGRADE_OPPONENTSTAT", "Opponent statistics", 100, 0, "oppstat"),
            new StoreEntry("INAPP_UPGRADE_THREEFOURPLAYERS", "3-4 player tables", 200, 0, "threefourhanded"),
            new StoreEntry("INAPP_UPGRADE_PINEAPPLE", "Pineapple", 100, 0, "pineapple"),
            new StoreEntry("INAPP_UPGRADE_CRISSCROSS", "Criss-cross", 100, 0, "crisscross"),
            new StoreEntry("INAPP_UPGRADE_FANTASYLAND", "Fantasyland", 100, 0, "fantasyland"),
            new StoreEntry("ONEOFF_GAME_SLOT", "One more game slot", 1, 0, "slot"),
            new StoreEntry("SW_NONAME_FEATURE", "All features", 0, SwitchOn, null),
            new StoreEntry("SW_FEATURE_V1_07", "Version 1.07 features", 0, SwitchOn, null),
            new StoreEntry("SW_FB_NATIVE_INVITES", "Facebook native invites", 0, SwitchOff, null),
            new StoreEntry("SW_KONTAGENT_CALLS_ENABLED_IOS", "Analytics (iOS)", 0, SwitchOff, null),
            new StoreEntry("SW_KONTAGENT_CALLS_ENABLED_ANDROID", "Analytics (Android)", 0, SwitchOff, null),
        };

        // The boolean keys of user.ftrs.
        public static readonly string[] FeatureKeys =
        {
            "premium", "fourcolordesk", "allindesk", "feltcolor", "oppstat",
            "pineapple", "crisscross", "fantasyland", "threefourhanded",
        };

        public static StoreEntry Find(string name)
        {
            foreach (StoreEntry e in Items)
            {
                if (e.Name == name)
                {
                    return e;
                }
            }
            return null;
        }
    }

    // Deep copies of SFS values, so that no container is shared between a client and the server.
    internal static class SfsCopy
    {
        public static object Value(object v)
        {
            if (v is ISFSObject o)
            {
                return Object(o);
            }
            if (v is ISFSArray a)
            {
                return Array(a);
            }
            if (v is System.Array arr)
            {
                return arr.Clone();
            }
            return v;
        }

        public static ISFSObject Object(ISFSObject src)
        {
            SFSObject dst = new SFSObject();
            foreach (string key in src.GetKeys())
            {
                Put(dst, key, Value(src.GetClass(key)));
            }
            return dst;
        }

        // Puts v under key with the SFS type of its .NET type.
        public static void Put(ISFSObject dst, string key, object v)
        {
            switch (v)
            {
                case null: dst.PutNull(key); break;
                case bool b: dst.PutBool(key, b); break;
                case byte b: dst.PutByte(key, b); break;
                case short s: dst.PutShort(key, s); break;
                case int i: dst.PutInt(key, i); break;
                case long l: dst.PutLong(key, l); break;
                case float f: dst.PutFloat(key, f); break;
                case double d: dst.PutDouble(key, d); break;
                case string s: dst.PutUtfString(key, s); break;
                case bool[] ba: dst.PutBoolArray(key, ba); break;
                case int[] ia: dst.PutIntArray(key, ia); break;
                case long[] la: dst.PutLongArray(key, la); break;
                case string[] sa: dst.PutUtfStringArray(key, sa); break;
                case ISFSObject so: dst.PutSFSObject(key, so); break;
                case ISFSArray sa: dst.PutSFSArray(key, sa); break;
                default: dst.PutClass(key, v); break;
            }
        }

        public static ISFSArray Array(ISFSArray src)
        {
            SFSArray dst = new SFSArray();
            for (int i = 0; i < src.Size(); i++)
            {
                Add(dst, Value(src.GetClass(i)));
            }
            return dst;
        }

        public static void Add(ISFSArray dst, object v)
        {
            switch (v)
            {
                case bool b: dst.AddBool(b); break;
                case short s: dst.AddShort(s); break;
                case int n: dst.AddInt(n); break;
                case long l: dst.AddLong(l); break;
                case float f: dst.AddFloat(f); break;
                case string s: dst.AddUtfString(s); break;
                case ISFSObject so: dst.AddSFSObject(so); break;
                case ISFSArray sa: dst.AddSFSArray(sa); break;
                default: dst.AddClass(v); break;
            }
        }
    }
}

// Stand-in for SmartFoxServer 2X client API (Sfs2X.Entities*): rooms, users, buddies, buddy variables, managers.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface User
    {
        int Id { get; }
        string Name { get; }
        bool IsItMe { get; }
    }

    public class SFSUser : User
    {
        public SFSUser(int id, string name, bool isItMe = false)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }

        // SFS2X layout: [0] id (Int), [1] name (Utf), then privilege, player id and variables,
        // which are not read here.
        public static User FromSFSArray(ISFSArray sfsa, Room room = null)
        {
            // The room argument is ignored in this stub, while SFS2X uses it to record the user's
            // player id in that room.
            return new SFSUser(sfsa.GetInt(0), sfsa.GetUtfString(1));
        }

        public override string ToString()
        {
            return "[User: " + Name + ", Id: " + Id + ", isMe: " + IsItMe + "]";
        }
    }

    public interface Room
    {
        int Id { get; }
        string Name { get; }
        bool IsJoined { get; set; }
        List<User> UserList { get; }
        void AddUser(User user);
        void RemoveUser(User user);
        User GetUserByName(string name);
    }

    public class SFSRoom : Room
    {
        private readonly List<User> users = new List<User>();

        public SFSRoom(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsJoined { get; set; }

        // The room's own list, not a copy.
        public List<User> UserList => users;

        public void AddUser(User user)
        {
            if (GetUserByName(user.Name) == null)
            {
                users.Add(user);
            }
        }

        public void RemoveUser(User user)
        {
            users.RemoveAll(u => u.Name == user.Name);
        }

        public User GetUserByName(string name)
        {
            return users.Find(u => u.Name == name);
        }

        // SFS2X layout: [0] id (Int), [1] name (Utf), then group id, isGame, isHidden, ...,
        // which are not read here.
        public static Room FromSFSArray(ISFSArray sfsa)
        {
            return new SFSRoom(sfsa.GetInt(0), sfsa.GetUtfString(1));
        }

        public override string ToString()
        {
            return "[Room: " + Name + ", Id: " + Id + "]";
        }
    }

    public interface Buddy
    {
        int Id { get; }
        string Name { get; }
        bool IsOnline { get; set; }
        bool IsBlocked { get; set; }
        bool IsTemp { get; }
        List<BuddyVariable> Variables { get; }
        BuddyVariable GetVariable(string varName);
        void SetVariable(BuddyVariable bv);
    }

    public class SFSBuddy : Buddy
    {
        private readonly List<BuddyVariable> variables = new List<BuddyVariable>();

        // As in SFS2X a buddy with an id (not -1) counts as online until told otherwise.
        public SFSBuddy(int id, string name, bool isBlocked = false, bool isTemp = false)
        {
            Id = id;
            Name = name;
            IsBlocked = isBlocked;
            IsTemp = isTemp;
            IsOnline = id > -1;
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsOnline { get; set; }
        public bool IsBlocked { get; set; }
        public bool IsTemp { get; }
        public List<BuddyVariable> Variables => variables;

        public BuddyVariable GetVariable(string varName)
        {
            return variables.Find(v => v.Name == varName);
        }

        // Replaces the variable of the same name; a null value removes it.
        public void SetVariable(BuddyVariable bv)
        {
            variables.RemoveAll(v => v.Name == bv.Name);
            if (bv.Value != null)
            {
                variables.Add(bv);
            }
        }

        public override string ToString()
        {
            return "[Buddy: " + Name + ", id: " + Id + "]";
        }
    }
}

namespace Sfs2X.Entities.Variables
{
    public interface BuddyVariable
    {
        string Name { get; }
        object Value { get; }
        bool IsOffline { get; }
        ISFSObject GetSFSObjectValue();
    }

    public class SFSBuddyVariable : BuddyVariable
    {
        // A name starting with this prefix makes the variable persistent (kept while offline).
        public const string OFFLINE_PREFIX = "$";

        public SFSBuddyVariable(string name, object val)
        {
            Name = name;
            Value = val;
        }

        public string Name { get; }
        public object Value { get; }
        public bool IsOffline => Name.StartsWith(OFFLINE_PREFIX);

        public ISFSObject GetSFSObjectValue()
        {
            return (ISFSObject)Value;
        }
    }
}

namespace Sfs2X.Entities.Managers
{
    public class SFSRoomManager
    {
        private readonly List<Room> rooms = new List<Room>();

        public bool ContainsRoom(object idOrName)
        {
            return idOrName is int id ? GetRoomById(id) != null : GetRoomByName(idOrName as string) != null;
        }

        public Room GetRoomById(int id)
        {
            return rooms.Find(r => r.Id == id);
        }

        public Room GetRoomByName(string name)
        {
            return rooms.Find(r => r.Name == name);
        }

        public List<Room> GetJoinedRooms()
        {
            return rooms.FindAll(r => r.IsJoined);
        }

        // A room with the same id or name is replaced.
        public void AddRoom(Room room)
        {
            rooms.RemoveAll(r => r.Id == room.Id || r.Name == room.Name);
            rooms.Add(room);
        }

        public void RemoveRoom(Room room)
        {
            rooms.RemoveAll(r => r.Name == room.Name);
        }

        internal void Clear()
        {
            rooms.Clear();
        }
    }

    public class SFSBuddyManager
    {
        private readonly List<Buddy> buddies = new List<Buddy>();
        private readonly List<BuddyVariable> myVariables = new List<BuddyVariable>();

        public bool Inited { get; private set; }

        // The manager's own lists, not copies.
        public List<Buddy> BuddyList => buddies;
        public List<BuddyVariable> MyVariables => myVariables;

        public Buddy GetBuddyByName(string name)
        {
            return buddies.Find(b => b.Name == name);
        }

        public bool ContainsBuddy(string name)
        {
            return GetBuddyByName(name) != null;
        }

        public BuddyVariable GetMyVariable(string varName)
        {
            return myVariables.Find(v => v.Name == varName);
        }

        internal void Init(List<Buddy> list, List<BuddyVariable> vars)
        {
            buddies.Clear();
            myVariables.Clear();
            if (list != null)
            {
                buddies.AddRange(list);
            }
            if (vars != null)
            {
                myVariables.AddRange(vars);
            }
            Inited = true;
        }

        // A buddy of the same name is replaced.
        internal void AddBuddy(Buddy buddy)
        {
            buddies.RemoveAll(b => b.Name == buddy.Name);
            buddies.Add(buddy);
        }

        internal void RemoveBuddy(string name)
        {
            buddies.RemoveAll(b => b.Name == name);
        }

        // Replaces the variable of the same name; a null value removes it.
        internal void SetMyVariable(string varName, BuddyVariable bv)
        {
            myVariables.RemoveAll(v => v.Name == varName);
            if (bv != null && bv.Value != null)
            {
                myVariables.Add(bv);
            }
        }

        internal void Clear()
        {
            buddies.Clear();
            myVariables.Clear();
            Inited = false;
        }
    }
}

// Stand-in for SmartFoxServer 2X client API (Sfs2X.Requests*): requests holding their parameters for the server stand-in.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

// The ISFSObject a request carries is copied when the request is made, as sending would
// serialize it; the server reads the copy. Rooms and buddies are the client's own objects.
namespace Sfs2X.Requests
{
    public interface IRequest
    {
    }

    public class LoginRequest : IRequest
    {
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters = null)
        {
            UserName = userName;
            Password = password;
            ZoneName = zoneName;
            Params = parameters == null ? null : SFSObject.CopyOf(parameters);
        }

        public string UserName { get; }
        public string Password { get; }
        public string ZoneName { get; }
        public ISFSObject Params { get; }
    }

    public class LogoutRequest : IRequest
    {
    }

    public class LeaveRoomRequest : IRequest
    {
        public LeaveRoomRequest(Room room)
        {
            Room = room;
        }

        public Room Room { get; }
    }

    public class ExtensionRequest : IRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null)
        {
            Command = extCmd;
            Params = parameters == null ? new SFSObject() : SFSObject.CopyOf(parameters);
            Room = room;
        }

        public string Command { get; }
        public ISFSObject Params { get; }
        public Room Room { get; }
    }
}

namespace Sfs2X.Requests.Buddylist
{
    public class InitBuddyListRequest : IRequest
    {
    }

    public class AddBuddyRequest : IRequest
    {
        public AddBuddyRequest(string buddyName)
        {
            BuddyName = buddyName;
        }

        public string BuddyName { get; }
    }

    public class RemoveBuddyRequest : IRequest
    {
        public RemoveBuddyRequest(string buddyName)
        {
            BuddyName = buddyName;
        }

        public string BuddyName { get; }
    }

    public class BlockBuddyRequest : IRequest
    {
        public BlockBuddyRequest(string buddyName, bool blocked)
        {
            BuddyName = buddyName;
            Blocked = blocked;
        }

        public string BuddyName { get; }
        public bool Blocked { get; }
    }

    public class BuddyMessageRequest : IRequest
    {
        public BuddyMessageRequest(string message, Buddy targetBuddy, ISFSObject parameters = null)
        {
            Message = message;
            TargetBuddy = targetBuddy;
            Params = parameters == null ? null : SFSObject.CopyOf(parameters);
        }

        public string Message { get; }
        public Buddy TargetBuddy { get; }
        public ISFSObject Params { get; }
    }

    public class SetBuddyVariablesRequest : IRequest
    {
        public SetBuddyVariablesRequest(List<BuddyVariable> buddyVariables)
        {
            BuddyVariables = buddyVariables == null ? null : new List<BuddyVariable>(buddyVariables);
        }

        public List<BuddyVariable> BuddyVariables { get; }
    }
}

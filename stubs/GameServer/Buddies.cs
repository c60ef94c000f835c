// Stand-in for the game's server (SmartFoxServer 2X buddy list API): buddy lists, blocking, buddy messages and variables.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests.Buddylist;

namespace GameServer
{
    public partial class Server
    {
        // A buddy of owner's list as owner's client sees it: online state, block flag and variables.
        private Buddy MakeBuddy(Account owner, Account buddy)
        {
            bool isOnline = FindOnline(buddy.Name) != null;
            SFSBuddy b = new SFSBuddy(isOnline ? buddy.Id : -1, buddy.Name, owner.Blocked.Contains(buddy.Name), false);
            b.IsOnline = isOnline;
            foreach (KeyValuePair<string, object> v in buddy.Variables)
            {
                b.SetVariable(new SFSBuddyVariable(v.Key, SfsCopy.Value(v.Value)));
            }
            return b;
        }

        // Raised by the server after login (the client never sends InitBuddyListRequest).
        private void SendBuddyListInit(Player p)
        {
            List<Buddy> list = new List<Buddy>();
            foreach (string name in p.Account.Buddies)
            {
                Account buddy = FindAccount(name);
                if (buddy != null)
                {
                    list.Add(MakeBuddy(p.Account, buddy));
                }
            }
            List<BuddyVariable> mine = new List<BuddyVariable>();
            foreach (KeyValuePair<string, object> v in p.Account.Variables)
            {
                mine.Add(new SFSBuddyVariable(v.Key, SfsCopy.Value(v.Value)));
            }
            Send(p, SFSBuddyEvent.BUDDY_LIST_INIT, new Hashtable { { "buddyList", list }, { "myVariables", mine } });
        }

        // Tells the online users who list acc that it came online or went offline.
        private void NotifyOnlineState(Account acc)
        {
            foreach (Player q in online)
            {
                if (q.Account != acc && q.Account.Buddies.Contains(acc.Name))
                {
                    Send(q, SFSBuddyEvent.BUDDY_ONLINE_STATE_UPDATE, new Hashtable
                    {
                        { "buddy", MakeBuddy(q.Account, acc) },
                        { "isItMe", false },
                    });
                }
            }
        }

        private static void BuddyError(Player p, Err code)
        {
            Send(p, SFSBuddyEvent.BUDDY_ERROR, new Hashtable { { "errorCode", (short)code }, { "errorMessage", code.ToString() } });
        }

        private void AddBuddy(Player p, string name)
        {
            Account buddy = FindAccount(name);
            if (buddy == null || buddy == p.Account)
            {
                BuddyError(p, Err.WRONG_USER_NAME);
                return;
            }
            if (p.Account.Buddies.Contains(buddy.Name))
            {
                BuddyError(p, Err.DUPLICATE_USER_NAME);
                return;
            }
            p.Account.Buddies.Add(buddy.Name);
            Send(p, SFSBuddyEvent.BUDDY_ADD, new Hashtable { { "buddy", MakeBuddy(p.Account, buddy) } });
        }

        private void RemoveBuddy(Player p, string name)
        {
            Account buddy = FindAccount(name);
            if (buddy == null || !p.Account.Buddies.Contains(buddy.Name))
            {
                BuddyError(p, Err.WRONG_USER_NAME);
                return;
            }
            Buddy b = MakeBuddy(p.Account, buddy);
            p.Account.Buddies.Remove(buddy.Name);
            p.Account.Blocked.Remove(buddy.Name);
            Send(p, SFSBuddyEvent.BUDDY_REMOVE, new Hashtable { { "buddy", b } });
        }

        private void BlockBuddy(Player p, string name, bool blocked)
        {
            Account buddy = FindAccount(name);
            if (buddy == null || !p.Account.Buddies.Contains(buddy.Name))
            {
                BuddyError(p, Err.BUDDY_CANNT_BLOCK);
                return;
            }
            if (blocked)
            {
                p.Account.Blocked.Add(buddy.Name);
            }
            else
            {
                p.Account.Blocked.Remove(buddy.Name);
            }
            Send(p, SFSBuddyEvent.BUDDY_BLOCK, new Hashtable { { "buddy", MakeBuddy(p.Account, buddy) }, { "isItMe", false } });
        }

        // Delivered to an online buddy of the sender's list that has not blocked the sender; the
        // sender gets its own copy with isItMe = true.
        private void BuddyMessage(Player p, BuddyMessageRequest r)
        {
            Account target = FindAccount(r.TargetBuddy.Name);
            if (target == null || !p.Account.Buddies.Contains(target.Name))
            {
                BuddyError(p, Err.WRONG_USER_NAME);
                return;
            }
            ISFSObject data = r.Params ?? new SFSObject(); // Dispatch copies it for each client
            Player q = FindOnline(target.Name);
            if (q != null && !target.Blocked.Contains(p.Name))
            {
                Buddy from = target.Buddies.Contains(p.Name)
                    ? MakeBuddy(target, p.Account)
                    : new SFSBuddy(p.Account.Id, p.Name, false, true);
                Send(q, SFSBuddyEvent.BUDDY_MESSAGE, new Hashtable
                {
                    { "isItMe", false }, { "message", r.Message }, { "buddy", from }, { "data", data },
                });
            }
            Send(p, SFSBuddyEvent.BUDDY_MESSAGE, new Hashtable
            {
                { "isItMe", true }, { "message", r.Message }, { "buddy", MakeBuddy(p.Account, target) }, { "data", data },
            });
        }

        // A null value removes the variable. The owner and the online users who list it are told.
        private void SetBuddyVariables(Player p, List<BuddyVariable> vars)
        {
            if (vars == null)
            {
                return;
            }
            Account acc = p.Account;
            List<string> changed = new List<string>();
            foreach (BuddyVariable v in vars)
            {
                acc.Variables.RemoveAll(kv => kv.Key == v.Name);
                if (v.Value != null)
                {
                    acc.Variables.Add(new KeyValuePair<string, object>(v.Name, SfsCopy.Value(v.Value)));
                }
                changed.Add(v.Name);
            }
            SFSBuddy self = new SFSBuddy(acc.Id, acc.Name);
            foreach (KeyValuePair<string, object> kv in acc.Variables)
            {
                if (changed.Contains(kv.Key))
                {
                    self.SetVariable(new SFSBuddyVariable(kv.Key, SfsCopy.Value(kv.Value)));
                }
            }
            Send(p, SFSBuddyEvent.BUDDY_VARIABLES_UPDATE, new Hashtable
            {
                { "buddy", self }, { "isItMe", true }, { "changedVars", new List<string>(changed) },
            });
            foreach (Player q in online)
            {
                if (q != p && q.Account.Buddies.Contains(acc.Name))
                {
                    Send(q, SFSBuddyEvent.BUDDY_VARIABLES_UPDATE, new Hashtable
                    {
                        { "buddy", MakeBuddy(q.Account, acc) }, { "isItMe", false }, { "changedVars", new List<string>(changed) },
                    });
                }
            }
        }
    }
}

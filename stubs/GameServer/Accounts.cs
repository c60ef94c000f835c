// Stand-in for the game's server extension: accounts, profiles, statistics and the store (a billing stand-in).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Server
    {
        // The rules the client's sign-up form checks.
        private static readonly Regex UserNamePattern = new Regex("^[a-zA-Z][a-zA-Z0-9_]{2,14}$");
        private static readonly Regex EmailPattern = new Regex(@"^[a-zA-Z0-9_\.\-]+@([a-zA-Z0-9\-]+\.)+[a-zA-Z]{2,6}$");

        // ---------------------------------------------------------------- accounts

        // user.signup {username, dname, password (the client's hash), email}
        private void SignUp(Player p, ISFSObject q)
        {
            const string cmd = "user.signup";
            string name = (q.GetUtfString("username") ?? string.Empty).Trim();
            string email = (q.GetUtfString("email") ?? string.Empty).Trim();
            string dname = (q.GetUtfString("dname") ?? string.Empty).Trim();
            if (!UserNamePattern.IsMatch(name) || name == FacebookUserName)
            {
                Fail(p, cmd, q, Err.BAD_USER_NAME);
                return;
            }
            if (FindAccount(name) != null)
            {
                Fail(p, cmd, q, Err.DUPLICATE_USER_NAME);
                return;
            }
            if (!EmailPattern.IsMatch(email))
            {
                Fail(p, cmd, q, Err.BAD_USER_EMAIL);
                return;
            }
            foreach (Account a in accounts.Values)
            {
                if (string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase))
                {
                    Fail(p, cmd, q, Err.DUPLICATE_USER_EMAIL);
                    return;
                }
            }
            Account acc = NewAccount(name);
            acc.DisplayName = dname == string.Empty ? name : dname;
            acc.PasswordHash = q.GetUtfString("password") ?? string.Empty;
            acc.Email = email;
            Reply(p, cmd, q, new SFSObject());
        }

        // user.rpwd {username}: the recovery form sends the e-mail here. There is no mail here, so a
        // known e-mail (or name) is simply acknowledged.
        private void ResetPassword(Player p, ISFSObject q)
        {
            string key = q.GetUtfString("username");
            Account acc = FindAccount(key);
            foreach (Account a in accounts.Values)
            {
                if (acc == null && key != null && string.Equals(a.Email, key, StringComparison.OrdinalIgnoreCase))
                {
                    acc = a;
                }
            }
            if (acc == null || acc.IsGuest)
            {
                Fail(p, "user.rpwd", q, Err.WRONG_USER_NAME);
                return;
            }
            Reply(p, "user.rpwd", q, new SFSObject());
        }

        // user.find {name}: registered users whose name, display name or e-mail contains the text.
        private void FindUsers(Player p, ISFSObject q)
        {
            string text = (q.GetUtfString("name") ?? string.Empty).Trim();
            if (text == string.Empty)
            {
                Fail(p, "user.find", q, Err.BAD_FINDUSER_PATTERN);
                return;
            }
            SFSArray found = new SFSArray();
            foreach (Account a in accounts.Values)
            {
                if (a.IsGuest || a == p.Account)
                {
                    continue;
                }
                if (Contains(a.Name, text) || Contains(a.DisplayName, text) || Contains(a.Email, text))
                {
                    SFSObject o = new SFSObject();
                    o.PutUtfString("name", a.Name);
                    o.PutUtfString("username", a.Name);
                    o.PutUtfString("email", a.Email);
                    found.AddSFSObject(o);
                }
            }
            Reply(p, "user.find", q, WithArray("found", found));
        }

        private static bool Contains(string s, string text)
        {
            return s != null && s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static SFSObject ShortProfile(Account a)
        {
            SFSObject o = new SFSObject();
            o.PutUtfString("name", a.Name);
            o.PutUtfString("username", a.Name);
            o.PutUtfString("dname", a.DisplayName);
            return o;
        }

        // user.profile.short {name} -> profile{name, username, dname}; an unknown name gives 111 and echoes it.
        private void ProfileShort(Player p, ISFSObject q)
        {
            string name = q.GetUtfString("name");
            Account acc = FindAccount(name);
            SFSObject data = new SFSObject();
            if (acc == null)
            {
                data.PutUtfString("name", name ?? string.Empty);
                Fail(p, "user.profile.short", q, Err.WRONG_USER_NAME, data);
                return;
            }
            data.PutSFSObject("profile", ShortProfile(acc));
            Reply(p, "user.profile.short", q, data);
        }

        // user.profile.get {id | name}
        private void ProfileFull(Player p, ISFSObject q)
        {
            Account acc = null;
            if (q.ContainsKey("id"))
            {
                int id = q.GetInt("id");
                foreach (Account a in accounts.Values)
                {
                    if (a.Id == id)
                    {
                        acc = a;
                    }
                }
                if (acc == null)
                {
                    Fail(p, "user.profile.get", q, Err.NO_SUCH_USER_ID);
                    return;
                }
            }
            else if ((acc = FindAccount(q.GetUtfString("name"))) == null)
            {
                Fail(p, "user.profile.get", q, Err.WRONG_USER_NAME);
                return;
            }
            SFSObject profile = ShortProfile(acc);
            profile.PutUtfString("email", acc.Email);
            profile.PutUtfString("county", string.Empty);
            profile.PutInt("sex", 0);
            profile.PutLong("dayofbirth", 0L);
            SFSObject data = new SFSObject();
            data.PutSFSObject("profile", profile);
            Reply(p, "user.profile.get", q, data);
        }

        // user.buddy.info {names} -> info[]; no games are scored here, so the score against each is 0.
        private void BuddyInfo(Player p, ISFSObject q)
        {
            SFSArray info = new SFSArray();
            foreach (string name in q.GetUtfStringArray("names") ?? new string[0])
            {
                Account a = FindAccount(name);
                if (a == null)
                {
                    continue;
                }
                SFSObject o = ShortProfile(a);
                o.PutLong("last", 0L);
                o.PutLong("score", 0L);
                o.PutFloat("scorex", 0f);
                info.AddSFSObject(o);
            }
            Reply(p, "user.buddy.info", q, WithArray("info", info));
        }

        // user.stat {name?, gametype?} and uvst {opp, gametype?}: no table is scored here, so every count is 0.
        private void Statistics(Player p, string cmd, ISFSObject q, string name)
        {
            if (name != null && FindAccount(name) == null)
            {
                Fail(p, cmd, q, Err.WRONG_USER_NAME);
                return;
            }
            SFSObject stat = new SFSObject();
            string[] keys =
            {
                "hands", "handswon", "points", "fouled", "scoops", "scooped", "fantasylands", "royaltytotal",
                "royaltytop", "royaltymiddle", "royaltybottom", "proyaltytop", "proyaltymiddle", "proyaltybottom",
            };
            foreach (string key in keys)
            {
                stat.PutInt(key, 0);
            }
            stat.PutSFSObject("besthand", new SFSObject());
            SFSObject data = new SFSObject();
            data.PutSFSObject("stat", stat);
            Reply(p, cmd, q, data);
        }

        // user.lnkfb {accesstoken}: the token then logs in to this account.
        private void LinkFacebook(Player p, ISFSObject q)
        {
            string token = q.GetUtfString("accesstoken");
            if (p.Account.IsGuest)
            {
                Fail(p, "user.lnkfb", q, Err.MSG_GUEST_NOT_ALLOWED);
                return;
            }
            foreach (Account a in accounts.Values)
            {
                if (a != p.Account && token != null && a.FacebookToken == token)
                {
                    Fail(p, "user.lnkfb", q, Err.FB_ALREADY_BINDED);
                    return;
                }
            }
            p.Account.FacebookToken = string.IsNullOrEmpty(token) ? null : token;
            SFSObject data = new SFSObject();
            data.PutBool("res", p.Account.FacebookToken != null);
            Reply(p, "user.lnkfb", q, data);
        }

        private void HasFacebook(Player p, ISFSObject q)
        {
            SFSObject data = new SFSObject();
            data.PutBool("res", p.Account.FacebookToken != null);
            Reply(p, "user.haslnkfb", q, data);
        }

        private void TipOfTheDay(Player p, ISFSObject q)
        {
            SFSObject data = new SFSObject();
            data.PutUtfString("text", "Set your bottom hand stronger than the middle, and the middle stronger than the top.");
            Reply(p, "totd", q, data);
        }

        // ---------------------------------------------------------------- store

        // bnk.ftrs -> features[]{name, title, price, flag}
        private void StoreItems(Player p, ISFSObject q)
        {
            SFSArray features = new SFSArray();
            foreach (StoreEntry e in Catalogue.Items)
            {
                SFSObject o = new SFSObject();
                o.PutUtfString("name", e.Name);
                o.PutUtfString("title", e.Title);
                o.PutInt("price", e.Price);
                o.PutInt("flag", e.Flag);
                features.AddSFSObject(o);
            }
            Reply(p, "bnk.ftrs", q, WithArray("features", features));
        }

        // user.ftrs -> ftrs{feature flags, tables, ocptbls, scoremult.min/max}
        private void OwnedFeatures(Player p, ISFSObject q)
        {
            SFSObject ftrs = new SFSObject();
            foreach (string key in Catalogue.FeatureKeys)
            {
                ftrs.PutBool(key, p.Account.Features.Contains(key));
            }
            ftrs.PutInt("tables", BaseSlots + p.Account.ExtraSlots);
            ftrs.PutInt("ocptbls", OccupiedSlots(p.Account));
            ftrs.PutFloat("scoremult.min", 1f);
            ftrs.PutFloat("scoremult.max", 1f);
            SFSObject data = new SFSObject();
            data.PutSFSObject("ftrs", ftrs);
            Reply(p, "user.ftrs", q, data);
        }

        private void Balance(Player p, ISFSObject q)
        {
            SFSObject balance = new SFSObject();
            balance.PutLong("diamonds", p.Account.Diamonds);
            SFSObject data = new SFSObject();
            data.PutSFSObject("balance", balance);
            Reply(p, "bnk.bal", q, data);
        }

        // bnk.buy {name, qty}: paid in diamonds from the balance.
        private void Buy(Player p, ISFSObject q)
        {
            const string cmd = "bnk.buy";
            StoreEntry e = Catalogue.Find(q.GetUtfString("name"));
            if (e == null || e.Feature == null)
            {
                Fail(p, cmd, q, Err.BANKING_NO_SUCH_FEATURE);
                return;
            }
            int qty = q.ContainsKey("qty") ? q.GetInt("qty") : 1;
            bool slot = e.Feature == "slot";
            if (qty < 1 || (!slot && (qty != 1 || p.Account.Features.Contains(e.Feature))))
            {
                Fail(p, cmd, q, Err.BANKING_PURCHASE_QTY_EXCEED);
                return;
            }
            long cost = (long)e.Price * qty;
            if (p.Account.Diamonds < cost)
            {
                Fail(p, cmd, q, Err.BANKING_NOT_ENOUGH_FONDS);
                return;
            }
            p.Account.Diamonds -= cost;
            if (slot)
            {
                p.Account.ExtraSlots += qty;
            }
            else
            {
                p.Account.Features.Add(e.Feature);
            }
            Reply(p, cmd, q, new SFSObject());
        }

        // bnk.add: a real-money credit. No payment can be verified here, so it is always refused.
        private void Credit(Player p, ISFSObject q)
        {
            Fail(p, "bnk.add", q, q.ContainsKey("appstore") ? Err.BANKING_APS_BAD_TRANSACTIONID : Err.BANKING_APS_BAD_PRODUCTID);
        }
    }
}

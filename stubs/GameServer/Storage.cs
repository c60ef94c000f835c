// Stand-in for the game's server (SmartFoxServer 2X zone "OFC" with its extension): the file that keeps what it stores.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Server
    {
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate,
            Converters = { new SfsValues<object>(), new SfsValues<ISFSObject>() },
        };

        // What GameServer.json holds: accounts, games, invitations, offers and the next ids. Sessions,
        // and who is in a room now, are not kept.
        private class Stored
        {
            public List<Account> Accounts = new List<Account>();
            public List<GameRoom> Rooms = new List<GameRoom>();
            public List<Invitation> Invitations = new List<Invitation>();
            public List<SettleOffer> Offers = new List<SettleOffer>();
            public int NextAccountId, NextGuest, NextFacebook, NextRoomId;
            public long NextRoomNumber, NextDbid, NextMessageId;
        }

        private void Load()
        {
            if (!File.Exists(file))
            {
                return;
            }
            Stored s = JsonSerializer.Deserialize<Stored>(File.ReadAllText(file), Json);
            foreach (Account a in s.Accounts)
            {
                accounts[a.Name] = a;
            }
            rooms.AddRange(s.Rooms);
            foreach (Invitation inv in s.Invitations)
            {
                inv.Room = FindRoom(inv.Room.Name);
            }
            invitations.AddRange(s.Invitations);
            offers.AddRange(s.Offers);
            nextAccountId = s.NextAccountId;
            nextGuest = s.NextGuest;
            nextFacebook = s.NextFacebook;
            nextRoomId = s.NextRoomId;
            nextRoomNumber = s.NextRoomNumber;
            nextDbid = s.NextDbid;
            nextMessageId = s.NextMessageId;
        }

        private void Save()
        {
            Stored s = new Stored
            {
                Accounts = new List<Account>(accounts.Values),
                Rooms = rooms,
                Invitations = invitations,
                Offers = offers,
                NextAccountId = nextAccountId,
                NextGuest = nextGuest,
                NextFacebook = nextFacebook,
                NextRoomId = nextRoomId,
                NextRoomNumber = nextRoomNumber,
                NextDbid = nextDbid,
                NextMessageId = nextMessageId,
            };
            File.WriteAllText(file, JsonSerializer.Serialize(s, Json));
        }

        // SFS values (game settings, buddy variables) keep their type: {"System.Int32": 5}, {"object": {...}}, {"array": [...]}.
        private class SfsValues<T> : JsonConverter<T>
        {
            public override T Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
            {
                return (T)Value(JsonElement.ParseValue(ref reader));
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                Write(writer, value);
            }

            private static void Write(Utf8JsonWriter writer, object value)
            {
                writer.WriteStartObject();
                if (value is ISFSObject o)
                {
                    writer.WriteStartObject("object");
                    foreach (string key in o.GetKeys())
                    {
                        writer.WritePropertyName(key);
                        Write(writer, o.GetClass(key));
                    }
                    writer.WriteEndObject();
                }
                else if (value is ISFSArray a)
                {
                    writer.WriteStartArray("array");
                    for (int i = 0; i < a.Size(); i++)
                    {
                        Write(writer, a.GetClass(i));
                    }
                    writer.WriteEndArray();
                }
                else
                {
                    writer.WritePropertyName(value == null ? "null" : value.GetType().FullName);
                    JsonSerializer.Serialize(writer, value);
                }
                writer.WriteEndObject();
            }

            private static object Value(JsonElement e)
            {
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    switch (p.Name)
                    {
                        case "null":
                            return null;
                        case "object":
                            SFSObject o = new SFSObject();
                            foreach (JsonProperty item in p.Value.EnumerateObject())
                            {
                                SfsCopy.Put(o, item.Name, Value(item.Value));
                            }
                            return o;
                        case "array":
                            SFSArray a = new SFSArray();
                            foreach (JsonElement item in p.Value.EnumerateArray())
                            {
                                SfsCopy.Add(a, Value(item));
                            }
                            return a;
                        default:
                            return p.Value.Deserialize(Type.GetType(p.Name));
                    }
                }
                return null;
            }
        }
    }
}

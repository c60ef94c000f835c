/*
 * Hands out persistent integer ids per room name, stored in PlayerPrefs under the room name
 * itself. One shared counter key is incremented for every new id, so ids run 1, 2, 3 across all
 * rooms. Removing a room deletes only its own entry and leaves the counter alone, so a room
 * created again gets a new, higher id.
 */
using UnityEngine;

public class PlayerPrefsWorks
{
    public static int GetRoomId(string roomName)
    {
        if (PlayerPrefs.HasKey(roomName))
        {
            return PlayerPrefs.GetInt(roomName);
        }
        else
        {
            return CreateRoomId(roomName);
        }
    }

    public static void RemoveRoomId(string roomName)
    {
        if (PlayerPrefs.HasKey(roomName))
        {
            PlayerPrefs.DeleteKey(roomName);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Called directly for a name that already has an id, this overwrites it with the next counter
    /// value.
    /// </summary>
    public static int CreateRoomId(string roomName)
    {
        string roomIdKey = "KeyRoomPlayerId";

        if (PlayerPrefs.HasKey(roomIdKey))
        {

            int someint = PlayerPrefs.GetInt(roomIdKey);
            someint++;
            PlayerPrefs.SetInt(roomIdKey, someint);
            PlayerPrefs.SetInt(roomName, someint);

            PlayerPrefs.Save();
            return someint;
        }
        else
        {
            PlayerPrefs.SetInt(roomIdKey, 1);
            PlayerPrefs.SetInt(roomName, 1);
            PlayerPrefs.Save();
            return 1;
        }
    }

}

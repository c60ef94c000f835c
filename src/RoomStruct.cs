/*
 * Plain holder pairing a room's name and id with its SmartFox Room.
 */
using Sfs2X.Entities;

public class RoomStruct
{
    public string name;
    public int id;
    public Room room;
}

/*
 * Defines the two grid event delegate shapes and the EventArgs classes sent with them. Each args
 * class only stores its constructor arguments in public fields, and PackageUnlockedArgs and
 * RoomSelectedArgs carry no data at all.
 */
using System;
using UnityEngine;

namespace PELDETEC
{
    /// <summary>
    /// args defaults to null, so a handler invoked with only the sender receives null rather than
    /// EventArgs.Empty.
    /// </summary>
    public delegate void GridEvent(object sender, EventArgs args = null);
    public delegate void GridEvent<T>(object sender, T args);

    /// <summary>
    /// Carries no data, so a handler learns nothing from it beyond the sender.
    /// </summary>
    public class PackageUnlockedArgs : EventArgs { }

    public class RoomSelectedArgs : EventArgs { }

    public class TemplateSelectedArgs : EventArgs
    {
        public RoomTemplate template;
        public TemplateSelectedArgs(RoomTemplate template)
        {
            this.template = template;
        }
    }

    public class RotationArgs : EventArgs
    {
        public enum Direction { Left, Right }
        public Direction direction;
        public RotationArgs(Direction direction)
        {
            this.direction = direction;
        }
    }

    public class RoomPlacedArgs : EventArgs
    {
        public Room room;
        public RoomPlacedArgs(Room room)
        {
            this.room = room;
        }
    }

    public class FloorChangeArgs : EventArgs
    {
        public int floor;
        public Vector3 position;
        public FloorChangeArgs(int floor, Vector3 position)
        {
            this.floor = floor;
            this.position = position;
        }
    }

    public class FloorPackArgs : EventArgs
    {
        public int packID;
        public FloorPackArgs(int packID)
        {
            this.packID = packID;
        }
    }

    public class HistoryEntryArgs : EventArgs
    {
        public History.HistoryEntry entry;
        public HistoryEntryArgs(History.HistoryEntry entry)
        {
            this.entry = entry;
        }
    }

    public class DemandArgs : EventArgs
    {
        public InhabitantType inhabitantType;
        /// <summary>
        /// amount is the demand total after the change and change the signed step, as
        /// DemandController.AddDemand fills them; with no prior demand the two are equal.
        /// </summary>
        public int amount;
        public int change;
        public DemandArgs(InhabitantType inhabitantType, int amount, int change)
        {
            this.inhabitantType = inhabitantType;
            this.amount = amount;
            this.change = change;
        }
    }

    public class DateArgs : EventArgs
    {
        public int day, month, year;
        public DateArgs(int day, int month, int year)
        {
            this.day = day;
            this.month = month;
            this.year = year;
        }
    }

    public class CurrencyArgs : EventArgs
    {
        public int money, balance;
        public CurrencyArgs(int money, int balance)
        {
            this.money = money;
            this.balance = balance;
        }
    }

    public class GameModeArgs : EventArgs
    {
        public Game.GameMode mode;
        public GameModeArgs(Game.GameMode mode)
        {
            this.mode = mode;
        }
    }

    public class SpeedModeArgs : EventArgs
    {
        public TimeSystem.SpeedMode mode;
        public SpeedModeArgs(TimeSystem.SpeedMode mode)
        {
            this.mode = mode;
        }
    }
}

/*
 * Holds the current game mode in a static instance and announces mode changes. In Demolish or
 * Repair mode, a left click on a grid room demolishes or repairs that room.
 */
using UnityEngine;

namespace PELDETEC
{
    public class Game : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the static SetGameMode goes through it.
        /// </summary>
        public static Game MAIN;
        public GameMode m_GameMode;

        public enum GameMode
        {
            Normal,
            Build,
            Demolish,
            Repair,
        }

        void Awake()
        {
            MAIN = this;
        }

        public static void SetGameMode(GameMode mode)
        {
            MAIN.m_GameMode = mode;
            GridEvents.GameModeChanged.Invoke(MAIN, new GameModeArgs(MAIN.m_GameMode));
        }

        void Update()
        {
            // Normal and Build modes do nothing here; placement in Build mode is driven by
            // RoomPlacement.
            switch (m_GameMode)
            {
                case GameMode.Demolish:
                    Room room = GetRoom();

                    if (room)
                    {
                        if(Input.GetMouseButtonDown(0))
                        {
                            RoomGrid.MAIN.DemolishRoom(room);
                        }
                    }
                    break;

                case GameMode.Repair:
                    {
                        Room selectedRoom = GetRoom();

                        if (selectedRoom)
                        {
                            if (Input.GetMouseButtonDown(0))
                            {
                                selectedRoom.Repair();
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Casts a ray from the mouse into the grid and returns the room stored at the hit cell, or
        /// null when nothing is hit or the cell is empty.
        /// </summary>
        private Room GetRoom()
        {
            Vector3Int hit = Vector3Int.zero;
            if (RoomGrid.MAIN.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), ref hit))
            {
                return RoomGrid.MAIN.m_RoomArray[hit.x, hit.y, hit.z];
            }
            return null;
        }
    }
}

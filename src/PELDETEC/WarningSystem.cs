/*
 * Collects warning icons per room and per floor in two buffer pairs, through static methods that
 * act on the single MAIN instance. AddIcons and IsRoomAddedNext use the buffer at m_NextBufferID,
 * while ClearBuffer empties the one at m_SwapBufferID. SwapBuffer advances both indices, so the
 * buffer filled last becomes the swap buffer. The dictionaries are created in Start, which the
 * static methods need to have run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC
{
    public class WarningSystem : MonoBehaviour
    {
        private const int BUFFER_COUNT = 2;
        public static WarningSystem MAIN = null;

        private int m_SwapBufferID = 0;
        private Dictionary<Room, List<Texture>>[] m_IconsByRoom = new Dictionary<Room, List<Texture>>[BUFFER_COUNT];
        private Dictionary<int, List<Texture>>[] m_IconsByFloor = new Dictionary<int, List<Texture>>[BUFFER_COUNT];
        /// <summary>
        /// Starts at 1 to match (0 + 1) % 2, keeping it one ahead of m_SwapBufferID as SwapBuffer
        /// does.
        /// </summary>
        private int m_NextBufferID = 1;

        private void Awake()
        {
            MAIN = this;
        }
        void Start()
        {
            for(int i = 0 ; i < BUFFER_COUNT ; ++i)
            {
                m_IconsByRoom[i] = new Dictionary<Room, List<Texture>>();
                m_IconsByFloor[i] = new Dictionary<int, List<Texture>>();
            }
        }

        public static void ClearBuffer()
        {
            MAIN.m_IconsByRoom[MAIN.m_SwapBufferID].Clear();
            MAIN.m_IconsByFloor[MAIN.m_SwapBufferID].Clear();
        }

        public static void SwapBuffer()
        {
            // E.g. swap 0 and next 1 become swap 1 and next 0.
            MAIN.m_SwapBufferID = (MAIN.m_SwapBufferID + 1) % BUFFER_COUNT;
            MAIN.m_NextBufferID = (MAIN.m_SwapBufferID + 1) % BUFFER_COUNT;
        }

        public static bool IsRoomAddedNext(Room room)
        {
            if(room != null && MAIN != null)
            {
                return MAIN.m_IconsByRoom[MAIN.m_NextBufferID].ContainsKey(room);
            }

            // Returns true when the room or MAIN is null, as if the room were already added.
            return true;
        }
        public static void AddIcons(Room room, int floor, params Texture[] icons)
        {
            if(!MAIN.m_IconsByRoom[MAIN.m_NextBufferID].ContainsKey(room))
            {
                MAIN.m_IconsByRoom[MAIN.m_NextBufferID].Add(room, new List<Texture>());
            }

            if(!MAIN.m_IconsByFloor[MAIN.m_NextBufferID].ContainsKey(floor))
            {
                MAIN.m_IconsByFloor[MAIN.m_NextBufferID].Add(floor, new List<Texture>());
            }

            // The same icons go to both the room's and the floor's list; repeated calls append
            // duplicates.
            MAIN.m_IconsByRoom[MAIN.m_NextBufferID][room].AddRange(icons);
            MAIN.m_IconsByFloor[MAIN.m_NextBufferID][floor].AddRange(icons);
        }
    }

}

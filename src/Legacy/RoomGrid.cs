using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PELDETEC;
using PELDETEC.Collections;

namespace Legacy
{
    /// <summary>
    /// Holds the placed rooms in unit cells, cell = floor(world - transform.position). Floor 0 is
    /// the ground and holds no rooms. Effects spread, and requirements look, within a Chebyshev
    /// radius: the cube of cells at most m_Radius away on every axis.
    /// </summary>
    public class RoomGrid : MonoBehaviour
    {
        public Vector3Int m_Size;
        public int m_ActiveFloor = 1;
        public Effect m_DisplayEffect = Effect.None;
        public Material m_HighlightMaterial;

        public Array3<Room> m_RoomArray;
        public List<Room> m_RegisteredRooms = new List<Room>();

        /// <summary>
        /// Every subscriber is started as a coroutine at the end of each grid update.
        /// </summary>
        public Func<IEnumerator> OnGridUpdateEnd;

        /// <summary>
        /// The effects on each cell, one bit per Effect (see EffectBit).
        /// </summary>
        private Array3<int> m_EffectArray;
        private Vector3Int[] m_PreviewCells = new Vector3Int[0];
        private Mesh m_PreviewMesh;
        private Mesh m_EffectMesh;

        private void Awake()
        {
            m_RoomArray = new Array3<Room>(m_Size.x, m_Size.y, m_Size.z);
            m_EffectArray = new Array3<int>(m_Size.x, m_Size.y, m_Size.z);
            m_PreviewMesh = new Mesh();
            m_EffectMesh = new Mesh();
        }

        private void Start()
        {
            UpdateGrid();
        }

        private void Update()
        {
            if (m_PreviewCells.Length > 0)
            {
                Graphics.DrawMesh(m_PreviewMesh, transform.position, Quaternion.identity, m_HighlightMaterial, 0);
            }

            if (m_DisplayEffect != Effect.None)
            {
                List<Vector3Int> cells = new List<Vector3Int>();
                for (int x = 0; x < m_Size.x; x++)
                {
                    for (int y = 0; y < m_Size.y; y++)
                    {
                        for (int z = 0; z < m_Size.z; z++)
                        {
                            if ((m_EffectArray[x, y, z] & EffectBit(m_DisplayEffect)) != 0)
                            {
                                cells.Add(new Vector3Int(x, y, z));
                            }
                        }
                    }
                }
                GridMesh.CalculateHighlightGrid(ref m_EffectMesh, new GridMesh.GridInfo(cells.ToArray(), Color.green));
                Graphics.DrawMesh(m_EffectMesh, transform.position, Quaternion.identity, m_HighlightMaterial, 0);
            }
        }

        /// <summary>
        /// First occupied cell along the ray, from the ground up to the active floor.
        /// </summary>
        public bool Raycast(Ray ray, ref Vector3Int hit)
        {
            ray.origin -= transform.position;
            return m_RoomArray.GridCast(ray, ref hit, Vector3Int.zero, new Vector3Int(m_Size.x - 1, m_ActiveFloor, m_Size.z - 1));
        }

        /// <summary>
        /// Highlights the cells the room would take with its root voxel in the cell at position,
        /// turned rotation degrees about y, and returns their floor fee count. Null clears the
        /// highlight.
        /// </summary>
        public int PrevisualizeRoom(Room room, Vector3 position, int rotation)
        {
            if (room == null)
            {
                m_PreviewCells = new Vector3Int[0];
                return 0;
            }

            Quaternion turn = Quaternion.Euler(0, rotation, 0);
            Vector3 origin = transform.position + ToCell(position) + new Vector3(0.5f, 0.5f, 0.5f) - turn * room.m_RootPosition;
            int floors;
            m_PreviewCells = RoomCells(room, origin, turn, out floors).ToArray();
            GridMesh.CalculateHighlightGrid(ref m_PreviewMesh, new GridMesh.GridInfo(m_PreviewCells, new Color(1f, 1f, 0f)));
            return floors;
        }

        /// <summary>
        /// Places the room where it stands. GameController has already shifted it by its rotated
        /// root, so voxel v sits in the cell holding position + rotation * (v + 0.5). Returns -1
        /// if a cell is outside the grid or taken, or if no cell rests on floor 1 or on a room.
        /// </summary>
        public int PlaceRoom(Room room)
        {
            // the dragged room has landed, its highlight goes
            m_PreviewCells = new Vector3Int[0];

            int floors;
            List<Vector3Int> cells = RoomCells(room, room.transform.position + room.transform.rotation * new Vector3(0.5f, 0.5f, 0.5f), room.transform.rotation, out floors);

            bool supported = false;
            foreach (Vector3Int cell in cells)
            {
                if (!m_RoomArray.IsInBounds(cell) || cell.y < 1 || m_RoomArray[cell.x, cell.y, cell.z] != null)
                    return -1;

                if (cell.y == 1 || m_RoomArray[cell.x, cell.y - 1, cell.z] != null)
                    supported = true;
            }
            if (!supported)
                return -1;

            foreach (Vector3Int cell in cells)
            {
                m_RoomArray[cell.x, cell.y, cell.z] = room;
            }
            m_RegisteredRooms.Add(room);
            UpdateGrid();

            return floors;
        }

        public void Demolish(Room room)
        {
            List<Vector3Int> cells = new List<Vector3Int>();
            for (int x = 0; x < m_Size.x; x++)
            {
                for (int y = 0; y < m_Size.y; y++)
                {
                    for (int z = 0; z < m_Size.z; z++)
                    {
                        if (m_RoomArray[x, y, z] == room)
                        {
                            cells.Add(new Vector3Int(x, y, z));
                        }
                    }
                }
            }

            foreach (Vector3Int cell in cells)
            {
                if (cell.y + 1 < m_Size.y && m_RoomArray[cell.x, cell.y + 1, cell.z] != null && m_RoomArray[cell.x, cell.y + 1, cell.z] != room)
                {
                    Debug.Log("Cannot demolish a room that carries another room!");
                    return;
                }
            }

            foreach (Vector3Int cell in cells)
            {
                m_RoomArray[cell.x, cell.y, cell.z] = null;
            }
            m_RegisteredRooms.Remove(room);
            Destroy(room.gameObject);
            UpdateGrid();
        }

        /// <summary>
        /// Spreads the effects of every room, sets every requirement's state, then starts the
        /// OnGridUpdateEnd subscribers.
        /// </summary>
        private void UpdateGrid()
        {
            m_EffectArray = new Array3<int>(m_Size.x, m_Size.y, m_Size.z);

            List<Vector3Int> occupied = new List<Vector3Int>();
            for (int x = 0; x < m_Size.x; x++)
            {
                for (int y = 0; y < m_Size.y; y++)
                {
                    for (int z = 0; z < m_Size.z; z++)
                    {
                        if (m_RoomArray[x, y, z] != null)
                        {
                            occupied.Add(new Vector3Int(x, y, z));
                        }
                    }
                }
            }

            foreach (Vector3Int cell in occupied)
            {
                foreach (SpreadingEffect spread in m_RoomArray[cell.x, cell.y, cell.z].m_SpreadedEffects)
                {
                    foreach (Vector3Int near in CellsAround(cell, spread.m_Radius))
                    {
                        m_EffectArray[near.x, near.y, near.z] |= EffectBit(spread.m_Effect);
                    }
                }
            }

            foreach (Room room in m_RegisteredRooms)
            {
                foreach (RoomRequirement requirement in room.m_RequiredEffect)
                {
                    requirement.m_EffectPresent = false;
                }
            }
            foreach (Vector3Int cell in occupied)
            {
                foreach (RoomRequirement requirement in m_RoomArray[cell.x, cell.y, cell.z].m_RequiredEffect)
                {
                    foreach (Vector3Int near in CellsAround(cell, requirement.m_Radius))
                    {
                        if ((m_EffectArray[near.x, near.y, near.z] & EffectBit(requirement.m_Effect)) != 0)
                            requirement.m_EffectPresent = true;
                    }
                }
            }

            if (OnGridUpdateEnd != null)
            {
                foreach (Func<IEnumerator> handler in OnGridUpdateEnd.GetInvocationList())
                {
                    StartCoroutine(handler());
                }
            }
        }

        /// <summary>
        /// The cells of the room's non-empty voxels, voxel v in the cell holding origin +
        /// rotation * v. floors is the floor fee count: the sum of the floors of the room's
        /// layers, e.g. two layers from floor 3 give 3 + 4 = 7, as GameController.TotalPrice
        /// counts.
        /// </summary>
        private List<Vector3Int> RoomCells(Room room, Vector3 origin, Quaternion rotation, out int floors)
        {
            List<Vector3Int> cells = new List<Vector3Int>();
            int baseFloor = 0;
            for (int x = 0; x < room.m_VoxelGrid.GetLength(0); x++)
            {
                for (int y = 0; y < room.m_VoxelGrid.GetLength(1); y++)
                {
                    for (int z = 0; z < room.m_VoxelGrid.GetLength(2); z++)
                    {
                        if (room.m_VoxelGrid[x, y, z].type != RoomVoxel.VoxelType.Empty)
                        {
                            Vector3Int cell = ToCell(origin + rotation * new Vector3(x, y, z));
                            // rotation only turns about y, so layer y is y floors above layer 0
                            baseFloor = cell.y - y;
                            cells.Add(cell);
                        }
                    }
                }
            }

            floors = 0;
            for (int y = 0; y < room.m_VoxelGrid.GetLength(1); y++)
            {
                floors += baseFloor + y;
            }
            return cells;
        }

        /// <summary>
        /// The cells of the grid at most radius away from center on every axis.
        /// </summary>
        private List<Vector3Int> CellsAround(Vector3Int center, int radius)
        {
            List<Vector3Int> cells = new List<Vector3Int>();
            for (int x = center.x - radius; x <= center.x + radius; x++)
            {
                for (int y = center.y - radius; y <= center.y + radius; y++)
                {
                    for (int z = center.z - radius; z <= center.z + radius; z++)
                    {
                        Vector3Int cell = new Vector3Int(x, y, z);
                        if (m_RoomArray.IsInBounds(cell))
                        {
                            cells.Add(cell);
                        }
                    }
                }
            }
            return cells;
        }

        private Vector3Int ToCell(Vector3 world)
        {
            Vector3 local = world - transform.position;
            return new Vector3Int(Mathf.FloorToInt(local.x), Mathf.FloorToInt(local.y), Mathf.FloorToInt(local.z));
        }

        private static int EffectBit(Effect effect)
        {
            return 1 << (int)effect;
        }
    }
}

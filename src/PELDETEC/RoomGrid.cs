/*
 * Owns the building's 3D grid of Room references and the effect data derived from it. Whenever no
 * pass is running, Update starts a coroutine that works over several frames. It clears the spare
 * of two effect buffers, has occupied cells send effects into it and then receive from it under a
 * fresh update token, and refreshes room caches and warning icons. Last, it swaps the spare in as
 * current and raises GridUpdated. Placement drops a rotated template onto supporting rooms before
 * RegisterRoom fills its cells, and DemolishRoom refuses rooms that hold others up. A ground
 * texture marks supported columns, and ISavable saves rooms by identifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PELDETEC.Saving;
using PELDETEC.Essentials;

namespace PELDETEC
{
    public class RoomGrid : MonoBehaviour, ISavable
    {
        /// <summary>
        /// Set by each Awake, so it points at whichever grid woke last.
        /// </summary>
        [HideInInspector] public static RoomGrid MAIN;

        [SerializeField, HideInInspector]
        public RoomArray m_RoomArray = new RoomArray(0, 0, 0);
        /// <summary>
        /// Two effect grids: one holds the last finished pass, and UpdateGridRoutine rebuilds the
        /// other.
        /// </summary>
        [SerializeField, HideInInspector]
        private IntArray[] m_EffectArrayBuffer = new IntArray[2];
        [SerializeField, HideInInspector]
        private int m_EffectArrayBufferID = 0;

        private IntArray effectArray
        {
            get { return m_EffectArrayBuffer[m_EffectArrayBufferID]; }
        }

        public Vector3Int m_Size;

        [SerializeField, HideInInspector]
        private Room m_BasicRoom;

        /// <summary>
        /// Not serialized; OnSave and OnLoad carry it through m_RegisteredRoomsSaving.
        /// </summary>
        private List<Room> m_RegisteredRooms = new List<Room>();
        [SerializeField, HideInInspector]
        private List<string> m_RegisteredRoomsSaving = new List<string>();

        [SerializeField, HideInInspector]
        private int m_ActiveFloor = 4;

        public Material m_PlacementMaterial;
        private Mesh m_PlacementGrid;

        public Material m_GroundMaterial;
        private Mesh m_GroundGrid;
        private Texture2D m_GroundTexture;

        public Vector3 offset
        {
            get
            {
                // The shift from world space into grid space. Raycast adds it to ray origins, and
                // placement meshes are drawn at its negative to map back.
                return new Vector3(m_Size.x, 0f, m_Size.z) - transform.position;
            }

        }

        #region Access methods
        public int GetFloorHeight()
        {
            // World height of the active floor: for a grid at y 2.7 on floor 4, this gives 2 + 4 =
            // 6.
            return Mathf.FloorToInt(transform.position.y) + m_ActiveFloor;
        }
        public int GetActiveFloor()
        {
            return m_ActiveFloor;
        }
        public void SetActiveFloor(int id)
        {
            // Unlike IncreaseFloor and DecreaseFloor, this stores id without clamping.
            m_ActiveFloor = id;
            GridEvents.FloorChange?.Invoke(this, new FloorChangeArgs(m_ActiveFloor, Vector3.zero));
        }
        public void IncreaseFloor()
        {
            // Clamped to 1 through m_Size.y. With m_Size.y of 8, a call on floor 8 stays on 8 but
            // still raises FloorChange.
            m_ActiveFloor = Mathf.Clamp(m_ActiveFloor + 1, 1, m_Size.y);
            GridEvents.FloorChange?.Invoke(this, new FloorChangeArgs(m_ActiveFloor, Vector3.zero));
        }
        public void DecreaseFloor()
        {
            m_ActiveFloor = Mathf.Clamp(m_ActiveFloor - 1, 1, m_Size.y);
            GridEvents.FloorChange?.Invoke(this, new FloorChangeArgs(m_ActiveFloor, Vector3.zero));
        }

        public List<Room> GetRooms()
        {
            return m_RegisteredRooms;
        }
        #endregion

        public Room BasicRoom()
        {
            // Created on first request as a component on this object; DemolishRoom refuses to
            // remove it.
            if (m_BasicRoom == null) { m_BasicRoom = gameObject.AddComponent<Room>(); }
            return m_BasicRoom;
        }

        #region ISavable
        [SerializeField, HideInInspector]
        private string m_Guid;
        /// <summary>
        /// Created once and kept as a string field, so the identity survives serialization and
        /// stays the same across calls.
        /// </summary>
        public Guid guid { get { if (string.IsNullOrEmpty(m_Guid)) { m_Guid = Guid.NewGuid().ToString(); } return new Guid(m_Guid); } }

        public int prio { get { return 1; } }

        public string OnSave()
        {
            // Saves room identities instead of references, as strings since the engine serializes no
            // Guid; OnLoad resolves them through SaveController.
            m_RegisteredRoomsSaving.Clear();
            for (int i = 0; i < m_RegisteredRooms.Count; i++)
            {
                m_RegisteredRoomsSaving.Add(m_RegisteredRooms[i].guid.ToString());
            }
            return JsonUtility.ToJson(this);
        }

        public void OnLoad(string info)
        {
            // The engine makes no new component from JSON, so the saved grid is read into this one.
            // The room list is rebuilt from the loaded m_RegisteredRoomsSaving, leaving out rooms
            // gone since.
            JsonUtility.FromJsonOverwrite(info, this);

            m_RegisteredRooms.Clear();
            for (int i = 0; i < m_RegisteredRoomsSaving.Count; i++)
            {
                Room room = (Room)SaveController.GUIDToSavable(new Guid(m_RegisteredRoomsSaving[i]));
                if (room != null) m_RegisteredRooms.Add(room);
            }
        }
        #endregion

        #region Routine
        private Coroutine m_UpdateRoutine;
        private bool m_UpdateRunning = false;
        /// <summary>
        /// Cycles from 0 to 4. EffectReciever tests it only for inequality, so wrapping from 4 back
        /// to 0 still marks a new pass.
        /// </summary>
        private int m_UpdateToken = 0;

        private void Awake()
        {
            MAIN = this;
            // Both handlers repaint the ground texture. OnDestroy unsubscribes them, so the static
            // events stop calling this grid once it is destroyed.
            GridEvents.FloorChange += OnFloorChanged;
            GridEvents.RoomPlaced += OnRoomPlaced;
        }

        private void OnDestroy()
        {
            GridEvents.FloorChange -= OnFloorChanged;
            GridEvents.RoomPlaced -= OnRoomPlaced;
        }

        private void Start()
        {
            m_PlacementGrid = new Mesh();
            m_GroundGrid = new Mesh();

            GridMesh.CalculateFullGridEven(ref m_GroundGrid, new Vector2Int(m_Size.x * 2, m_Size.z * 2));

            m_GroundTexture = new Texture2D(m_Size.x * 2, m_Size.z * 2, TextureFormat.R8, false, true);
            m_GroundTexture.filterMode = FilterMode.Point;

            Shader.SetGlobalTexture("_OA_GroundTexture", m_GroundTexture);
            UpdateGridColors(m_ActiveFloor);

            // The buffers are created here, sized like the room grid, before the first Update can
            // start a pass that writes into them.
            for (int i = 0; i < m_EffectArrayBuffer.Length; i++)
            {
                m_EffectArrayBuffer[i] = new IntArray(m_RoomArray.GetLength(0), m_RoomArray.GetLength(1), m_RoomArray.GetLength(2));
            }
        }

        private void Update()
        {
            // Starts the next pass as soon as one ends, so effects are recomputed continuously.
            if (!m_UpdateRunning)
            {
                ForceGridUpdate();
            }

            // DrawMesh renders for a single frame only, so the ground is drawn again every frame
            // at the active floor's height.
            Graphics.DrawMesh(m_GroundGrid, transform.position + new Vector3(0, m_ActiveFloor, 0), Quaternion.identity, m_GroundMaterial, 0);
        }

        private void OnFloorChanged(object sender, FloorChangeArgs args)
        {
            UpdateGridColors(m_ActiveFloor);
        }

        private void OnRoomPlaced(object sender, RoomPlacedArgs args)
        {
            UpdateGridColors(m_ActiveFloor);
        }

        private void OnRoomDemolished(object sender, RoomPlacedArgs args)
        {
            UpdateGridColors(m_ActiveFloor);
        }

        private void UpdateGridColors(int floor)
        {
            // The texture is twice m_Size in x and z. Here y walks the grid's z axis and z walks
            // the height, from the given floor down to 0.
            for (int x = 0; x < m_Size.x * 2; x++)
            {
                for (int y = 0; y < m_Size.z * 2; y++)
                {
                    // A column counts as supported if any room at or below the floor is made of
                    // matter that gives support; white marks it, and clear leaves it blank.
                    bool supported = false;
                    for (int z = floor; z >= 0; z--)
                    {
                        if (m_RoomArray[x, z, y] != null && m_RoomArray[x, z, y].m_Template.m_Matter.m_GivesSupport)
                        { supported = true; }
                    }
                    if (supported) { m_GroundTexture.SetPixel(x, y, Color.white); }
                    else { m_GroundTexture.SetPixel(x, y, Color.clear); }
                }
            }
            m_GroundTexture.Apply();
            Shader.SetGlobalTexture("_OA_GroundTexture", m_GroundTexture);
        }

        public void ForceGridUpdate()
        {
            // A pass still in progress is abandoned. The new pass clears the spare buffer again,
            // and the current buffer was never written by the old one.
            if (m_UpdateRoutine != null)
            {
                StopCoroutine(m_UpdateRoutine);
            }
            m_UpdateRoutine = StartCoroutine(UpdateGridRoutine());
        }

        public IEnumerator UpdateGridRoutine()
        {
            // Writes only into the next buffer, (id + 1) % length, which is 1 when id is 0.
            // Readers of the current buffer keep the last complete result meanwhile.
            int bufferID = (m_EffectArrayBufferID + 1) % m_EffectArrayBuffer.Length;
            IntArray bufferArray = m_EffectArrayBuffer[bufferID];

            m_UpdateRunning = true;

            float t = Time.timeSinceLevelLoad;

            // Clear buffer array
            for (int x = 0; x < bufferArray.GetLength(0); x++)
            {
                for (int y = 0; y < bufferArray.GetLength(1); y++)
                {
                    for (int z = 0; z < bufferArray.GetLength(2); z++)
                    {
                        bufferArray[x, y, z] = 0;
                    }
                }
                // Yielding after each x slice spreads the work over frames; a grid 20 cells wide
                // takes 20 frames for each stage.
                yield return null;
            }
            // Send effects
            for (int x = 0; x < m_RoomArray.GetLength(0); x++)
            {
                for (int y = 0; y < m_RoomArray.GetLength(1); y++)
                {
                    for (int z = 0; z < m_RoomArray.GetLength(2); z++)
                    {
                        if (m_RoomArray[x, y, z] != null)
                        {
                            // Every occupied cell sends, so a room spanning several cells sends
                            // once from each of them into the spare buffer.
                            m_RoomArray[x, y, z].SendEffects(new Vector3Int(x, y, z), bufferArray);
                        }
                    }
                }
                yield return null;
            }

            // All sending finishes before the token changes and receiving starts, because
            // receivers read the spare buffer that the senders fill.
            m_UpdateToken = (m_UpdateToken + 1) % 5;

            // Recieve effects
            for (int x = 0; x < m_RoomArray.GetLength(0); x++)
            {
                for (int y = 0; y < m_RoomArray.GetLength(1); y++)
                {
                    for (int z = 0; z < m_RoomArray.GetLength(2); z++)
                    {
                        if (m_RoomArray[x, y, z] != null)
                        {
                            // Receivers get the new token, which clears results left from the
                            // previous pass. All cells visited in this loop share the same token.
                            m_RoomArray[x, y, z].RecieveEffects(new Vector3Int(x, y, z), m_RoomArray, bufferArray, m_UpdateToken);
                        }
                    }
                }
                yield return null;
            }

            for (int i = 0; i < m_RegisteredRooms.Count; i++)
            {
                // Runs only after every cell has received effects for this pass.
                m_RegisteredRooms[i].UpdateCache();
                m_RegisteredRooms[i].UpdateInhabited();
            }

            for (int x = 0; x < m_RoomArray.GetLength(0); x++)
            {
                for (int y = 0; y < m_RoomArray.GetLength(1); y++)
                {
                    for (int z = 0; z < m_RoomArray.GetLength(2); z++)
                    {
                        // Icons are added only for rooms that WarningSystem.IsRoomAddedNext
                        // accepts, with y passed as the floor. SwapBuffer follows once the whole
                        // grid has been visited.
                        if (m_RoomArray[x, y, z] != null && WarningSystem.IsRoomAddedNext(m_RoomArray[x, y, z]))
                        {
                            WarningSystem.AddIcons(m_RoomArray[x, y, z], y, m_RoomArray[x, y, z].GetIcons());
                        }
                    }
                }
                yield return null;
            }
            WarningSystem.SwapBuffer();

            m_UpdateRunning = false;
            // The swap comes last, after m_UpdateRunning is cleared, and makes the rebuilt buffer
            // current. The next Update then starts another pass on the other buffer.
            m_EffectArrayBufferID = (m_EffectArrayBufferID + 1) % m_EffectArrayBuffer.Length;

            GridEvents.GridUpdated?.Invoke(this);
            Debug.Log("Time used: " + (Time.timeSinceLevelLoad - t) + "s");
        }
        #endregion

        #region Raycasting
        public bool Raycast(Ray ray, ref Vector3Int hitPosition)
        {
            // Moves the ray into grid space; the height of the cast box is capped at
            // m_ActiveFloor.
            ray.origin += offset;
            return m_RoomArray.GridCast(ray, ref hitPosition, Vector3Int.zero, new Vector3Int(m_RoomArray.GetLength(0), m_ActiveFloor, m_RoomArray.GetLength(2)));
        }

        public bool RaycastActivePlane(Ray ray, ref Vector3Int hitPosition)
        {
            ray.origin += offset;
            // Applies the same shift, but uses GridCastEmpty with a box capped one floor lower, at
            // m_ActiveFloor - 1.
            return m_RoomArray.GridCastEmpty(ray, ref hitPosition, Vector3Int.zero, new Vector3Int(m_RoomArray.GetLength(0), m_ActiveFloor - 1, m_RoomArray.GetLength(2)));
        }
        #endregion

        #region Placement
        /// <summary>
        /// Projects a template's voxels from the cursor, then drops the whole shape straight down
        /// until the first of its voxels to land sits on an existing room. It fails if no voxel has
        /// support, or if the shape would leave the grid or overlap a room.
        /// </summary>
        public bool CastValidRoomPosition(Vector3Int coordinates, Quaternion rotation, RoomTemplate room, ref Vector3Int validRoot, out Vector3Int[] validPositions, ref int floors)
        {
            // Subtracting the rotated root offset puts the template's root voxel on the cursor
            // cell.
            Vector3Int roomRoot = (rotation * room.m_RootPosition).RoundToInt();
            Vector3Int position = coordinates - roomRoot;

            List<Vector3Int> foundPositions = new List<Vector3Int>();
            for (int x = 0; x < room.m_VoxelGrid.GetLength(0); x++)
            {
                for (int y = 0; y < room.m_VoxelGrid.GetLength(1); y++)
                {
                    for (int z = 0; z < room.m_VoxelGrid.GetLength(2); z++)
                    {
                        if (room.m_VoxelGrid[x, y, z].m_Type != RoomVoxel.VoxelType.Empty)
                        {
                            // Each non-empty voxel is rotated about the template origin and
                            // rounded back onto grid cells.
                            Vector3Int rotatedOffset = (rotation * new Vector3(x, y, z)).RoundToInt();
                            Vector3Int finalPosition = position + rotatedOffset;

                            foundPositions.Add(finalPosition);
                        }
                    }
                }
            }

            int[] floorDiff = new int[foundPositions.Count];
            for (int i = 0; i < foundPositions.Count; i++)
            {
                var voxel = foundPositions[i];
                // A voxel outside the grid is ruled out like a blocked one; the bounds check after
                // the drop still refuses a shape that stays outside.
                if (!m_RoomArray.IsInBounds(voxel))
                {
                    floorDiff[i] = int.MinValue;
                    continue;
                }
                // Scans down from the voxel for the first room beneath it, and the rest height is
                // the cell just above that room. If nothing lies below, floorDiff stays 0.
                for (int y = voxel.y; y > 0; y--)
                {
                    if (m_RoomArray[voxel.x, y - 1, voxel.z] != null)
                    {
                        floorDiff[i] = y;
                        break;
                    }
                }
                // Rules out a voxel whose rest cell is taken. That happens only when the rest cell
                // is the voxel's own cell and holds a room, or when nothing lies below and cell 0
                // is occupied.
                if (m_RoomArray[voxel.x, floorDiff[i], voxel.z] != null)
                {
                    floorDiff[i] = int.MinValue;
                }
            }

            // The supported voxel with the smallest fall limits how far the shape can fall. Example:
            // a voxel at y=5 above a room at y=2 rests at 3, so diff = 2 and every voxel moves down 2.
            int restIndex = floorDiff.IndexOfMax();
            for (int i = 0; i < floorDiff.Length; i++)
            {
                if (floorDiff[i] > 0 && foundPositions[i].y - floorDiff[i] < foundPositions[restIndex].y - floorDiff[restIndex])
                    restIndex = i;
            }
            // Fails when the chosen voxel has no support: 0 means nothing lies below it, and
            // int.MinValue means it is outside the grid or blocked.
            if (floorDiff[restIndex] <= 0)
            {
                validPositions = null;
                return false;
            }

            // The fall distance is never negative, because a rest height never exceeds the voxel's
            // own height.
            int diff = foundPositions[restIndex].y - floorDiff[restIndex];

            // Every voxel moves down by the same diff. The whole shape fails if any moved voxel
            // leaves the grid or lands in an occupied cell.
            for (int i = 0; i < foundPositions.Count; i++)
            {
                var voxel = foundPositions[i];
                voxel.y -= diff;
                foundPositions[i] = voxel;
                if (!m_RoomArray.IsInBounds(foundPositions[i]))
                {
                    validPositions = null;
                    return false;
                }

                if (m_RoomArray[voxel.x, voxel.y, voxel.z] != null)
                {
                    validPositions = null;
                    return false;
                }
            }

            validPositions = foundPositions.ToArray();
            validRoot = position - new Vector3Int(0, diff, 0);
            // Sums the dropped root height of every template layer: a root at y 2 with three
            // layers gives 2 + 3 + 4 = 9.
            floors = 0;
            for (int y = 0; y < room.m_VoxelGrid.GetLength(1); y++)
            {
                floors += validRoot.y + y;
            }
            return true;
        }

        /// <summary>
        /// Expects positions from a successful CastValidRoomPosition, which checked bounds and
        /// emptiness. Cells are overwritten without checks, and a repeated call adds the room to
        /// the list again.
        /// </summary>
        public void RegisterRoom(Room room, Vector3Int[] positions)
        {
            for (int i = 0; i < positions.Length; i++)
            {
                m_RoomArray[positions[i].x, positions[i].y, positions[i].z] = room;
            }
            m_RegisteredRooms.Add(room);
        }

        public void VisualizeRoomPlacement(Vector3Int coordinates, Quaternion rotation, RoomTemplate room)
        {
            Vector3Int validRoot = Vector3Int.zero;
            Vector3Int[] validPositions;
            int floors = 0;

            // Draws nothing when the placement fails.
            if (CastValidRoomPosition(coordinates, rotation, room, ref validRoot, out validPositions, ref floors))
            {
                VisualizeRoomPlacement(validPositions);
            }
        }

        public void VisualizeRoomPlacement(Vector3Int[] positions)
        {
            List<Vector3Int> valid = new List<Vector3Int>();
            List<Vector3Int> invalid = new List<Vector3Int>();
            List<Vector3Int> validSnapped = new List<Vector3Int>();
            List<Vector3Int> invalidSnapped = new List<Vector3Int>();

            for (int i = 0; i < positions.Length; i++)
            {
                bool supported = false;
                // Counts a voxel as supported if any room lies anywhere below it in its column,
                // not only the first room the drop would hit.
                for (int y = positions[i].y; y > 0; y--)
                {
                    if (m_RoomArray[positions[i].x, y - 1, positions[i].z] != null)
                    {
                        supported = true;
                    }
                }

                if (supported)
                {
                    valid.Add(positions[i]);
                    // The snapped copies repeat each voxel flattened onto the active floor's
                    // height.
                    validSnapped.Add(new Vector3Int(positions[i].x, m_ActiveFloor, positions[i].z));
                }
                else
                {
                    invalid.Add(positions[i]);
                    invalidSnapped.Add(new Vector3Int(positions[i].x, m_ActiveFloor, positions[i].z));
                }
            }

            GridMesh.CalculateHighlightGrid(ref m_PlacementGrid, new GridMesh.GridInfo(valid.ToArray(), new Color(1f, 1f, 0f)),
                                                                 new GridMesh.GridInfo(invalid.ToArray(), Color.green),
                                                                 new GridMesh.GridInfo(validSnapped.ToArray(), Color.magenta),
                                                                 new GridMesh.GridInfo(invalidSnapped.ToArray(), Color.blue));
            // Drawn at -offset to undo the grid-space shift. Like the ground mesh, it lasts one
            // frame, so it shows only while it is called every frame.
            Graphics.DrawMesh(m_PlacementGrid, -offset, Quaternion.identity, m_PlacementMaterial, 0);
        }
        #endregion

        private void OnGUI()
        {
            List<Room> usedRooms = new List<Room>();
            for (int x = 0; x < m_RoomArray.GetLength(0); x++)
            {
                for (int z = 0; z < m_RoomArray.GetLength(2); z++)
                {
                    // Only the active floor's layer is scanned, and usedRooms makes a room that
                    // spans several cells draw its requirements only once.
                    Room room = m_RoomArray[x, m_ActiveFloor, z];
                    if (room != null && !usedRooms.Contains(room))
                    {
                        usedRooms.Add(room);
                        room.DrawRequirements();
                    }
                }
            }
        }

        #region Demolition
        public void DemolishRoom(Room room)
        {
            if (room == m_BasicRoom)
            {
                Debug.Log("Cannot demolish base room!");
                return;
            }

            bool above = false;
            List<Vector3Int> toRemove = new List<Vector3Int>();
            for (int x = 0; x < m_RoomArray.GetLength(0); x++)
            {
                for (int y = 0; y < m_RoomArray.GetLength(1); y++)
                {
                    for (int z = 0; z < m_RoomArray.GetLength(2); z++)
                    {
                        if (m_RoomArray[x, y, z] == room)
                        {
                            // Another room directly above one of the room's cells blocks
                            // demolition.
                            if (m_RoomArray.IsInBounds(new Vector3Int(x, y + 1, z)) && m_RoomArray[x, y + 1, z] != null && m_RoomArray[x, y + 1, z] != room)
                            {
                                above = true;
                            }
                            toRemove.Add(new Vector3Int(x, y, z));
                        }
                    }
                }
            }
            if (above)
            {
                Debug.Log("Cannot demolish supporting room!");
                return;
            }

            for (int i = 0; i < toRemove.Count; i++)
            {
                // Cells are cleared only after the whole scan, so a refused demolition leaves the
                // grid untouched.
                m_RoomArray[toRemove[i].x, toRemove[i].y, toRemove[i].z] = null;
            }

            m_RegisteredRooms.Remove(room);
            // Destroy takes effect at the end of the frame. The ground texture is repainted right
            // away through a direct call to OnRoomDemolished.
            Destroy(room.gameObject);
            OnRoomDemolished(this, new RoomPlacedArgs(room));
        }
        #endregion
    }
}

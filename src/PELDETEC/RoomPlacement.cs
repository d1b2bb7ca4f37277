/*
 * Drives the build-mode drag of a room. Selecting a template spawns a room that follows the mouse
 * over the grid's active plane, turns in quarter turns and may swing on an anchor. A left click
 * validates the spot, charges the cost and starts a coroutine that drops the room with a
 * squash-and-stretch bounce before registering it in the grid; a right click discards it. Input is
 * turned into GridEvents, and the handlers subscribed in Start do the work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PELDETEC.Essentials;

namespace PELDETEC
{
    public class RoomPlacement : MonoBehaviour
    {
        public static RoomPlacement MAIN;
        public bool m_Debug;
        /// <summary>
        /// Approach times for position and rotation. Each frame covers deltaTime divided by this
        /// value of the remaining gap, and 0 snaps at once; e.g. 0.1 at a 0.02 s frame covers a
        /// fifth.
        /// </summary>
        public float m_GridSnapTime = 0.1f;
        public float m_RotateTime = 0.5f;
        public bool m_Swing = true;
        public float m_SwingSlowDown = 0.95f;
        public int m_CostPerFloor = 1;
        /// <summary>
        /// Quarter turns around the vertical axis, kept in 0 to 3.
        /// </summary>
        private int m_DraggedRotation = 0;
        /// <summary>
        /// Grid cell one above the last active-plane hit; it keeps its value on frames where the
        /// ray misses.
        /// </summary>
        private Vector3Int m_HitPosition;
        /// <summary>
        /// Non-null only while a room is being dragged; Update does nothing otherwise.
        /// </summary>
        private GameObject m_DraggedRoom;
        private Transform m_SwingAnchor;

        void Awake()
        {
            MAIN = this;
        }

        void Start()
        {
            GridEvents.TemplateSelected += TemplateSelected;
            GridEvents.RoomPlacementApproved += ApprovePlacement;
            GridEvents.RoomPlacementCanceled += CanceledPlacement;
            GridEvents.RoomRotated += RotateRoom;
        }

        void OnDestroy()
        {
            GridEvents.TemplateSelected -= TemplateSelected;
            GridEvents.RoomPlacementApproved -= ApprovePlacement;
            GridEvents.RoomPlacementCanceled -= CanceledPlacement;
            GridEvents.RoomRotated -= RotateRoom;
        }

        void Update()
        {
            if(m_DraggedRoom)
            {
                RoomTemplate draggedTemplate = m_DraggedRoom.GetComponent<Room>().m_Template;
                Vector3Int hit = Vector3Int.zero;
                if (RoomGrid.MAIN.RaycastActivePlane(Camera.main.ScreenPointToRay(Input.mousePosition), ref hit))
                {
                    m_HitPosition = hit + Vector3Int.up;
                    // Floats the room three cells above the hit, less the grid offset. The
                    // template's root position is rotated and subtracted so the root lands on the
                    // cell, and the offset for the current rotation is added.
                    Vector3 targetPos = ((hit + Vector3Int.up * 3) - RoomGrid.MAIN.offset) - (Quaternion.Euler(0,m_DraggedRotation * 90,0) * draggedTemplate.m_RootPosition) + GetRotationOffset(m_DraggedRotation);
                    m_DraggedRoom.transform.position = Vector3.Lerp(m_DraggedRoom.transform.position, targetPos, m_GridSnapTime == 0 ? 1 : (Time.deltaTime / m_GridSnapTime));
                    m_DraggedRoom.transform.rotation = Quaternion.Slerp(m_DraggedRoom.transform.rotation, Quaternion.Euler(0, m_DraggedRotation * 90, 0), m_RotateTime == 0 ? 1 : (Time.deltaTime / m_RotateTime));
                }

                // The anchor is made once per drag and removed if swinging is turned off mid-drag.
                if(m_Swing)
                {
                    if (!m_SwingAnchor)
                    {
                        m_SwingAnchor = Essentials.GameObjectTool.GenerateSwingAnchor(m_DraggedRoom, m_SwingSlowDown).transform;
                    }
                }
                else if (m_SwingAnchor)
                {
                    Essentials.GameObjectTool.DegenerateSwingAnchor(m_SwingAnchor.gameObject);
                }

                // Runs even when the ray misses, using the last stored hit position.
                RoomGrid.MAIN.VisualizeRoomPlacement(m_HitPosition, Quaternion.Euler(0, m_DraggedRotation * 90, 0), draggedTemplate);

                if (Input.GetMouseButtonDown(0))
                {
                    GridEvents.RoomPlacementApproved.Invoke(this);
                }

                if (Input.GetMouseButtonDown(1))
                {
                    GridEvents.RoomPlacementCanceled.Invoke(this);
                }

                // A raises a Left turn and D a Right turn, which RotateRoom maps to +1 and -1
                // quarter turns.
                if (Input.GetKeyDown(KeyCode.A))
                {
                    GridEvents.RoomRotated.Invoke(this, new RotationArgs(RotationArgs.Direction.Left));
                }

                if (Input.GetKeyDown(KeyCode.D))
                {
                    GridEvents.RoomRotated.Invoke(this, new RotationArgs(RotationArgs.Direction.Right));
                }
            }
        }

        /// <summary>
        /// Any room already being dragged is destroyed before the new one is created.
        /// </summary>
        private void TemplateSelected(object sender, TemplateSelectedArgs args)
        {
            if (m_DraggedRoom)
            {
                Destroy(m_DraggedRoom);
            }

            m_DraggedRoom = Room.CreateInstance(args.template);
            Game.SetGameMode(Game.GameMode.Build);
        }

        /// <summary>
        /// Checks the spot, then the cost, and only then spends the money and starts the fall. An
        /// invalid spot or too little money returns early, so the mode stays Build and the drag
        /// goes on.
        /// </summary>
        private void ApprovePlacement(object sender, EventArgs args)
        {
            if (m_DraggedRoom)
            {
                RoomTemplate draggedTemplate = m_DraggedRoom.GetComponent<Room>().m_Template;
                Vector3Int cornerPos = Vector3Int.zero;
                Vector3Int[] positions;
                int levels = 0;
                if (!RoomGrid.MAIN.CastValidRoomPosition(m_HitPosition, Quaternion.Euler(0,m_DraggedRotation*90,0), draggedTemplate, ref cornerPos, out positions, ref levels))
                {
                    Dbug("Position not valid!");
                    return;
                }
                // E.g. a template cost of 10 over 3 levels with m_CostPerFloor 1 costs 13.
                int cost = CalculateCost(draggedTemplate, levels);
                if (MoneySystem.Has(cost))
                {
                    MoneySystem.Add(-cost);
                }
                else
                {
                    Dbug("Too expensive!");
                    return;
                }
                // The coroutine runs to its first yield at once and clears m_DraggedRoom, so
                // Update stops dragging before the mode turns Normal.
                StartCoroutine(RoomFalldownAnimation(m_DraggedRoom, m_SwingAnchor, m_DraggedRotation, cornerPos, positions, RegisterRoomToGrid));
            }
            Game.SetGameMode(Game.GameMode.Normal);
        }

        private void CanceledPlacement(object sender, EventArgs args)
        {
            if (m_DraggedRoom)
            {
                Destroy(m_DraggedRoom);
                m_DraggedRoom = null;
            }
            Game.SetGameMode(Game.GameMode.Normal);
        }

        private void RotateRoom(object sender, RotationArgs args)
        {
            if(args.direction == RotationArgs.Direction.Left)
            {
                // Left adds a quarter turn and Right removes one, wrapping so 3 + 1 gives 0 and 0
                // - 1 gives 3.
                m_DraggedRotation = (m_DraggedRotation + 1) % 4;
            }
            else
            {
                m_DraggedRotation = (m_DraggedRotation - 1) < 0 ? 3 : (m_DraggedRotation - 1);
            }
        }

        /// <summary>
        /// A per-rotation cell shift added to both the drag target and the final position; values
        /// outside 0 to 3 give zero.
        /// </summary>
        private Vector3Int GetRotationOffset(int value)
        {
            switch (value)
            {
                case 0:
                    return new Vector3Int(0, 0, 0);
                case 1:
                    return new Vector3Int(0, 0, 1);
                case 2:
                    return new Vector3Int(1, 0, 1);
                case 3:
                    return new Vector3Int(1, 0, 0);
            }
            return Vector3Int.zero;
        }

        private int CalculateCost( RoomTemplate room, int floors )
        {
            return room.m_Cost + m_CostPerFloor * floors;
        }

        private void RegisterRoomToGrid( Vector3Int[] positions, Room room)
        {
            RoomGrid.MAIN.RegisterRoom(room, positions);
            GridEvents.RoomPlaced.Invoke(this, new RoomPlacedArgs(room.GetComponent<Room>()));
        }

        /// <summary>
        /// Settles the swing anchor and drops the room onto target with stretch and bounce. It then
        /// snaps the room to its final transform and calls back with the cells it covers.
        /// </summary>
        IEnumerator RoomFalldownAnimation( GameObject room, Transform anchor, int rotation, Vector3 target, Vector3Int[] positions, System.Action<Vector3Int[], Room> callback )
        {
            Room roomComponent = room.GetComponent<Room>();
            RoomTemplate template = roomComponent.m_Template;
            // Converts the grid corner into a world position the same way as the drag target,
            // without the three-cell lift.
            target -= RoomGrid.MAIN.offset;
            target += GetRotationOffset(rotation);
            // Clearing these at once hands control from Update to this coroutine and lets a new
            // drag start while the fall plays.
            m_DraggedRoom = null;
            m_SwingAnchor = null;
            room.transform.rotation = Quaternion.Euler(0, 90 * rotation, 0);
            // With swinging off there is no anchor to settle.
            if (anchor)
            {
                anchor.gameObject.GetComponent<SwingAnchor>().enabled = false;

                while (Quaternion.Angle(anchor.localRotation, Quaternion.identity) > 4)
                {
                    anchor.localRotation = Quaternion.Slerp(anchor.localRotation, Quaternion.identity, Time.deltaTime * 20);
                    yield return null;
                }

                Essentials.GameObjectTool.DegenerateSwingAnchor(anchor.gameObject);
            }
            GameObject fallAnchor = Essentials.GameObjectTool.GenerateFallAnchor(room);
            float speed = 0.4f;
            float stretch = 0.4f;
            float stretchAcc = 0;
            Vector3 position, bouncePos;

            // Sound and particles start at the landing point, a quarter unit above the target
            // height, before the fall begins.
            position = new Vector3(fallAnchor.transform.position.x, target.y + 0.25f, fallAnchor.transform.position.z);

            if (template.m_PlaceSounds)
                Essentials.Audio.PlayAtPosition(template.m_PlaceSounds.GetRandom(), position, 1, 1500);
            if (template.m_PlaceParticles)
                Instantiate(template.m_PlaceParticles, position, Quaternion.identity);

            // Runs while the anchor is above the target or the stretch is still moving by more
            // than 0.01.
            while (fallAnchor.transform.position.y > target.y || Mathf.Abs(stretchAcc) > 0.01f)
            {
                // Falling: speed is a per-frame step that starts at 0.4 units and grows by
                // deltaTime each frame, so the fall speeds up.
                if(fallAnchor.transform.position.y - speed > target.y)
                {
                    Vector3 pos = fallAnchor.transform.position;
                    pos.y -= speed;
                    speed += Time.deltaTime;

                    fallAnchor.transform.position = pos;
                    stretchAcc += Time.deltaTime;
                    stretch += stretchAcc;

                    stretch = Essentials.MathExt.Tanh(stretch);
                    stretchAcc = Essentials.MathExt.Tanh(stretchAcc);

                    Vector3 scale = fallAnchor.transform.localScale;
                    // Mathf.Lerp clamps its factor to 0..1, so positive stretch only lengthens y
                    // and negative stretch only widens x and z; e.g. 0.5 gives (1, 1.5, 1) and
                    // -0.5 gives (1.5, 1, 1.5).
                    scale.y = Mathf.Lerp(1, 2, stretch);
                    scale.x = Mathf.Lerp(1, 2, -stretch);
                    scale.z = Mathf.Lerp(1, 2, -stretch);
                    fallAnchor.transform.localScale = scale;
                }
                else
                {
                    // Landed: the anchor is pinned to the target height while stretch oscillates.
                    // Each frame it is pulled back by 0.4 of itself and damped, until its change
                    // fades to 0.01 or below.
                    bouncePos = fallAnchor.transform.position;
                    bouncePos.y = target.y;
                    fallAnchor.transform.position = bouncePos;

                    stretchAcc -= stretch * 0.4f;
                    stretch += stretchAcc;

                    stretch = Essentials.MathExt.Tanh(stretch);
                    stretchAcc = Essentials.MathExt.Tanh(stretchAcc);

                    Vector3 scale = fallAnchor.transform.localScale;
                    scale.y = Mathf.Lerp(1, 2, stretch);
                    scale.x = Mathf.Lerp(1, 2, -stretch);
                    scale.z = Mathf.Lerp(1, 2, -stretch);
                    fallAnchor.transform.localScale = scale;

                    stretch *= 0.5f;
                    stretchAcc *= 0.95f;
                }

                yield return null;
            }

            // Resets the anchor's local height and scale before removing it, then places the room
            // exactly on target at unit scale.
            bouncePos = fallAnchor.transform.localPosition;
            bouncePos.y = 0;
            fallAnchor.transform.localPosition = bouncePos;
            fallAnchor.transform.localScale = Vector3.one;
            Essentials.GameObjectTool.DegenerateFallAnchor(fallAnchor);
            room.transform.position = target;
            room.transform.localScale = Vector3.one;

            // Only now is the room registered in the grid and RoomPlaced raised.
            callback(positions, roomComponent);
        }

        void Dbug(object obj)
        {
            if (m_Debug)
            {
                Debug.Log(obj);
            }
        }
    }
}

/*
 * Drives the building game. While a room prefab is held, Update snaps it under the mouse to the
 * active floor, prices it and turns it with A or D. A right click drops it, and a left release
 * starts the PlaceRoom coroutine, which animates the fall, asks the grid to place the room and
 * charges for it. With nothing held, a left click on a room opens the detail view and a right
 * click demolishes it. A month timer scaled by m_PlayMode calls MonthEnd, which adds the balance
 * that UpdateIncome computes on each grid update, raises demand, wears rooms out and notifies
 * listeners. Negative money draws the next financial injection, or reloads scene 0 once they are
 * spent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PELDETEC.Essentials;

namespace Legacy
{
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Each value is the factor Update multiplies deltaTime by for the month timer: Pause stops
        /// it and FastForward runs it eight times as fast as Play.
        /// </summary>
        public enum PlayMode { Pause = 0, Play = 1, Faster = 2, FastForward = 1 * 8 };

        public RoomGrid m_Grid;
        public DetailView m_DetailView;
        public Shader m_RoomShader;
        public GameObject m_CrashParticles;
        public SoundPackage m_CrashSounds;

        // Game
        [Header("Game")]
        public int m_Money;
        /// <summary>
        /// Used in order, one each time money drops below zero; once all are used, the next drop
        /// below zero ends the game.
        /// </summary>
        public int[] m_FinancialInjections = new int[] { 50, 100, 150 };
        private int m_NextFinancialInjections = 0;
        public int m_Balance;

        /// <summary>
        /// Seconds of scaled time per month; Update compares m_Time against this value.
        /// </summary>
        public float m_SecondsForMonths = 20;
        private float m_Time = 0;
        private uint m_Month = 0;

        public PlayMode m_PlayMode = PlayMode.Play;

        // Room stuff
        private int m_DraggedRotation = 0;
        /// <summary>
        /// The instance following the mouse; null when nothing is held. PlaceRoom clears it at
        /// once, so a new room can be picked up while an earlier one is still falling.
        /// </summary>
        private GameObject m_DraggedRoom = null;
        private Transform m_SwingAnchor = null;

        /// <summary>
        /// Rough time constant for the Lerp toward the snapped cell; 0 snaps at once. m_RotateTime
        /// works the same way for turning.
        /// </summary>
        public float m_GridSnapTime = 0.1f;

        public bool m_Swing = true;
        public float m_SwingSlowDown = 0.95f;
        public float m_RotateTime = 0.5f;

        // dodgy buffer to prevent click during UI selection to place item in game world
        private bool m_PressBuffer = false;

        /// <summary>
        /// Keyed by the hash of a renderer's shared material, so rooms that share a source material
        /// reuse one shader-swapped instance.
        /// </summary>
        private Dictionary<int, Material> m_CachedMaterials = new Dictionary<int, Material>();

        // Game Logic
        private Demand m_Demand;
        public Room m_SelectedRoom;

        public int m_CostPerFloor = 1;

        public int m_GlobalRepairCost = 25;

        // Message stuff
        public System.Action OnMonthEnd;
        public Canvas m_Canvas;
        public GameObject m_MessagePrefab;
        GUIStyle m_Label;
        /// <summary>
        /// Cost preview written in Update and drawn next to the held room in OnGUI.
        /// </summary>
        int m_CachedPrice = 0;

        // Sounds
        public AudioClip m_MoneyClip;

        /// <summary>
        /// Spawn message that floats past the screen
        /// </summary>
        /// <param name="position"></param>
        /// <param name="text"></param>
        /// <param name="color"></param>
        private void ShowMessage(Vector2 position, string text, Color color)
        {
            // Spawns the prefab under the canvas and uses the screen position as its anchored
            // position. Without a Text component, only the graphic's colour is set and the text is
            // dropped.
            GameObject message = Instantiate(m_MessagePrefab);
            message.transform.SetParent(m_Canvas.transform);
            message.transform.localRotation = Quaternion.identity;
            message.transform.localScale = Vector3.one;

            RectTransform rectTransform = message.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = Vector3.zero;
            rectTransform.anchoredPosition = position;

            Text coinText = message.GetComponent<Text>();

            if (coinText != null)
            {
                coinText.text = text;
                coinText.color = color;
            }
            else
            {
                MaskableGraphic g = message.GetComponent<MaskableGraphic>();
                g.color = color;
            }
        }

        /// <summary>
        /// Get current demand
        /// </summary>
        /// <returns></returns>
        public Demand GetDemand()
        {
            return m_Demand;
        }

        /// <summary>
        /// Set dragged room
        /// </summary>
        /// <param name="room"></param>
        public void SetDraggedRoom(GameObject room)
        {
            // Picking a new room discards any room still held.
            if (m_DraggedRoom != null)
                Destroy(m_DraggedRoom);

            // calculate actual drag position
            Vector3 pos = CastToPlane(Input.mousePosition, m_Grid.m_ActiveFloor + m_Grid.transform.position.y);

            // calculate direction
            Room r = room.GetComponent<Room>();
            // Offsets the spawn point by the room's root voxel and half a cell, so that voxel, not
            // the pivot, starts under the cursor.
            pos -= r.m_RootPosition + new Vector3(0.5f, 0, 0.5f);

            // instantiate room
            m_DraggedRoom = Instantiate(room, pos, Quaternion.identity);

            // dirty fix? Wait for everything to initialize before making the thing swing
            if (m_Swing)
                m_SwingAnchor = GameObjectTool.GenerateSwingAnchor(m_DraggedRoom, m_SwingSlowDown).transform;

            // Cleared so that the mouse release that ends the UI click which picked the room only
            // arms the buffer; the next release drops the room.
            m_PressBuffer = false;
        }

        /// <summary>
        /// Apply the shader to the materials of all renderers, reusing cached materials
        /// </summary>
        /// <param name="g"></param>
        /// <param name="shader"></param>
        private void SetShader(GameObject g, Shader shader)
        {
            foreach (Renderer r in g.GetComponentsInChildren<Renderer>())
            {
                Material[] matArr = r.materials;
                // Hashes come from sharedMaterials, so index i matches materials[i] and identical
                // source materials map to one cache key.
                List<int> hash = new List<int>();

                for (int i = 0; i < r.sharedMaterials.Length; i++)
                {
                    hash.Add(r.sharedMaterials[i].GetHashCode());
                }

                for (int i = 0; i < matArr.Length; i++)
                {
                    // hack for performance
                    if (m_CachedMaterials.ContainsKey(hash[i]))
                    {
                        matArr[i] = m_CachedMaterials[hash[i]];
                    }
                    else
                    {
                        matArr[i].shader = shader;

                        m_CachedMaterials.Add(hash[i], matArr[i]);
                    }
                }
            }
            
            Debug.Log(m_CachedMaterials.Count);
        }

        private void OnGUI()
        {
            if (m_Label == null)
            {
                // Built lazily here because GUI.skin can only be read inside OnGUI.
                m_Label = new GUIStyle(GUI.skin.GetStyle("BoldLabel"));
                m_Label.alignment = TextAnchor.MiddleCenter;
                m_Label.fontSize = 20;
                m_Label.fontStyle = FontStyle.Bold;
            }

            if (m_DraggedRoom)
            {
                Bounds bounds = m_DraggedRoom.GetMaxBounds();
                Vector3 screen = Camera.main.WorldToScreenPoint(bounds.center);

                // GUI space has its origin at the top left and screen space at the bottom left, so
                // y is flipped.
                screen.y = Screen.height - screen.y;
                GUI.Label(new Rect(screen.x-128, screen.y - 16, 256, 32), new GUIContent("-" + m_CachedPrice + "€"), m_Label);
            }
        }

        private void Update()
        {
            // check if room is held with mouse
            if (m_DraggedRoom)
            {
                // raycast from mouse to active floor
                Vector3 hitPosition = CastToPlane(Input.mousePosition, m_Grid.m_ActiveFloor + m_Grid.transform.position.y);
                Room draggedRoomComponent = m_DraggedRoom.GetComponent<Room>();

                // Snapped target: hit x and z floored to a cell and y rounded, plus 0.5 to reach
                // the cell centre, the rotated corner offset, minus the rotated root voxel, raised
                // by 1 plus the room height so it hovers. For example, a hit at (3.7, 0.2, 5.1)
                // with no rotation gives (3,0,5) + (0.5,0,0.5) − (0.5,0,0.5) = (3,0,5), then minus
                // the root and lifted.
                Vector3 snapTarget = new Vector3Int(Mathf.FloorToInt(hitPosition.x), Mathf.RoundToInt(hitPosition.y), Mathf.FloorToInt(hitPosition.z)) +
                    new Vector3(0.5f, 0, 0.5f) + 
                    m_DraggedRoom.transform.rotation * new Vector3(-0.5f, 0, -0.5f) - 
                    m_DraggedRoom.transform.rotation * draggedRoomComponent.m_RootPosition +
                    new Vector3(0, 1 + draggedRoomComponent.m_VoxelGrid.GetLength(1), 0);

                // The factor is deltaTime / m_GridSnapTime, about 0.17 per frame at 60 fps with
                // 0.1; Lerp clamps it to 1 on long frames.
                m_DraggedRoom.transform.position = Vector3.Lerp(m_DraggedRoom.transform.position, 
                    snapTarget, 
                    m_GridSnapTime == 0 ? 1 : Time.deltaTime / m_GridSnapTime);

                m_DraggedRoom.transform.rotation = Quaternion.Slerp(m_DraggedRoom.transform.rotation, Quaternion.Euler(0, m_DraggedRotation * 90, 0), m_RotateTime == 0 ? 1 : Time.deltaTime / m_RotateTime);

                // The preview receives the raw hit x and z with y rounded to a floor, and returns
                // the floor count used for the price shown.
                int floors = m_Grid.PrevisualizeRoom(m_DraggedRoom.GetComponent<Room>(), new Vector3(hitPosition.x, Mathf.Round(hitPosition.y), hitPosition.z), m_DraggedRotation * 90);

                m_CachedPrice = draggedRoomComponent.m_Cost + m_CostPerFloor * floors;

                // Generate (uhhh...) or degenerate swing thingy
                if (m_Swing)
                {
                    if (!m_SwingAnchor)
                        m_SwingAnchor = GameObjectTool.GenerateSwingAnchor(m_DraggedRoom, m_SwingSlowDown).transform;
                } else
                {
                    if (m_SwingAnchor)
                        GameObjectTool.DegenerateSwingAnchor(m_SwingAnchor.gameObject);
                }

                // Drop the bloody thing
                if (Input.GetMouseButtonUp(0))
                {
                    // The first release after pickup only arms the buffer; see SetDraggedRoom.
                    if (m_PressBuffer)
                    {
                        // Check if player have money
                        if (m_Money < TotalPrice(hitPosition, draggedRoomComponent))
                        {
                            ShowMessage(Input.mousePosition, "Too Expensive!", Color.red);
                            Debug.Log("Too expensive!");
                            // Returning here also skips the rotation keys, the month timer and the
                            // money check for this frame.
                            return;
                        }

                        // Start drop process
                        StartCoroutine(PlaceRoom(snapTarget, hitPosition, draggedRoomComponent, m_DraggedRoom, m_SwingAnchor, m_DraggedRotation));
                    } else
                    {
                        m_PressBuffer = true;
                    }
                }
                // Remove the bloody thing
                else if (Input.GetMouseButtonUp(1))
                {
                    // Passing null clears the grid preview before the held room is destroyed.
                    m_Grid.PrevisualizeRoom(null, Vector3.zero, 0);
                    Destroy(m_DraggedRoom);
                    m_DraggedRoom = null;
                    return;
                }

                // Rotate piece
                if (Input.GetKeyDown(KeyCode.A))
                {
                    // A turns a quarter step one way and D the other, both wrapping within 0–3;
                    // the actual rotation eases toward rotation × 90°.
                    m_DraggedRotation = (m_DraggedRotation + 1) % 4;
                } else if (Input.GetKeyDown(KeyCode.D))
                {
                    m_DraggedRotation = (m_DraggedRotation - 1) < 0 ? 3 : m_DraggedRotation - 1;
                }
            } else
            {
                Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
                Vector3Int hit = new Vector3Int();

                // Open detail view
                if (Input.GetMouseButtonDown(0))
                {
                    // Raycast writes the grid cell of the hit room into hit, which then indexes
                    // m_RoomArray.
                    if (m_Grid.Raycast(r, ref hit))
                    {
                        // open detail view
                        m_SelectedRoom = m_Grid.m_RoomArray[hit.x, hit.y, hit.z];
                        m_DetailView.gameObject.SetActive(true);
                        m_DetailView.UpdateView(m_SelectedRoom);
                    } else
                    // close detail view (Only if the click is not on areas such as the detail view)
                    if (!InsideUIRect(Input.mousePosition, m_DetailView.GetComponent<RectTransform>()))
                    {
                        m_SelectedRoom = null;
                        m_DetailView.gameObject.SetActive(false);
                    }
                }

                // Demolish room
                if (Input.GetMouseButtonDown(1))
                {
                    if (m_Grid.Raycast(r, ref hit))
                    {
                        // A right click demolishes the room under the cursor; the panel then
                        // closes unless the click was on it.
                        m_Grid.Demolish(m_Grid.m_RoomArray[hit.x, hit.y, hit.z]);
                    }

                    if (!InsideUIRect(Input.mousePosition, m_DetailView.GetComponent<RectTransform>()))
                    {
                        m_SelectedRoom = null;
                        m_DetailView.gameObject.SetActive(false);
                    }
                }
            }

            // pause times
            m_Time += Time.deltaTime * (int)m_PlayMode;
            // MonthEnd resets m_Time to 0, so any overshoot past the month length is dropped.
            if (m_Time - m_SecondsForMonths >= 0)
            {
                MonthEnd();
            }

            // out of money: financial injection or game over
            if (m_Money < 0)
            {
                // Checked every frame, so each frame with negative money uses up one injection
                // until money is back to zero or above.
                if (m_NextFinancialInjections >= m_FinancialInjections.Length)
                {
                    Debug.Log("<color=red>GameOver</color>");
                    SceneManager.LoadScene(0);
                } else
                {
                    Debug.Log("<color=red>Got Fincancial Injection!!!</color>");
                    m_Money += m_FinancialInjections[m_NextFinancialInjections];
                    m_NextFinancialInjections++;
                }
            }
        }

        /// <summary>
        /// Adds the floor index of each vertical voxel layer, measured from the grid's height. For
        /// a room 3 layers tall dropped at floor 2: extra = 2 + 3 + 4 = 9, price = m_Cost + 9 ×
        /// m_CostPerFloor.
        /// </summary>
        private int TotalPrice(Vector3 hitPosition, Room room)
        {
            hitPosition.y -= m_Grid.transform.position.y;
            int extra = 0;
            for (int i = 0; i < room.m_VoxelGrid.GetLength(1); i++)
            {
                extra += (Mathf.RoundToInt(hitPosition.y) + i);
            }

            return room.m_Cost + (extra * m_CostPerFloor);
        }

        /// <summary>
        /// Runs after a paid drop. It takes the room out of the held slot, settles any swing, snaps
        /// the rotation, plays the squash-and-stretch fall and sound, then asks the grid to place
        /// the room and charges only if that succeeds.
        /// </summary>
        private IEnumerator PlaceRoom(Vector3 placePosition, Vector3 hitPosition, Room roomComponent, GameObject draggedRoom, Transform swingAnchor, int draggedRotation)
        {
            // destroy cache, no longer needed
            m_DraggedRoom = null;

            // disable swing anchor; with swinging off there is none
            if (swingAnchor)
            {
                // Disabling the swing script stops its motion; the anchor is then eased upright
                // until it is within 4 degrees before it is removed.
                swingAnchor.gameObject.GetComponent<SwingAnchor>().enabled = false;

                // wait for it to slow down quite a bit
                while (Quaternion.Angle(swingAnchor.localRotation, Quaternion.identity) > 4f)
                {
                    swingAnchor.localRotation = Quaternion.Slerp(swingAnchor.localRotation, Quaternion.identity, Time.deltaTime * 20);
                    yield return null;
                }

                GameObjectTool.DegenerateSwingAnchor(swingAnchor.gameObject);
            }

            draggedRoom.transform.rotation = Quaternion.Euler(0, draggedRotation * 90, 0);

            // lock into place
            placePosition = new Vector3Int(Mathf.FloorToInt(hitPosition.x), Mathf.RoundToInt(hitPosition.y), Mathf.FloorToInt(hitPosition.z)) +
                    new Vector3(0.5f, 0, 0.5f) +
                    draggedRoom.transform.rotation * new Vector3(-0.5f, 0, -0.5f) -
                    draggedRoom.transform.rotation * roomComponent.m_RootPosition +
                    new Vector3(0, 1 + roomComponent.m_VoxelGrid.GetLength(1), 0);

            // Fall
            GameObject fallAnchor = GameObjectTool.GenerateFallAnchor(draggedRoom);
            // speed is the drop per frame and grows by deltaTime each frame. stretch and
            // stretchAcc drive the scale wobble.
            float speed = 0.4f;
            float stretch = 0.4f * 1f;
            float stretchAcc = 0;

            Vector3 p = Vector3.zero;

            // The crash sound and particles fire at the landing height when the fall starts, not
            // when the room lands.
            Vector3 position = new Vector3(fallAnchor.transform.position.x, hitPosition.y + 0.25f, fallAnchor.transform.position.z);
            Audio.PlayAtPosition(m_CrashSounds.GetRandom(), position, 1, 15 * 100);
            Instantiate(m_CrashParticles, position, Quaternion.identity);

            // Continues until the anchor reaches the hit height and the stretch velocity has died
            // below 0.01.
            while (fallAnchor.transform.position.y > hitPosition.y || Mathf.Abs(stretchAcc) > 0.01f)
            {
                if ((fallAnchor.transform.position.y - speed) > hitPosition.y)
                {
                    p = fallAnchor.transform.position;
                    p.y -= speed;
                    speed += Time.deltaTime;
                    fallAnchor.transform.position = p;


                    stretchAcc += Time.deltaTime;
                    stretch += stretchAcc;
                    // Tanh keeps both values within −1 to 1. Lerp clamps its t, so a positive
                    // stretch lengthens y while x and z stay at 1, and a negative stretch widens x
                    // and z while y stays at 1.
                    stretch = MathExt.Tanh(stretch);
                    stretchAcc = MathExt.Tanh(stretchAcc);

                    Vector3 s = fallAnchor.transform.localScale;

                    s.y = Mathf.Lerp(1, 2, stretch);
                    s.x = Mathf.Lerp(1, 2, -stretch);
                    s.z = Mathf.Lerp(1, 2, -stretch);

                    fallAnchor.transform.localScale = s;
                }
                else
                {
                    p = fallAnchor.transform.position;
                    p.y = hitPosition.y;
                    fallAnchor.transform.position = p;

                    // After landing, the stretch is pulled back toward zero like a spring with
                    // factor 0.4, and damped by halving it and scaling the velocity by 0.95 each
                    // frame.
                    stretchAcc -= stretch * 0.4f;
                    stretch += stretchAcc;
                    stretch = MathExt.Tanh(stretch);
                    stretchAcc = MathExt.Tanh(stretchAcc);

                    Vector3 s = fallAnchor.transform.localScale;

                    s.y = Mathf.Lerp(1, 2, stretch);
                    s.x = Mathf.Lerp(1, 2, -stretch);
                    s.z = Mathf.Lerp(1, 2, -stretch);

                    fallAnchor.transform.localScale = s;

                    stretch *= 0.5f;
                    stretchAcc *= 0.95f;
                }

                yield return null;
            }

            // fix uhh because dumb
            p = fallAnchor.transform.localPosition;
            p.y = 0;
            fallAnchor.transform.localPosition = p;

            fallAnchor.transform.localScale = Vector3.one;

            // destroy fall anchor
            GameObjectTool.DegenerateFallAnchor(fallAnchor);

            // fix undo dumb 2
            draggedRoom.transform.position = placePosition;
            // placePosition includes the hover lift from the snap formula; subtracting 1 plus the
            // room height sets the room on its floor.
            draggedRoom.transform.position -= new Vector3(0, 1 + roomComponent.m_VoxelGrid.GetLength(1), 0);

            // Check grid position is valid
            int placedFloor = m_Grid.PlaceRoom(roomComponent);

            if (placedFloor >= 0)
            {
                Debug.Log("Placed Room");

                SetShader(draggedRoom, m_RoomShader);

                Debug.Log(placedFloor);
                // Remove money
                m_Money -= roomComponent.m_Cost + m_CostPerFloor * placedFloor;

                // destroy script since it's been placed
                draggedRoom = null;

                ShowMessage(Input.mousePosition, "-" + (roomComponent.m_Cost + m_CostPerFloor * placedFloor) + "€", Color.red);
            }

            // return because I'm a dodgy man *evil*; a room picked during the fall stays in hand,
            // and a refused room is then removed
            if (!m_DraggedRoom)
                m_DraggedRoom = draggedRoom;
            else if (draggedRoom)
                Destroy(draggedRoom);
        }

        public void RepairRoom(Room room)
        {
            // The price scales with missing quality; a room at quality 100 costs nothing. If money
            // falls short, only a log line is written.
            int repairCost = (int)((100 - room.m_Quality) / 100 * m_GlobalRepairCost);
            if (m_Money >= repairCost)
            {
                m_Money -= repairCost;
                room.m_Quality = 100;
            } else
            {
                Debug.Log("Too Expensive!");
            }
        }

        private static bool InsideUIRect(Vector2 pos, RectTransform transform)
        {
            Vector3[] uiCorners = new Vector3[4];
            // GetWorldCorners gives bottom-left at index 0 and top-right at index 2. They are
            // turned into screen points through the main camera to build the rectangle.
            transform.GetWorldCorners(uiCorners);

            Rect uiRect = new Rect(
                Camera.main.WorldToScreenPoint(uiCorners[0]).x,
                Camera.main.WorldToScreenPoint(uiCorners[0]).y,
                Camera.main.WorldToScreenPoint(uiCorners[2]).x - Camera.main.WorldToScreenPoint(uiCorners[0]).x,
                Camera.main.WorldToScreenPoint(uiCorners[2]).y - Camera.main.WorldToScreenPoint(uiCorners[0]).y
            );

            return uiRect.Contains(pos);
        }

        /// <summary>
        /// Rents each registered room against the shared Demand, in list order, so earlier rooms
        /// take demand first, and sums their income into m_Balance. It is hooked to the grid's
        /// OnGridUpdateEnd, so the balance follows every grid change.
        /// </summary>
        public IEnumerator UpdateIncome()
        {
            // update income
            m_Balance = 0;

            for (int i = 0; i < m_Grid.m_RegisteredRooms.Count; i++)
            {
                m_Grid.m_RegisteredRooms[i].RentRoom(m_Demand);

                m_Balance += m_Grid.m_RegisteredRooms[i].GetIncome();
            }

            yield return 0;
        }

        private void Start()
        {
            m_Grid.OnGridUpdateEnd += UpdateIncome;

            m_Demand = new Demand();

            // test demand
            m_Demand.AddDemand(Demand.Kind.Student, 4);
        }

        private void MonthEnd()
        {
            Audio.PlayAtPosition2D(m_MoneyClip, Camera.main.transform.position, 1, 100);

            // add money
            m_Money += m_Balance;
            m_Time = 0;
            m_Month++;

            // add demand
            m_Demand.AddDemand(Demand.Kind.Student, 4);
            m_Demand.AddDemand(Demand.Kind.Single, 2);
            m_Demand.AddDemand(Demand.Kind.Family, 1);

            // room updates
            for (int i = 0; i < m_Grid.m_RegisteredRooms.Count; i++)
            {
                m_Grid.m_RegisteredRooms[i].WearOut();
            }

            if (OnMonthEnd != null)
                OnMonthEnd();
        }

        /// <summary>
        /// Returns the hit point when the mouse hits a plane
        /// </summary>
        /// <returns></returns>
        private Vector3 CastToPlane(Vector3 input, float height)
        {
            Ray r = Camera.main.ScreenPointToRay(input);
            // Distance along the ray to the horizontal plane y = height. For example, origin y 10,
            // height 0 and direction y −0.5 give 20. A horizontal ray divides by zero and gives an
            // infinite distance.
            float l = Mathf.Abs(r.origin.y - height) / Mathf.Abs(r.direction.y);

            return r.origin + r.direction * l;
        }


        #region Getters

        /// <summary>
        /// Get current money
        /// </summary>
        /// <returns></returns>
        public int GetMoney()
        {
            return m_Money;
        }

        /// <summary>
        /// Get current balance (income - expenses)
        /// </summary>
        /// <returns></returns>
        public int GetBalance()
        {
            return m_Balance;
        }

        /// <summary>
        /// Get current month
        /// </summary>
        /// <returns></returns>
        public uint GetMonth()
        {
            return m_Month;
        }

        /// <summary>
        /// Get time progress in current month
        /// </summary>
        /// <returns></returns>
        public float GetMonthProgress()
        {
            // Returns the elapsed scaled seconds, not a fraction; divide by m_SecondsForMonths for
            // a 0–1 progress value.
            return m_Time;
        }

        #endregion
    }
}

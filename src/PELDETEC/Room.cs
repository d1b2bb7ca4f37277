/*
 * Runs one placed room whose rules and numbers all come from a shared template asset, while it
 * keeps only its own state: inhabitants, quality and per-effect flags. Three cache arrays hold one
 * slot per template received effect. They are passed by ref into each receiver, which reads and
 * writes them during RecieveEffects, UpdateCache, Valid and the income calls. Month ticks wear
 * quality down, and Repair restores it for money. Saving runs JsonUtility over the whole
 * component, and the lazily created guid ties each saved line back to this instance.
 */
namespace PELDETEC
{
    using PELDETEC.Collections;
    using PELDETEC.Essentials;
    using PELDETEC.Saving;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Random = UnityEngine.Random;

    public class Room : MonoBehaviour, ISavable, ISelectable
    {
        //Editor made variables:
        public RoomTemplate m_Template;
        /// <summary>
        /// Inhabitants moved in so far; UpdateInhabited raises it one at a time until it reaches
        /// the template's m_InhabitantAmount.
        /// </summary>
        [SerializeField]
        private int m_Inhabitants;

        //Cashing:
        [HideInInspector]
        [SerializeField]
        private bool?[] m_FullfilledCache;
        /// <summary>
        /// This array, m_FullfilledCache and m_LastUpdateToken each hold one slot per template
        /// received effect, using the same index. Receivers get the slots by ref and write into
        /// them.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private bool[] m_Fullfilled;
        /// <summary>
        /// Per effect, the last update token a receiver recorded for this room; RecieveEffects
        /// passes it beside the caller's current token.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private int[] m_LastUpdateToken;

        //Other variables:
        [RangeAttribute(0, 100)]
        [SerializeField]
        private float m_Quality = 100;
        [SerializeField]
        private string m_Guid;

        /// <summary>
        /// With m_InhabitantAmount 0 this is true from the start, so a room that takes no
        /// inhabitants counts as full.
        /// </summary>
        private bool inhabitedFull => m_Inhabitants >= m_Template.m_InhabitantAmount;
        private bool inhabited => m_Inhabitants > 0;

        /// <summary>
        /// Lazily assigns an identity on first read, so a room never reports Guid.Empty once asked.
        /// It is kept as a string, as the engine serializes no Guid.
        /// </summary>
        public Guid guid
        {
            get
            {
                if (string.IsNullOrEmpty(m_Guid))
                    m_Guid = Guid.NewGuid().ToString();

                return new Guid(m_Guid);
            }
        }
        /// <summary>
        /// Load sorts entries by this value ascending; every room returns 0, and OrderBy is stable,
        /// so rooms keep file order among other priority-0 savables.
        /// </summary>
        public int prio => 0;

        #region Saving Implementation

        /// <summary>
        /// Serializes the component's serialized fields, among them quality, inhabitants, the
        /// effect arrays and m_Guid, into single-line JSON; the save file's one-record-per-line
        /// format depends on that.
        /// </summary>
        public string OnSave()
            => JsonUtility.ToJson(this);

        /// <summary>
        /// Overwrites fields on this existing instance rather than building a new one, so only
        /// rooms already present in the scene are restored.
        /// </summary>
        public void OnLoad(string info)
        {
            JsonUtility.FromJsonOverwrite(info, this);
        }

        #endregion

        #region Selectable Implementation

        public void Select() { }
        public void Deselect() { }
        public void Focus() { }

        #endregion

        private void Awake()
        {
            // Initialize runs here only for a template set in the editor; CreateInstance adds the
            // component while m_Template is still null and calls Initialize itself.
            if (m_Template)
                Initialize();

            // Subscribed for the whole lifetime; every room instance adds one handler to the
            // static event and takes it off when destroyed.
            GridEvents.MonthChanged += OnMonthEnd;
        }

        private void OnDestroy()
        {
            GridEvents.MonthChanged -= OnMonthEnd;
        }

        private void OnMonthEnd(object sender, DateArgs args)
        {
            // A room without a template ignores month ticks.
            if (m_Template == null) return;
            WearOut();
        }

        private void WearOut()
        {
            if (!m_Template.m_HasDecay) return;

            // Each tick removes 100 / durability points, so quality goes from 100 to 0 over
            // m_Durability ticks; 36 gives about 2.78 per tick.
            m_Quality -= 100f / m_Template.m_Durability;
        }

        //Management:
        public void Initialize()
        {
            // Must run after m_Template is set. Every loop below indexes these arrays with the
            // template's effect index, so a template whose effect count changed needs Initialize
            // again.
            m_FullfilledCache = new bool?[m_Template.m_RecievedEffects.Length];
            m_Fullfilled = new bool[m_Template.m_RecievedEffects.Length];
            m_LastUpdateToken = new int[m_Template.m_RecievedEffects.Length];
        }

        public void OnResetRoom()
        {
            // Clears only the fulfilled flags; the nullable cache and the update tokens keep their
            // values.
            for (int effect = 0; effect < m_Fullfilled.Length; effect++)
            {
                m_Fullfilled[effect] = false;
            }
        }

        public void UpdateCache()
        {
            // Lets each receiver fold its fulfilled flag into the cache slot of the same index;
            // GetIncome, MustHavesGiven and the icon methods read that cache afterwards.
            for (int effect = 0; effect < m_Template.m_RecievedEffects.Length; effect++)
            {
                m_Template.m_RecievedEffects[effect].UpdateCache(ref m_FullfilledCache[effect], ref m_Fullfilled[effect]);
            }
        }

        public void RecieveEffects(Vector3Int coordinates, RoomArray roomArray, IntArray effectArray, int updateToken)
        {
            for (int effect = 0; effect < m_Template.m_RecievedEffects.Length; effect++)
            {
                // Each receiver gets the grids, the caller's token and, by ref, this room's last
                // token for that effect, so it can record the pass and set the fulfilled flag.
                m_Template.m_RecievedEffects[effect].RecieveEffect(coordinates, roomArray, effectArray, updateToken, ref m_LastUpdateToken[effect], ref m_Fullfilled[effect]);
            }
        }

        public void SendEffects(Vector3Int coordinates, IntArray effectArray)
        {
            // A room still waiting for inhabitants or with an unmet receiver sends nothing, so its
            // effects are missing from effectArray until it qualifies.
            if (!IsSending()) return;

            for (int effect = 0; effect < m_Template.m_SendEffects.Length; effect++)
                m_Template.m_SendEffects[effect].SendEffect(coordinates, effectArray);
        }

        /// <summary>
        /// Turns a local voxel offset into a template grid index by rotating it with the room's
        /// rotation; the int casts truncate toward zero.
        /// </summary>
        public RoomVoxel GetVoxel(int x, int y, int z)
        {
            Vector3 pos = new Vector3(x, y, z);
            pos = transform.rotation * pos;
            Vector3Int iPos = new Vector3Int((int)pos.x, (int)pos.y, (int)pos.z);
            return m_Template.m_VoxelGrid[iPos.x, iPos.y, iPos.z];
        }

        public int GetIncome()
        {
            // A room that is not full, and whose template has an inhabitant type or a positive
            // count, only costs its idle cost. Otherwise the base income goes through every
            // ModifyIncome, then through every ValidateIncome, so validation sees the fully
            // modified value.
            if (!inhabitedFull && (m_Template.m_InhabitantType != null || m_Template.m_InhabitantAmount > 0)) return -m_Template.m_IdleCost;

            int income = m_Template.m_Income;

            for (int effect = 0; effect < m_Template.m_RecievedEffects.Length; effect++)
            {
                income = m_Template.m_RecievedEffects[effect].ModifyIncome(income, ref m_FullfilledCache[effect]);
            }

            for (int effect = 0; effect < m_Template.m_RecievedEffects.Length; effect++)
                income = m_Template.m_RecievedEffects[effect].ValidateIncome(income, ref m_FullfilledCache[effect]);

            // A room meant to earn that ends at 0, such as base 50 cut to 0 by a receiver, pays
            // the idle cost instead; a template with base income 0 keeps 0.
            if (income == 0 && m_Template.m_Income != 0)
                income = -m_Template.m_IdleCost;

            return income;
        }

        /// <summary>
        /// Cost rises linearly as quality falls: repair cost 10 at quality 40 gives Lerp(10, 0,
        /// 0.4) = 6, and quality 100 gives 0. Mathf.Lerp clamps its factor, so quality below 0
        /// still costs m_RepairCost.
        /// </summary>
        public int GetRepairCost() => Mathf.CeilToInt(Mathf.Lerp(m_Template.m_RepairCost, 0, m_Quality / 100));

        public void Repair()
        {
            int cost = GetRepairCost();
            // When the money check fails nothing changes; otherwise quality is reset and the cost
            // deducted together.
            if (MoneySystem.Has(cost))
            {
                m_Quality = 100;
                MoneySystem.Add(-cost);
            }
        }

        /// <summary>
        /// Unlike GetIncome, an unfilled room is held back here only when the template has both an
        /// inhabitant type and a positive count.
        /// </summary>
        public bool IsSending()
        {
            //Check if Room still needs inhabitants
            if ((m_Template.m_InhabitantType != null && m_Template.m_InhabitantAmount > 0) && !inhabitedFull)
                return false;

            return MustHavesGiven();
        }

        public bool MustHavesGiven()
        {
            // Every receiver's Valid is called even after one fails, since each may update its
            // cache slot by ref. The result is true only when all pass, and true when there are no
            // receivers.
            bool res = true;

            for (int effect = 0; effect < m_Template.m_RecievedEffects.Length; effect++)
                if (!m_Template.m_RecievedEffects[effect].Valid(ref m_FullfilledCache[effect], ref m_Fullfilled[effect]))
                    res = false;

            return res;
        }

        /// <summary>
        /// Moves in at most one inhabitant per call, only when all must-haves hold and the demand
        /// controller has one unit of the type, which is then taken from demand.
        /// </summary>
        public void UpdateInhabited()
        {
            //Return if enough
            if (inhabitedFull) return;

            if (MustHavesGiven() && DemandController.HasDemand(m_Template.m_InhabitantType, 1))
            {
                m_Inhabitants++;
                DemandController.RemoveDemand(m_Template.m_InhabitantType, 1);
            }
        }

        //Static Methods
        public static GameObject CreateInstance(RoomTemplate template)
        {
            GameObject gameObject = new GameObject("RI: " + template.m_Title);
            // AddComponent runs Awake at once, before m_Template is assigned, so Awake skips
            // Initialize and it is called explicitly below.
            Room room = gameObject.AddComponent<Room>();
            room.m_Template = template;
            room.Initialize();

            GameObject model = Instantiate(template.m_ModelPrefab);
            // Local position, rotation and scale are reset after parenting so the model sits
            // exactly on the room root.
            model.transform.SetParent(gameObject.transform);
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            model.transform.localScale = Vector3.one;
            return gameObject;
        }

        /// <summary>
        /// Uses GUI.DrawTexture, so it only draws when called from OnGUI. The icon row is anchored
        /// at the top centre of the room's bounds. Screen y is flipped because WorldToScreenPoint
        /// counts from the bottom while GUI counts from the top.
        /// </summary>
        public void DrawRequirements()
        {
            Bounds bounds = this.gameObject.GetMaxBounds();
            Vector3 uv = bounds.center + new Vector3(0, bounds.extents.y, 0);
            uv = Camera.main.WorldToScreenPoint(uv);
            uv.y = Screen.height - uv.y;

            int count = 0;

            // Counts every receiver whose cache is not true (false or still null), plus one for
            // missing inhabitants, so the row can be centred.
            for (int effect = 0; effect < m_Template.m_RecievedEffects.Length; effect++)
            {
                if (m_FullfilledCache[effect] == true) continue;
                count++;
            }

            if (!(m_Template.m_InhabitantType == null || m_Template.m_InhabitantAmount <= 0) && !inhabitedFull)
                count++;

            // Icons are 30 px wide; three icons move the start left by 45 px, centring the row on
            // the anchor.
            uv.x -= (count * 30f) / 2;
            int drawn = 0;

            for (int effect = 0; effect < m_Template.m_RecievedEffects.Length; effect++)
            {
                if (m_FullfilledCache[effect] == true) continue;
                GUI.DrawTexture(new Rect(uv.x + (drawn * 30), uv.y, 30, 30), m_Template.m_RecievedEffects[effect].m_Effect.m_Icon);
                drawn++;
            }

            // The inhabitant icon comes last, after the effect icons.
            if (!(m_Template.m_InhabitantType == null || m_Template.m_InhabitantAmount <= 0) && !inhabitedFull)
                GUI.DrawTexture(new Rect(uv.x + (drawn * 30), uv.y, 30, 30), m_Template.m_InhabitantType.m_Icon);
        }

        /// <summary>
        /// Unlike DrawRequirements, only unmet Must effects are listed, plus the inhabitant
        /// icon while the room is not full.
        /// </summary>
        public Texture[] GetIcons()
        {
            List<Texture> recievedIcons = new List<Texture>();

            for (int effect = 0; effect < m_Template.m_RecievedEffects.Length; effect++)
            {
                if (m_FullfilledCache[effect] == true) continue;
                if (m_Template.m_RecievedEffects[effect].m_RequirementState == EffectReciever.RequirementState.Must)
                    recievedIcons.Add(m_Template.m_RecievedEffects[effect].m_Effect.m_Icon);
            }

            if (!(m_Template.m_InhabitantType == null || m_Template.m_InhabitantAmount <= 0) && !inhabitedFull)
                recievedIcons.Add(m_Template.m_InhabitantType.m_Icon);

            return recievedIcons.ToArray();
        }
    }
}

/*
 * Fills the room detail panel from one Room: title, description, thumbnail, effect icon, income,
 * tenancy, quality bar, repair price and required effects. The game controller calls UpdateView
 * when a room is clicked. While m_Room is set, Update redraws the panel every frame so live values
 * stay current, and advances the room shader's time. Close clears the room and hides the panel.
 * RepairRoom hands the shown room back to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Legacy
{
    public class DetailView : MonoBehaviour
    {
        /// <summary>
        /// The room currently shown; null means the panel is closed, and Update then does nothing.
        /// </summary>
        public Room m_Room;

        public Text m_Title;
        public Text m_Description;
        public RawImage m_Thumbnail;
        public RawImage m_Type;
        public Text m_Income;
        public RawImage m_Quality;
        public Gradient m_QualityToBadColor;
        public Text m_Inhabited;
        public ConditionsView m_ConditionsView;
        public Text m_RepairText;

        public GameController m_Controller;

        private void Update()
        {
            // if open, update
            if (m_Room)
            {
                UpdateView(m_Room);

                // update room shader's active time (for animation :DDD)
                foreach (Material material in m_Room.m_Materials)
                {
                    // Every frame, each of the room's materials gets the time since level load, so
                    // the shader's animation runs only while the room is open in this panel.
                    material.SetFloat("_ActiveTime", Time.timeSinceLevelLoad);
                }
            }
        }

        public void UpdateView(Room room)
        {
            if (room == null)
                return;

            m_Room = room;
            m_Title.text = m_Room.m_RoomName;
            m_Description.text = room.m_Description;
            m_Thumbnail.texture = room.m_Thumbnail;

            // Only the first spreaded effect gets an icon; with none, the image is cleared and
            // made transparent rather than hidden.
            if (m_Room.m_SpreadedEffects.Length > 0)
            {
                m_Type.texture = GetTexture(m_Room.m_SpreadedEffects[0].m_Effect);
                m_Type.color = Color.white;
            } else
            {
                m_Type.texture = null;
                m_Type.color = Color.clear;
            }

            m_Income.text = m_Room.GetIncome() + "€";

            // if room needs demand, update value, otherwise hide object
            if (room.m_NeedDemand)
            {
                m_Inhabited.gameObject.SetActive(true);
                m_Inhabited.text = "Inhabited: " + (m_Room.m_Inhabited ? "Yes" : "No");
            } else
            {
                m_Inhabited.gameObject.SetActive(false);
            }

            // The bar colour runs from the room's bad-quality threshold up to 100, with
            // InverseLerp clamping into 0–1. For example, a threshold of 30 and a quality of 65
            // give 0.5, the middle of the gradient, and any quality at or below 30 gives the
            // gradient's start.
            m_Quality.color = m_QualityToBadColor.Evaluate(Mathf.InverseLerp(room.m_ToBadQuality, 100, room.m_Quality));
            m_Quality.transform.localScale = new Vector3(room.m_Quality / 100, 1, 1);
            // Uses the same cost formula as GameController.RepairRoom, so the shown price matches
            // what a repair deducts.
            if (room.m_Quality < 100)
                m_RepairText.text = "Repair for " + (int)((100 - room.m_Quality) / 100 * m_Controller.m_GlobalRepairCost) + "€";
            else
                m_RepairText.text = "Fully repaired!";

            // Refreshed for every room, so no requirements of the previous room stay on show; null
            // hides the group.
            m_ConditionsView.UpdateConditions(room.m_RequiredEffect);
        }

        public void Close()
        {
            // Clearing m_Room before deactivating stops Update from refreshing a hidden panel.
            m_Room = null;
            gameObject.SetActive(false);
        }

        public void RepairRoom()
        {
            if (m_Room)
            {
                m_Controller.RepairRoom(m_Room);
            }
        }

        private Texture2D GetTexture(Effect effect)
        {
            // Looks up the effect's enum name in the texture pack loaded from Resources; an
            // unknown name gives null, which leaves the icon empty.
            if (Resources.Load<UITexturePack>("Textures/Requirements").m_Textures.ContainsKey(effect.ToString()))
                return Resources.Load<UITexturePack>("Textures/Requirements").m_Textures[effect.ToString()];
            return null;
        }
    }
}

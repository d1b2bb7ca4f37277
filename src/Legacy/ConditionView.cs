/*
 * Fills a fixed set of UI rows with room requirements. ConditionsView shows one ConditionView per
 * requirement and hides the unused rows. Each ConditionView writes its requirement's verb, effect
 * name, icon, fulfilled marker and income modifier. A null array hides the group by making the
 * title transparent and deactivating the first child.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Legacy
{
    public class ConditionsView : MonoBehaviour
    {

        // <summary> Title of the Requirement UI Group </summary>
        // <remarks> Gets disabled if no conditions exist </remarks>
        private Text m_Title;
        private Color m_TitleColor;
        // <summary> First child of the container </summary>
        // <remarks> Gets disabled if no conditions exist </remarks>
        private GameObject m_Child;

        /// <summary>
        /// Fixed pool of rows set in the editor; requirements beyond its length are not shown.
        /// </summary>
        public ConditionView[] m_Conditions;


        void Start()
        {
            m_Title = GetComponent<Text>();
            m_TitleColor = m_Title.color;
            m_Child = transform.GetChild(0).gameObject;
        }

        public void UpdateConditions(RoomRequirement[] effects)
        {
            // Start caches the title, its colour and the first child. Calling it here covers an
            // update that arrives before Unity has run Start.
            if(m_Title == null)
            {
                Start();
            }

            if(effects == null)
            {
                m_Title.color = Color.clear;
                m_Child.SetActive(false);
            }
            else
            {
                m_Title.color = m_TitleColor;
                m_Child.SetActive(true);

                // E.g. 5 rows and 2 requirements: rows 0 and 1 show them and rows 2 to 4 are
                // deactivated. An empty array keeps the title visible but hides every row.
                for(int i = 0 ; i < m_Conditions.Length ; ++i)
                {
                    if(effects.Length > i)
                    {
                        m_Conditions[i].gameObject.SetActive(true);
                        m_Conditions[i].UpdateCondition(effects[i]);
                    }
                    else
                    {
                        m_Conditions[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    public class ConditionView : MonoBehaviour
    {

        public Text m_RequirementState;
        public RawImage m_TypeImage;
        public Text m_TypeName;
        public RawImage m_Fullfilled;
        public Text m_Mod;




        public void UpdateCondition(RoomRequirement effect)
        {

            #region state evaluation
            // Must maps the wanted value to Needs or Hates, and Optional maps it to Likes or
            // Dislikes. Any other state leaves the previous text.
            switch(effect.m_RequirementState)
            {
            case RoomRequirement.RequirementState.Must:
                m_RequirementState.text = effect.m_WantedValue ? "Needs" : "Hates";
                break;
            case RoomRequirement.RequirementState.Optional:
                m_RequirementState.text = effect.m_WantedValue ? "Likes" : "Dislikes";
                break;
            }
            #endregion state evaluation
            m_TypeImage.texture = GetTexture(effect.m_Effect);
            m_TypeName.text = effect.m_Effect.ToString();
            m_Fullfilled.enabled = effect.IsFullfilled();

            if(effect.m_RequirementState == RoomRequirement.RequirementState.Optional)
            {
                // Only a fulfilled optional requirement counts its extra income; otherwise the
                // value is 0. The plus sign is added only to positive values, e.g. 50 gives "+50€"
                // and unfulfilled gives "0€".
                int val = (effect.IsFullfilled() ? 1 : 0) * effect.m_ExtraIncome;
                m_Mod.text = (val > 0 ? "+" : string.Empty) + val + "€";
            }
            else
            {
                m_Mod.text = string.Empty;
            }
        }

        Texture2D GetTexture(Effect effect)
        {
            #region Try Get Texture
            // Looks up the enum name in the texture pack at Resources path "Textures/Requirements"
            // and returns null when there is no entry.
            if(Resources.Load<UITexturePack>("Textures/Requirements").m_Textures.ContainsKey(effect.ToString()))
            {
                return Resources.Load<UITexturePack>("Textures/Requirements").m_Textures[effect.ToString()];
            }
            #endregion Try Get Texture

            return null;
        }
    }
}

/*
 * On Awake, checks that the previous-page, next-page and empty-message objects are assigned,
 * throwing MissingComponentException if any is missing. It then sets the empty message to the
 * translated EMPTY_LOCAL_VIDEO text.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.i18n;

namespace VRPlayer.GUIs
{
    public class CenterController : MonoBehaviour {
        public GameObject PrePage;
        public GameObject NextPage;
        public Text EmptyText;
        private void Awake()
        {
            if(this.PrePage == null)
            {
                throw new MissingComponentException("PrePage not attached!");
            }
            if(this.NextPage == null)
            {
                throw new MissingComponentException("NextPage not attached!");
            }
            if (this.EmptyText == null)
            {
                throw new MissingComponentException("EmptyText not attached!");
            }
            this.EmptyText.text = Translation.GetLanguage("EMPTY_LOCAL_VIDEO");
        }
    }
}

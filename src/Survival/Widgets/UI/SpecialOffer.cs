using UnityEngine;

namespace Survival.Widgets.UI
{
    /// <summary>Badge of a shop cell: shows the badge object of its offer type, or nothing.</summary>
    public class SpecialOffer : MonoBehaviour
    {
        public enum OfferType
        {
            None,
            Popular,
            BestValue
        }

        /// <summary>One badge object for each type after None, in the order of OfferType.</summary>
        [SerializeField] private GameObject[] _badges = new GameObject[0];

        public void Show(bool show, OfferType type)
        {
            var current = show ? type : OfferType.None;
            gameObject.SetActive(current != OfferType.None);
            for (var i = 0; i < _badges.Length; i++)
            {
                _badges[i].SetActive(i + 1 == (int)current);
            }
        }
    }
}

/*
 * Shop cell that shows one purchasable offer and reports its Goods when the buy button is clicked.
 * Set fills the texts and icon, and Listen stores a callback together with the Goods and hooks the
 * button to Click. Unlisten clears both and detaches the button, so a click before Listen or after
 * Unlisten does nothing.
 */
using System;
using Acme.Market;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI;
using Survival.Widgets.UI.Cells_Controllers;

namespace Survival.Widgets.UI.Cells_Controllers
{
    public class UIRegularIAPCell : MonoBehaviour
    {
        [SerializeField] private Text _name;
        [SerializeField] private Text _count;
        [SerializeField] private Text _cost;
        [SerializeField] private Text _sale;
        [SerializeField] private SpecialOffer _specialOffer;
        [SerializeField] private Image _icon;
        [SerializeField] private UISimpleButton _buyButton;

        private Action<Goods> oncClick;
        private Goods _good;

        public void Set(string header, string icon, string dublonCount, string cost, string sale)
        {
            Other.UISupport.UISupport.SetSprite(_icon, icon);
            _name.text = header;
            _cost.text = cost;
            _sale.text = sale;
            // Only the count text goes through Helpers.SetSpaces before display; the other texts
            // are shown exactly as passed in.
            _count.text = Helpers.SetSpaces(dublonCount);
        }

        public void Listen(Action<Goods> onSelect, Goods good)
        {
            oncClick = onSelect;
            _good = good;
            _buyButton.Listen(Click);
        }

        public void Unlisten()
        {
            oncClick = null;
            _good = null;
            _buyButton.Unlisten();
        }

        public void Click()
        {
            // Passes the Goods stored by Listen, not anything read from the displayed texts.
            oncClick?.Invoke(_good);
        }

        public void SetSpecial(bool cond, SpecialOffer.OfferType type = SpecialOffer.OfferType.None)
        {
            // Forwarded to the special offer widget; when no type is given, OfferType.None is
            // used.
            _specialOffer.Show(cond, type);
        }
    }
}

/*
 * Fans calls out to a fixed array of bonfire progress slots, addressing each by its position in
 * the serialized array. The index-based setters reach one slot, while SetCostBuyCells and Unlisten
 * reach every slot. Listen wraps four int callbacks so that each slot reports its own index.
 */
using System;
using Survival.Controllers;
using Things.Models;
using UnityEngine;
using Zenject;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI;

namespace Survival.Widgets
{
    public class UIBonfireProgressContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIBonfireProgressSlot[] _slots;

        /// <summary>
        /// Every index-based method expects an index within _slots; any other value throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Vector3 GetPosition(int index)
        {
            return _slots[index].transform.position;
        }

        public void SetCostBuyCells(int buyCost, bool firstBuy)
        {
            foreach (var slot in _slots)
            {
                slot.SetCostBuy(buyCost, firstBuy);
            }
        }

        public void SetCostSpeedUp(int index, int cost)
        {
            _slots[index].SetCostSpeedup(cost);
        }

        public void SetSlot(int index, int condition)
        {
            _slots[index].SetState(condition);
        }
        
        public void SetItem(int index, Item item, int count)
        {
            _slots[index].SetItem(item, count);
        }

        public void ResetItem(int index)
        {
            _slots[index].ResetItem();
        }

        public void SetTimer(int index, int time)
        {
            _slots[index].SetTimer(time);
        }

        public void Listen(Action<int> onBuy, Action<int> onTake, Action<int> onSpeedUp, Action<int> onFirstBuy)
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                // Copies the loop variable so each lambda captures its own index. Capturing i
                // itself would make every slot report the final value, for example 3 with three
                // slots.
                int index = i;
                _slots[i].Listen(() => { onBuy(index); }, () => { onTake(index); }, () => { onSpeedUp(index); }, () => { onFirstBuy(index); });
            }
        }

        public void Unlisten()
        {
            foreach (var slot in _slots)
            {
                slot.Unlisten();
            }
        }

        public void SetBlink(int index, bool cond)
        {
            _slots[index].SetBlink(cond);
        }

        public void ShowHint(int index, string text, string icon)
        {
            _slots[index].ShowHint(text, icon);
        }
    }
}
